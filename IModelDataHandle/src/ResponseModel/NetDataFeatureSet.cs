namespace IModelDataHandle.ResponseModel
{
    /// <summary>
    /// Ability flags; the H.265 flag is 1 for yes and 0 for no.
    /// </summary>
    public class NetDataFeatureSet
    {
        /// <summary>
        /// //图像翻转标识
        /// </summary>
        public int imageInversionFlag;

        /// <summary>
        /// //是否支持H265编码，1：是（必须填写）；0：否（必须填写）
        /// </summary>
        public int h265Supoort;

        /// <summary>
        /// //主码流
        /// </summary>
        public string mainStreamCode;

        /// <summary>
        /// //辅码流
        /// </summary>
        public string subStreamCode;

        /// <summary>
        /// //移动侦测标识
        /// </summary>
        public int motionDetectionFlag;

        /// <summary>
        /// //重启标识
        /// </summary>
        public int rebootFlag;
    }
}
