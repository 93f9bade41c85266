namespace CyveNo.Views.CloudRadio.VM
{
    /// <summary>
    /// 天翼云播的页面（CommonBase.SelectedCloudRadioAITab 的取值, 不计两个分组页签）
    /// </summary>
    public enum CloudRadioAITab
    {
        定时播发 = 5,
    }
}
