/*
 * Device ability reply from the devicePro manage path, parsed into a tree of plain classes.
 * GetGDDeviceAbility splits into device info, camera info and AI sections, and the camera and AI
 * sections nest PTZ, face and fence details. Nearly every ability is a string, so callers compare
 * text values rather than booleans.
 */
namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetGDDeviceAbility : NetDataBase
    {
        public static string _ID = "getGDDeviceAbility";
        public static string _URL = _proURLs + "/devicePro/manage/getDeviceAbility";
        public GetGDDeviceAbility data;
    }

    /// <summary>
    /// Top of the ability tree. A section that is never filled stays null, so readers must check it
    /// before descending.
    /// </summary>
    public class GetGDDeviceAbility
    {
        public GDDeviceInfo deviceInfo;
        
        public GDCameraInfo cameraInfo;
        
        public GDAi ai;
    }

    /// <summary>
    /// Version and channel numbers such as maxChnNum and chnStartNum arrive as strings and must be
    /// parsed before any arithmetic.
    /// </summary>
    public class GDDeviceInfo
    {
        public string deviceVersion;
        public string sdkVersion;
        public string fwerVersion;
        public string maxChnNum;
        public string chnStartNum;
        public string deviceFlag;
    }

    /// <summary>
    /// channelAbility is the only int here. The other flags are strings, and ptzInfo is a nested
    /// object.
    /// </summary>
    public class GDCameraInfo
    {
        public PtzInfo ptzInfo;
        public string recordAbility;
        public string osdSetAbility;
        public string voicePlayAbility;
        public string exclusionAbility;
        public string alarmSoundSet;
        public string audioPlaying;
        public string threeDAbility;
        public int channelAbility;
        public string cloudBroadcast;
        public string gat1400Ability;
        public string voiceBroadcast;
    }

    /// <summary>
    /// PTZ capability flags, held as strings like the rest of the tree.
    /// </summary>
    public class PtzInfo
    {
        public string panAbility;
        public string tiltAbility;
        public string zoomAbility;
        public string speedAbility;
        public string attachPTZAbility;
        public string setCuriseAbility;
    }

    /// <summary>
    /// AI ability fields as strings, with face and fence details nested in faceInfo and fenceInfo.
    /// carNum is a string as well.
    /// </summary>
    public class GDAi
    {
        public string aiHighParabolicAlarmAbility;
        public string aiBatteryBikeAlarmAbility;
        public string aiFireAlarmAbility;
        public GDFaceInfo faceInfo;
        public string carNum;
        public GDFenceInfo fenceInfo;
        public string aiFaceDiscernAbility;
        public string aiPersonCountAbility;
        public string cloudCameraAbility;
        public string fallDownAbility;
        public string petAbility;
        public string timeBreviaryAbility;
        public string childGuardAbility;
        public string carAnalyseAbility;
    }

    /// <summary>
    /// picMaxNum is a string, so parse it before using it as a limit.
    /// </summary>
    public class GDFaceInfo
    {
        public string faceCapture;
        public string faceRecognition;
        public string faceModel;
        public string picMaxNum;
    }

    /// <summary>
    /// Four fence-related settings, all strings.
    /// </summary>
    public class GDFenceInfo
    {
        public string fence;
        public string vehicle;
        public string noneveh;
        public string stay;
    }
}
