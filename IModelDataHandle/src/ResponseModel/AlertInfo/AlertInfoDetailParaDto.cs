namespace IModelDataHandle.ResponseModel.AlertInfo
{
    /// <summary>
    /// Parameters for face, plate and cloud-storage alerts; the members that do not apply to an
    /// alert's kind are left null.
    /// </summary>
    public class AlertInfoDetailParaDto
    {

        /// <summary>
        /// 人脸识别 抓拍人脸 识别结果的识别来源
        /// </summary>
        public int? featureId;

        /// <summary>
        /// 人脸识别 抓拍人脸 抓拍图
        /// </summary>
        public string catchPatImageUrl;

        /// <summary>
        /// 人脸识别 抓拍人脸 识别结果的人脸图
        /// </summary>
        public string imageUrl;

        /// <summary>
        /// 人脸识别 识别结果的场景图（人脸抓拍图）
        /// </summary>
        public string bgImageUrl;

        /// <summary>
        /// 云存储 关联文件下载地址
        /// </summary>
        public string cloudFileDownUrl;

        /// <summary>
        /// 云存储 关联文件缩略图
        /// </summary>
        public string cloudFileIconUrl;

        /// <summary>
        /// 云存储 关联文件名称
        /// </summary>
        public string cloudFileName;

        /// <summary>
        /// 人脸识别 识别结果的相似度
        /// </summary>
        public string similarity;

        /// <summary>
        /// 车牌识别 -识别结果的车牌号
        /// </summary>
        public string carNum;

        /// <summary>
        /// 车牌识别 -识别结果的车牌类型
        /// </summary>
        public int? carType;

        /// <summary>
        /// 人脸识别 识别结果的名称
        /// </summary>
        public string userName;

        /// <summary>
        /// 人脸识别 识别结果的备注
        /// </summary>
        public string remark;

        /// <summary>
        /// 跳转网页链接
        /// </summary>
        public string webUrl;

        /// <summary>
        /// 人脸识别 识别结果的人脸识别类型 1白名单 2黑名单
        /// </summary>
        public int? faceType;

        /// <summary>
        /// 未成年人检测 性别
        /// </summary>
        public string sex;

        /// <summary>
        /// 未成年人检测 年龄
        /// </summary>
        public int? age;
        /// <summary>
        /// 画面偏移 检测周期 0每时 1每天 2每周 3每月
        /// </summary>
        public int periodType;

        /// <summary>
        /// 画面偏移 偏移阈值
        /// </summary>
        public int threshold;

    }
}
