using System.Text;

namespace TELNERIO.VLC
{
	/// <summary>
	/// Strings handed to libVLC as byte arrays.
	/// </summary>
	internal static class StringHelper
	{
		/// <summary>
		/// UTF-8 bytes of the text followed by the 0 byte libVLC reads as the end of a C string.
		/// </summary>
		internal static byte[] ToUtf8(string text)
		{
			return Encoding.UTF8.GetBytes(text + "\0");
		}
	}
}
