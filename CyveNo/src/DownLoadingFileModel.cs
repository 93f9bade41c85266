/// <summary>
/// Holds two public fields that pair a string FileID with an integer HandleID.
/// </summary>
public class DownLoadingFileModel
{
    public string FileID;

    public int HandleID;
}
