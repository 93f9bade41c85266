namespace DATA.NetModel.Types
{
    /// <summary>
    /// 设备树节点的 AI 能力类型(CameraItemVM.aiAbilityType)：0 普通设备，1 人脸抓拍，2 人脸识别，
    /// 5 天翼云播，6 车牌识别
    /// </summary>
    public enum AIAbilityType
    {
        Unknown = 0,
        SenesLogic = 1,
        FaceRecognize = 2,
        AioT = 3,
        CarRecognize = 6,
        CarCapture = 7,
    }
}
