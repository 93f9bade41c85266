/*
 * Watermark settings: an isDefault value, region id and watermark text, plus three levels that
 * each have an integer isShowLevel value and a LevelName.
 */
namespace IModelDataHandle.ResponseModel
{
    /// <summary>
    /// 水印
    /// </summary>
    public class WaterMark
    {
        public int isDefault;

        public string regionId;

        public int isShowLevel1;

        public int isShowLevel2;

        public int isShowLevel3;

        public string waterMark;

        public string LevelName1;

        public string LevelName2;

        public string LevelName3;
    }
}
