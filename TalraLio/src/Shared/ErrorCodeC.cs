/*
 * Maps the integer error codes a media player reports to short English messages. The nested enum
 * gives each known code a name. GetErrorString switches on that enum to pick a message, and falls
 * back to a fixed text for any value that has no case. The class stores nothing, so every call is
 * independent.
 */
using System;
using System.Text;

namespace TalraLio.Shared
{
    /// <summary>
    /// Declared without an access modifier, so the class is internal to its assembly. Callers reach
    /// it only through the static GetErrorString and the nested enum.
    /// </summary>
    class ErrorCodeC
    {
        /// <summary>
        /// The backing type is the default int. C# lets any int be cast to this enum, so a value
        /// need not match a member, and such a value reaches the default branch of GetErrorString.
        /// </summary>
        public enum ErrorCode
        {
            /// <summary>
            /// Zero is also the default value of any ErrorCode field or variable. An uninitialized
            /// code therefore reads as this member and maps to "Unknown error occurred".
            /// </summary>
            FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_UNKNOWN_IJK = 0,
            /// <summary>
            /// This is a small negative value, unlike the large negative codes below.
            /// GetErrorString gives it the same text as the two unknown-error members.
            /// </summary>
            FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_RECORDERROR = -420,

            /// <summary>
            /// These values are opaque constants that GetErrorString compares only for equality.
            /// Each must equal, bit for bit, the code as it is produced elsewhere.
            /// </summary>
            FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_BITSTREAMFILTERNOTFOUND = -1179861752,
            FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_INTERNALBUG1 = -558323010,
            FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_INTERNALBUG2 = -541545794,
            FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_BUFFERTOOSMALL = -1397118274,
            FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_DECODERNOTFOUND = -1128613112,
            FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_DEMUXERNOTFOUND = -1296385272,
            FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_ENCODERNOTFOUND = -1129203192,
            FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_ENDOFFILE = -541478725,
            FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_IMMEDIATEEXIT = -1414092869,
            FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_GENERICEXTERNAL = -542398533,
            FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_FILTERNOTFOUND = -1279870712,
            /// <summary>
            /// INPUTCHANGED and IOCHANGED share one value, so they are two names for the same enum
            /// value. GetErrorString has a case only for INPUTCHANGED, and that case also answers
            /// for IOCHANGED with "Input and output changed".
            /// </summary>
            FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_INPUTCHANGED = -1668179713,
            FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_INVALIDDATA = -1094995529,
            FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_MUXERNOTFOUND = -1481985528,
            FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_OPTIONNOTFOUND = -1414549496,
            FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_OUTPUTCHANGED = -1668179714,
            FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_NOTYET = -1163346256,
            FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_PROTOCOLNOTFOUND = -1330794744,
            FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_STREAMNOTFOUND = -1381258232,
            FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_UNKNOWNOCCURRED = -1313558101,
            FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_EXPERIMENTAL = -733130664,
            /// <summary>
            /// A separate case for IOCHANGED in the switch would not compile, because it would
            /// duplicate INPUTCHANGED's case label. ToString on this value may print either name.
            /// </summary>
            FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_IOCHANGED = -1668179713,
            FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_400BADREQUEST = -808465656,
            FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_401UNAUTHORIZED = -825242872,
            FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_403FORBIDDEN = -858797304,
            FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_404NOTFOUND = -875574520,
            FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_4XXCLIENTERROR = -1482175736,
            FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_5XXSERVERERROR = -1482175992
            
        }
        /// <summary>
        /// Takes an enum member, or any int cast to ErrorCode, and returns a constant string; it
        /// never returns null and never throws. Example: (ErrorCode)(-420) returns "Unknown error
        /// occurred", while (ErrorCode)1 has no case and returns "Undefined error.". The parameter
        /// shares its name with the enum type, and C# still resolves ErrorCode.X in the case labels
        /// to the enum members.
        /// </summary>
        public static String GetErrorString(ErrorCode ErrorCode)
        {
            switch (ErrorCode)
            {
                case ErrorCode.FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_BITSTREAMFILTERNOTFOUND: return "Bitstream filter not found";
                // This case and the next one are two distinct codes with the same text, so the
                // returned string cannot tell them apart.
                case ErrorCode.FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_INTERNALBUG1: return "Internal bug, should not have happened";
                case ErrorCode.FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_INTERNALBUG2: return "Internal bug, should not have happened";
                case ErrorCode.FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_BUFFERTOOSMALL: return "Buffer too small";
                case ErrorCode.FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_DECODERNOTFOUND: return "Decoder not found";
                case ErrorCode.FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_DEMUXERNOTFOUND: return "Demuxer not found";
                case ErrorCode.FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_ENCODERNOTFOUND: return "Encoder not found";
                case ErrorCode.FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_ENDOFFILE: return "End of file";
                case ErrorCode.FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_IMMEDIATEEXIT: return "Immediate exit requested";
                case ErrorCode.FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_GENERICEXTERNAL: return "Generic error in an external library";
                case ErrorCode.FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_FILTERNOTFOUND: return "Filter not found";
                case ErrorCode.FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_INVALIDDATA: return "Invalid data found when processing input";
                case ErrorCode.FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_MUXERNOTFOUND: return "Muxer not found";
                case ErrorCode.FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_OPTIONNOTFOUND: return "Option not found";
                case ErrorCode.FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_OUTPUTCHANGED: return "Output changed";
                case ErrorCode.FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_NOTYET: return "Not yet implemented in FFmpeg, patches welcome";
                case ErrorCode.FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_PROTOCOLNOTFOUND: return "Protocol not found";
                case ErrorCode.FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_STREAMNOTFOUND: return "Stream not found";
                case ErrorCode.FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_EXPERIMENTAL: return "Experimental feature";
                case ErrorCode.FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_INPUTCHANGED: return "Input and output changed";
                case ErrorCode.FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_400BADREQUEST: return "Server returned 400 Bad Request";
                case ErrorCode.FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_401UNAUTHORIZED: return "Server returned 401 Unauthorized (authorization failed)";
                case ErrorCode.FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_403FORBIDDEN: return "Server returned 403 Forbidden (access denied)";
                case ErrorCode.FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_404NOTFOUND: return "Server returned 404 Not Found";
                case ErrorCode.FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_4XXCLIENTERROR: return "Server returned 4XX Client Error, but not one of 40{0,1,3,4}";
                case ErrorCode.FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_5XXSERVERERROR: return "Server returned 5XX Server Error reply";
                // UNKNOWNOCCURRED, UNKNOWN_IJK and RECORDERROR all map to this same text, so
                // callers cannot tell these three apart from the string alone.
                case ErrorCode.FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_UNKNOWNOCCURRED: return "Unknown error occurred";
                case ErrorCode.FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_UNKNOWN_IJK: return "Unknown error occurred";             
                case ErrorCode.FASTPLAYER_PROP_INT64_IMMEDIATE_ERROR_RECORDERROR: return "Unknown error occurred";
                // Any value without a case, including any int outside the enum, breaks out here
                // and reaches the fallback return below.
                default: break;
            }
            return "Undefined error.";
        }
    }
}
