namespace CyveNo
{
    /// <summary>
    /// Member order sets the underlying values 0, 1 and 2, so inserting a style in the middle
    /// shifts any stored numeric value.
    /// </summary>
    public enum SkinThemeStyle
    {
        ChineseRedStyle, //水晶红[黑]
        StarryGreyStyle,// 星空灰[黑]
        TelecomBlueStyle //电信蓝[白]
    }
}
