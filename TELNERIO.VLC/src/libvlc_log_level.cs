/*
 * Severity of a libvlc log message; the numbering skips the value 1.
 */
namespace TELNERIO.VLC
{
	public enum libvlc_log_level
	{
		LIBVLC_DEBUG = 0,
		LIBVLC_NOTICE = 2,
		LIBVLC_WARNING = 3,
		LIBVLC_ERROR = 4
	}
}
