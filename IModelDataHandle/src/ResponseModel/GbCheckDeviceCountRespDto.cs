namespace IModelDataHandle.ResponseModel
{
	/// <summary>
	/// Pull and aggregation device counts; the class name differs from the file name.
	/// </summary>
	public class GbCheckDeviceCountRespDto
	{
    /// <summary>
    /// 拉流设备数
  /// </summary>
  public int pullNum;
    /// <summary>
    /// 聚合设备数
  /// </summary>
  public int convergeNum;
	}
}
