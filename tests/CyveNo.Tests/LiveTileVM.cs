namespace CyveNo.Views.MultiLivePlay
{
    /// <summary>
    /// Stands for the live tile's view model here (a WPF view model): only the default resolution
    /// that SaveSettingData's load resets.
    /// </summary>
    public class VlcPlayerBlockItemVM
    {
        public static ResolutionTypeEnum DefaultSettingResolution { get; set; }
    }
}
