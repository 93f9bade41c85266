/*
 * Sets a base type on HttpMgr and then fills it with pairs of a request key and a NetData type.
 * Init is the only method: one SetBaseType call with NetDataBase, then a long run of BindDataType
 * calls, each passing a key and a Type object. Most keys are the static _ID of the type being
 * bound. Some are that _ID followed by a text suffix, so one type gets several keys. In others the
 * key comes from one class's _ID while a different class is bound. The class keeps no state, so
 * every registration is held by HttpMgr.
 */
using DrareTra.Net;

namespace IModelDataHandle
{
    /// <summary>
    /// NetModelRegister has no fields and declares only the static Init, so callers use
    /// NetModelRegister.Init() without creating an instance, and nothing is kept here between
    /// calls.
    /// </summary>
    public class NetModelRegister
    {
        /// <summary>
        /// Any key listed here has its type registered with HttpMgr only after Init has run. Init
        /// keeps no flag of its own, so a second call repeats SetBaseType and every BindDataType
        /// call. What repeated registration does is left to HttpMgr.
        /// </summary>
        public static void Init()
        {
            // SetBaseType is the first statement, so NetDataBase is handed over before the first
            // key is bound. Moving it below the bindings would reverse that order for every
            // BindDataType call that follows.
            HttpMgr.SetBaseType(typeof(NetDataBase));

            //登录相关
            HttpMgr.BindDataType(NetData.Common.S_LoginEncode._ID, typeof(NetData.Common.S_LoginEncode));
            // Like most lines below, the login bindings take the key from the bound type's own
            // static _ID. If a class's _ID changes, its key changes with it and this method needs
            // no edit. Only a new type needs a new line here.
            HttpMgr.BindDataType(NetData.Common.S_Login._ID, typeof(NetData.Common.S_Login));
            HttpMgr.BindDataType(NetData.Common.S_OutLogin._ID, typeof(NetData.Common.S_OutLogin));

            //FaceAIDeviceTree
            HttpMgr.BindDataType(NetData.CloudEyes.S_JudgeOnline._ID, typeof(NetData.CloudEyes.S_JudgeOnline));
            // Each CloudEyes type is written with its full NetData.CloudEyes path, so no using
            // directive is needed for these classes. If a class moves to another namespace, only
            // the lines that name it stop compiling.
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetUserRegister._ID, typeof(NetData.CloudEyes.S_GetUserRegister));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetUserInformation._ID, typeof(NetData.CloudEyes.S_GetUserInformation));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetUserRoles._ID, typeof(NetData.CloudEyes.S_GetUserRoles));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetCloudFileList._ID, typeof(NetData.CloudEyes.S_GetCloudFileList));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetFileUrlById._ID, typeof(NetData.CloudEyes.S_GetFileUrlById));
            // S_GetFileUrlById gets a second key: its _ID with "Download" appended, besides its
            // plain _ID in the previous line. Both keys map to the same type. The concatenation
            // uses no separator, so an _ID of, say, "F" gives the key "FDownload".
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetFileUrlById._ID + "Download", typeof(NetData.CloudEyes.S_GetFileUrlById));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetVideoSecurityCode._ID, typeof(NetData.CloudEyes.S_GetVideoSecurityCode));
            HttpMgr.BindDataType(NetData.CloudEyes.S_MyGroupTree._ID, typeof(NetData.CloudEyes.S_MyGroupTree));
            HttpMgr.BindDataType(NetData.CloudEyes.S_DeviceControl._ID, typeof(NetData.CloudEyes.S_DeviceControl));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetDeviceMediaUrl._ID, typeof(NetData.CloudEyes.S_GetDeviceMediaUrl));
            HttpMgr.BindDataType(NetData.CloudEyes.S_MyGroupDeviceList._ID, typeof(NetData.CloudEyes.S_MyGroupDeviceList));
            HttpMgr.BindDataType(NetData.CloudEyes.S_UpdateDeviceLocationInfo._ID, typeof(NetData.CloudEyes.S_UpdateDeviceLocationInfo));
            HttpMgr.BindDataType(NetData.CloudEyes.S_UploadFile._ID, typeof(NetData.CloudEyes.S_UploadFile));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetDeviceAbilitySwitch._ID, typeof(NetData.CloudEyes.S_GetDeviceAbilitySwitch));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetDeviceAbility._ID, typeof(NetData.CloudEyes.S_GetDeviceAbility));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetGDDeviceAbility._ID, typeof(NetData.CloudEyes.S_GetGDDeviceAbility));
            // S_GetDeviceAbilityForCloudPlay and S_GetDeviceAbilityBeforeLive are separate classes
            // with their own _IDs, not suffixes on S_GetDeviceAbility. S_QryDevicePerBeforeLive
            // relates to S_QryDevicePer in the same way. Each one therefore needs its own line,
            // and changing one class leaves the others' keys as they are.
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetDeviceAbilityForCloudPlay._ID, typeof(NetData.CloudEyes.S_GetDeviceAbilityForCloudPlay));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetDeviceAbilityBeforeLive._ID, typeof(NetData.CloudEyes.S_GetDeviceAbilityBeforeLive));
            HttpMgr.BindDataType(NetData.CloudEyes.S_QryDevicePer._ID, typeof(NetData.CloudEyes.S_QryDevicePer));
            HttpMgr.BindDataType(NetData.CloudEyes.S_QryDevicePerBeforeLive._ID, typeof(NetData.CloudEyes.S_QryDevicePerBeforeLive));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetResourceByChannelId._ID, typeof(NetData.CloudEyes.S_GetResourceByChannelId));
            // S_GetAlarmMsg bound here is also the type for the message-center face alarm key
            // further down. A change to the S_GetAlarmMsg class therefore affects what both keys
            // map to.
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetAlarmMsg._ID, typeof(NetData.CloudEyes.S_GetAlarmMsg));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetAlarmMsgDetail._ID, typeof(NetData.CloudEyes.S_GetAlarmMsgDetail));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetFaceAIDeviceTree._ID, typeof(NetData.CloudEyes.S_GetFaceAIDeviceTree));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetFaceAIDeviceList._ID, typeof(NetData.CloudEyes.S_GetFaceAIDeviceList));
            // S_GetDeviceStatus has ten bindings in all. These two add the suffixes
            // "FaceSettingVM" and "FaceConfigVM", the device-list group binds the plain _ID, and
            // seven more suffixes follow later. Each suffix makes a separate key for one shared
            // type. A new caller that sends the status request under its own key needs its own
            // line with that suffix.
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetDeviceStatus._ID + "FaceSettingVM", typeof(NetData.CloudEyes.S_GetDeviceStatus));
            // The suffix follows the _ID text directly, with no separator. If _ID were "S", this
            // key would be "SFaceConfigVM" and the one above "SFaceSettingVM". The two suffixes
            // differ, so the two keys differ.
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetDeviceStatus._ID + "FaceConfigVM", typeof(NetData.CloudEyes.S_GetDeviceStatus));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetFaceListByAccount._ID, typeof(NetData.CloudEyes.S_GetFaceListByAccount));
            HttpMgr.BindDataType(NetData.CloudEyes.S_AddFace._ID, typeof(NetData.CloudEyes.S_AddFace));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetFaceDetail._ID, typeof(NetData.CloudEyes.S_GetFaceDetail));
            HttpMgr.BindDataType(NetData.CloudEyes.S_DeleteFace._ID, typeof(NetData.CloudEyes.S_DeleteFace));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetAIdeviceByPage._ID, typeof(NetData.CloudEyes.S_GetAIdeviceByPage));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetFaceSwitch._ID, typeof(NetData.CloudEyes.S_GetFaceSwitch));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetFaceControl._ID, typeof(NetData.CloudEyes.S_GetFaceControl));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetFaceControlList._ID, typeof(NetData.CloudEyes.S_GetFaceControlList));
            HttpMgr.BindDataType(NetData.CloudEyes.S_SendFace._ID, typeof(NetData.CloudEyes.S_SendFace));
            HttpMgr.BindDataType(NetData.CloudEyes.S_CancelFace._ID, typeof(NetData.CloudEyes.S_CancelFace));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetFaceCapture._ID, typeof(NetData.CloudEyes.S_GetFaceCapture));

            // The vehicle bindings use the own-_ID pattern. S_GetCarAlarmMsg, bound in this group,
            // is reused further down as the type for the message-center car alarm key, so a change
            // to that class reaches both keys.
            HttpMgr.BindDataType(NetData.CloudEyes.S_CatchPatDetails._ID, typeof(NetData.CloudEyes.S_CatchPatDetails));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetCarListByAccount._ID, typeof(NetData.CloudEyes.S_GetCarListByAccount));
            HttpMgr.BindDataType(NetData.CloudEyes.S_AddCarInfo._ID, typeof(NetData.CloudEyes.S_AddCarInfo));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetCarDetail._ID, typeof(NetData.CloudEyes.S_GetCarDetail));
            HttpMgr.BindDataType(NetData.CloudEyes.S_DeleteCar._ID, typeof(NetData.CloudEyes.S_DeleteCar));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetAICardeviceByPage._ID, typeof(NetData.CloudEyes.S_GetAICardeviceByPage));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetCarSwitch._ID, typeof(NetData.CloudEyes.S_GetCarSwitch));
            HttpMgr.BindDataType(NetData.CloudEyes.S_ModifyCarStatus._ID, typeof(NetData.CloudEyes.S_ModifyCarStatus));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetCarAlarmMsg._ID, typeof(NetData.CloudEyes.S_GetCarAlarmMsg));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetCarAlarmMsgDetail._ID, typeof(NetData.CloudEyes.S_GetCarAlarmMsgDetail));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetPictureList._ID, typeof(NetData.CloudEyes.S_GetPictureList));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetCarAIDeviceTree._ID, typeof(NetData.CloudEyes.S_GetCarAIDeviceTree));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetDeviceNameByCode._ID, typeof(NetData.CloudEyes.S_GetDeviceNameByCode));

            // Device path, ability and config updates, and menu and app URLs. The device count
            // check uses a AlroRen type even though it sits among the CloudEyes bindings.
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetDeviceFullPath._ID, typeof(NetData.CloudEyes.S_GetDeviceFullPath));
            HttpMgr.BindDataType(NetData.CloudEyes.S_InsertOrUpdateDeviceAbilityAndConfig._ID, typeof(NetData.CloudEyes.S_InsertOrUpdateDeviceAbilityAndConfig));
            HttpMgr.BindDataType(NetData.AlroRen.S_CheckDeviceCount._ID, typeof(NetData.AlroRen.S_CheckDeviceCount));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetMenuList._ID, typeof(NetData.CloudEyes.S_GetMenuList));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetMenuUrl._ID, typeof(NetData.CloudEyes.S_GetMenuUrl));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetAppList._ID, typeof(NetData.CloudEyes.S_GetAppList));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetAppUrl._ID, typeof(NetData.CloudEyes.S_GetAppUrl));
            //20210329 根据D01-W设备上的VCP展示画面功能接口迭代现有视频的p2p查看实时画面接口
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetVcpCameraUrl._ID, typeof(NetData.CloudEyes.S_GetVcpCameraUrl));
            //设备列表
            HttpMgr.BindDataType(NetData.CloudEyes.S_QueryRegionList._ID, typeof(NetData.CloudEyes.S_QueryRegionList));
            // S_QueryRegionList, S_QueryDeviceList and S_QuerySingleDevice are three distinct
            // classes with three keys. The region statistics come as S_GetReginWithStatisticList
            // and S_GetRegionWithStatisticListNew, each bound separately under the spelling it has
            // in code.
            HttpMgr.BindDataType(NetData.CloudEyes.S_QueryDeviceList._ID, typeof(NetData.CloudEyes.S_QueryDeviceList));
            HttpMgr.BindDataType(NetData.CloudEyes.S_QuerySingleDevice._ID, typeof(NetData.CloudEyes.S_QuerySingleDevice));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetReginWithStatisticList._ID, typeof(NetData.CloudEyes.S_GetReginWithStatisticList));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetRegionWithStatisticListNew._ID, typeof(NetData.CloudEyes.S_GetRegionWithStatisticListNew));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetRegionOnlineDeviceCount._ID, typeof(NetData.CloudEyes.S_GetRegionOnlineDeviceCount));
            HttpMgr.BindDataType(NetData.CloudEyes.S_ClearAllDeviceStatusCache._ID, typeof(NetData.CloudEyes.S_ClearAllDeviceStatusCache));

            HttpMgr.BindDataType(NetData.CloudEyes.S_GetReginWithList._ID, typeof(NetData.CloudEyes.S_GetReginWithList));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetDeviceList._ID, typeof(NetData.CloudEyes.S_GetDeviceList));
            // This is the only S_GetDeviceStatus binding under the bare _ID. A request keyed with
            // the bare _ID and one keyed with a suffixed form reach the same type through
            // different entries.
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetDeviceStatus._ID, typeof(NetData.CloudEyes.S_GetDeviceStatus));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetShareDeviceList._ID, typeof(NetData.CloudEyes.S_GetShareDeviceList));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetUserCascadeInfo._ID, typeof(NetData.CloudEyes.S_GetUserCascadeInfo));
            HttpMgr.BindDataType(NetData.CloudEyes.S_RemoveShare._ID, typeof(NetData.CloudEyes.S_RemoveShare));
            HttpMgr.BindDataType(NetData.CloudEyes.S_ActivateShare._ID, typeof(NetData.CloudEyes.S_ActivateShare));

            HttpMgr.BindDataType(NetData.CloudEyes.S_GetAlertInfoList._ID, typeof(NetData.CloudEyes.S_GetAlertInfoList));
            // Here the key and the type come from different classes. The key is
            // S_GetMsgCenterCarAlarmMsg._ID and the bound type is S_GetCarAlarmMsg. Changing
            // S_GetMsgCenterCarAlarmMsg._ID changes only the key. Using another type means editing
            // this line, not that class.
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetMsgCenterCarAlarmMsg._ID, typeof(NetData.CloudEyes.S_GetCarAlarmMsg));
            // Same split as the line above, for faces. The key comes from
            // S_GetMsgCenterFaceAlarmMsg._ID and the type is S_GetAlarmMsg, which is also bound
            // under its own _ID earlier.
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetMsgCenterFaceAlarmMsg._ID, typeof(NetData.CloudEyes.S_GetAlarmMsg));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetMsgCenterRegionalMsg._ID, typeof(NetData.CloudEyes.S_GetMsgCenterRegionalMsg));

            // S_GetDevicePath is the type for four keys: its own _ID here, and in the next three
            // lines the _IDs of S_GetFaceAlarmDevicePath, S_GetCarAlarmDevicePath and
            // S_GetRegionalDevicePath. Those three classes supply only a key in this method and
            // are never bound as types here. The four _IDs must differ, or these lines would
            // register the same key more than once.
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetDevicePath._ID, typeof(NetData.CloudEyes.S_GetDevicePath));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetFaceAlarmDevicePath._ID, typeof(NetData.CloudEyes.S_GetDevicePath));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetCarAlarmDevicePath._ID, typeof(NetData.CloudEyes.S_GetDevicePath));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetRegionalDevicePath._ID, typeof(NetData.CloudEyes.S_GetDevicePath));
            // S_GetImgByIds is in the AlertInfo namespace under CloudEyes. It still supplies its
            // own key, as do the AlertInfo bindings further down.
            HttpMgr.BindDataType(NetData.CloudEyes.AlertInfo.S_GetImgByIds._ID, typeof(NetData.CloudEyes.AlertInfo.S_GetImgByIds));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetDeviceInfoInMessage._ID, typeof(NetData.CloudEyes.S_GetDeviceInfoInMessage));
            HttpMgr.BindDataType(NetData.CloudEyes.S_SaveGroup._ID, typeof(NetData.CloudEyes.S_SaveGroup));
            HttpMgr.BindDataType(NetData.CloudEyes.S_EditGroupDevice._ID, typeof(NetData.CloudEyes.S_EditGroupDevice));
            HttpMgr.BindDataType(NetData.CloudEyes.S_DeleteGroup._ID, typeof(NetData.CloudEyes.S_DeleteGroup));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetAIRegions._ID, typeof(NetData.CloudEyes.S_GetAIRegions));//获取AI见过相关区域信息
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetAIDeviceListByPage._ID, typeof(NetData.CloudEyes.S_GetAIDeviceListByPage));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetAIDeviceCountByRegions._ID, typeof(NetData.CloudEyes.S_GetAIDeviceCountByRegions));

            HttpMgr.BindDataType(NetData.CloudEyes.S_GetAiAbilityListByPC._ID, typeof(NetData.CloudEyes.S_GetAiAbilityListByPC));//由原来的S_GetAIPackage的PC端方式替换
            // S_GetAiWebUrl and, later, S_GetAIByOrderOnlineWebUrl are distinct classes bound
            // under distinct keys, so they never share an entry.
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetAiWebUrl._ID, typeof(NetData.CloudEyes.S_GetAiWebUrl));
            //开放套餐
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetOpenAiPackageDevicePage._ID, typeof(NetData.CloudEyes.S_GetOpenAiPackageDevicePage));




            // Inspection, passenger-flow and time-photo types each get one line under their own
            // _ID. The daily variants, S_GetDailyInspectionMsg and S_GetDailyPassengerFlowMsg, are
            // separate classes rather than suffixed keys.
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetInspectionMsg._ID, typeof(NetData.CloudEyes.S_GetInspectionMsg));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetDailyInspectionMsg._ID, typeof(NetData.CloudEyes.S_GetDailyInspectionMsg));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetPatrolDeviceList._ID, typeof(NetData.CloudEyes.S_GetPatrolDeviceList));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetPassengerFlowMsg._ID, typeof(NetData.CloudEyes.S_GetPassengerFlowMsg));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetDailyPassengerFlowMsg._ID, typeof(NetData.CloudEyes.S_GetDailyPassengerFlowMsg));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetPassengerFlowDeviceList._ID, typeof(NetData.CloudEyes.S_GetPassengerFlowDeviceList));
            HttpMgr.BindDataType(NetData.CloudEyes.S_QueryTimePhotoDeviceByPage._ID, typeof(NetData.CloudEyes.S_QueryTimePhotoDeviceByPage));
            HttpMgr.BindDataType(NetData.CloudEyes.S_QueryTimePhotoList._ID, typeof(NetData.CloudEyes.S_QueryTimePhotoList));
            HttpMgr.BindDataType(NetData.CloudEyes.S_QueryTimePhotoVideo._ID, typeof(NetData.CloudEyes.S_QueryTimePhotoVideo));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetRegionalInvasionDevices._ID, typeof(NetData.CloudEyes.S_GetRegionalInvasionDevices));


            // S_GetRegionalInvasionDeviceStatus is its own class with its own _ID. It does not use
            // the suffixed S_GetDeviceStatus keys, so it has a separate entry from every one of
            // them.
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetRegionalInvasionDeviceStatus._ID, typeof(NetData.CloudEyes.S_GetRegionalInvasionDeviceStatus));

            //AI消息订阅
            HttpMgr.BindDataType(NetData.CloudEyes.S_SetNewsSubscription._ID, typeof(NetData.CloudEyes.S_SetNewsSubscription));
            // The region and push-config settings come as Set/Get pairs of separate classes, so
            // each direction needs its own binding. Removing one leaves the other's key
            // registered.
            HttpMgr.BindDataType(NetData.CloudEyes.S_SetRegion._ID, typeof(NetData.CloudEyes.S_SetRegion));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetRegion._ID, typeof(NetData.CloudEyes.S_GetRegion));
            HttpMgr.BindDataType(NetData.CloudEyes.S_SetMsgPushConfig._ID, typeof(NetData.CloudEyes.S_SetMsgPushConfig));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetMsgPushConfig._ID, typeof(NetData.CloudEyes.S_GetMsgPushConfig));

            HttpMgr.BindDataType(NetData.CloudEyes.S_GetSignature._ID, typeof(NetData.CloudEyes.S_GetSignature));
            // S_UpdateDeviceSwitch and S_GetDeviceSwitch are two classes with two keys.
            // S_SetDeviceSwitchStatus, S_UpdateRegionAllDeviceSwitch and
            // S_UpdateRegionAllDeviceSwitchFromMenu further down are further separate keys, so
            // every switch type is bound on its own line.
            HttpMgr.BindDataType(NetData.CloudEyes.S_UpdateDeviceSwitch._ID , typeof(NetData.CloudEyes.S_UpdateDeviceSwitch));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetDeviceSwitch._ID , typeof(NetData.CloudEyes.S_GetDeviceSwitch));
            // The seven suffixes here and the two near the face group give the status type nine
            // suffixed keys. For an _ID of "S", they run "SEpitomeTimeSearchVM" through
            // "SChartVM". A duplicated suffix would register the same key twice.
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetDeviceStatus._ID + "EpitomeTimeSearchVM", typeof(NetData.CloudEyes.S_GetDeviceStatus));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetDeviceStatus._ID + "RegionSearchVM", typeof(NetData.CloudEyes.S_GetDeviceStatus));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetDeviceStatus._ID + "CarSettingVM", typeof(NetData.CloudEyes.S_GetDeviceStatus));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetDeviceStatus._ID + "PatrolDBManagementVM", typeof(NetData.CloudEyes.S_GetDeviceStatus));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetDeviceStatus._ID + "PassengerStatisticsSearchVM", typeof(NetData.CloudEyes.S_GetDeviceStatus));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetDeviceStatus._ID + "DailyVM", typeof(NetData.CloudEyes.S_GetDeviceStatus));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetDeviceStatus._ID + "ChartVM", typeof(NetData.CloudEyes.S_GetDeviceStatus));
            // S_GetAIPackage keeps its own line under its own _ID, apart from
            // S_GetAiAbilityListByPC bound earlier. Each key maps to its own class.
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetAIPackage._ID, typeof(NetData.CloudEyes.S_GetAIPackage));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetP2PCode._ID, typeof(NetData.CloudEyes.S_GetP2PCode));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetMediaInfoService._ID, typeof(NetData.CloudEyes.S_GetMediaInfoService));

            // S_GetDeviceRelevantState follows the same pattern as the status type: its bare _ID
            // here, then four suffixed keys.
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetDeviceRelevantState._ID, typeof(NetData.CloudEyes.S_GetDeviceRelevantState));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetDeviceRelevantState._ID + "PatrolSearchVM", typeof(NetData.CloudEyes.S_GetDeviceRelevantState));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetDeviceRelevantState._ID + "PassengerSearchVM", typeof(NetData.CloudEyes.S_GetDeviceRelevantState));
            // "RegionSearchVM" and "EpitomeTimeSearchVM" are also suffixes of S_GetDeviceStatus.
            // The keys stay apart only because each suffix follows a different _ID. If the two
            // classes ever had the same _ID, these keys would equal the status keys and map one
            // key to two types.
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetDeviceRelevantState._ID + "RegionSearchVM", typeof(NetData.CloudEyes.S_GetDeviceRelevantState));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetDeviceRelevantState._ID + "EpitomeTimeSearchVM", typeof(NetData.CloudEyes.S_GetDeviceRelevantState));

            HttpMgr.BindDataType(NetData.CloudEyes.S_ListRecord._ID, typeof(NetData.CloudEyes.S_ListRecord));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetTimeRecordUrl._ID, typeof(NetData.CloudEyes.S_GetTimeRecordUrl));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetUserCascadeInfoList._ID, typeof(NetData.CloudEyes.S_GetUserCascadeInfoList));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetAlertMessageConfig._ID, typeof(NetData.CloudEyes.S_GetAlertMessageConfig));
            HttpMgr.BindDataType(NetData.CloudEyes.S_SetAlertMessageConfig._ID, typeof(NetData.CloudEyes.S_SetAlertMessageConfig));
            // These CloudPlay alert types sit directly in CloudEyes. They are separate classes
            // from the AlertInfo S_GetAiAlertInfoList and S_GetAlertInfoListV3 bound later, so
            // similar names still mean different keys.
            HttpMgr.BindDataType(NetData.CloudEyes.S_CloudPlayGetAiAlertInfoList._ID, typeof(NetData.CloudEyes.S_CloudPlayGetAiAlertInfoList));
            HttpMgr.BindDataType(NetData.CloudEyes.S_CloudPlayGetAlertInfoListV3._ID, typeof(NetData.CloudEyes.S_CloudPlayGetAlertInfoListV3));

            // The P2P device, P2P register and SD-card types each get one line under their own
            // _ID. None of them reuses another class's key.
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetP2PDevice._ID, typeof(NetData.CloudEyes.S_GetP2PDevice));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetP2PDeviceRegister._ID, typeof(NetData.CloudEyes.S_GetP2PDeviceRegister));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetSDCardInfo._ID, typeof(NetData.CloudEyes.S_GetSDCardInfo));

            // S_ZJ_GetDeviceAbility is one more ability class with its own key, separate from
            // S_GetDeviceAbility, S_GetGDDeviceAbility and S_GetDeviceAbility2.
            HttpMgr.BindDataType(NetData.CloudEyes.S_ZJ_GetDeviceAbility._ID, typeof(NetData.CloudEyes.S_ZJ_GetDeviceAbility));
            // Camera volume uses three classes: Get and Update here, and S_SetCameraVolume further
            // down. Each has its own key, so each needs its own line.
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetCameraVolume._ID, typeof(NetData.CloudEyes.S_GetCameraVolume));
            HttpMgr.BindDataType(NetData.CloudEyes.S_UpdateCameraVolume._ID, typeof(NetData.CloudEyes.S_UpdateCameraVolume));

            HttpMgr.BindDataType(NetData.CloudEyes.S_GetCloudRadioDeviceTree._ID, typeof(NetData.CloudEyes.S_GetCloudRadioDeviceTree));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetDeviceListByPage._ID, typeof(NetData.CloudEyes.S_GetDeviceListByPage));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetDeviceCountByRegionIds._ID, typeof(NetData.CloudEyes.S_GetDeviceCountByRegionIds));
            // S_GetDeviceByNameEndCloud and S_GetDeviceByNameCloudEnd, two lines down, differ only
            // in word order but are separate classes. Swapping their names in either argument
            // would map one class's key to the other class.
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetDeviceByLongitudeAndLatitude._ID, typeof(NetData.CloudEyes.S_GetDeviceByLongitudeAndLatitude));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetDeviceByNameEndCloud._ID, typeof(NetData.CloudEyes.S_GetDeviceByNameEndCloud));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetDeviceByNameCloudEnd._ID, typeof(NetData.CloudEyes.S_GetDeviceByNameCloudEnd));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetDeviceUserCount._ID, typeof(NetData.CloudEyes.S_GetDeviceUserCount));
            // The cloud-radio group operations (add, delete, update, query, device info with and
            // without the uid, move) are each a class of their own. Each is bound under its own
            // _ID.
            HttpMgr.BindDataType(NetData.CloudEyes.S_CloudRadioAddGroupInfo._ID, typeof(NetData.CloudEyes.S_CloudRadioAddGroupInfo));
            HttpMgr.BindDataType(NetData.CloudEyes.S_CloudRadioDeleteGroupInfo._ID, typeof(NetData.CloudEyes.S_CloudRadioDeleteGroupInfo));
            HttpMgr.BindDataType(NetData.CloudEyes.S_CloudRadioUpdateGroupInfo._ID, typeof(NetData.CloudEyes.S_CloudRadioUpdateGroupInfo));
            HttpMgr.BindDataType(NetData.CloudEyes.S_CloudRadioQueryGroupInfoList._ID, typeof(NetData.CloudEyes.S_CloudRadioQueryGroupInfoList));
            HttpMgr.BindDataType(NetData.CloudEyes.S_QueryGroupDeviceCount._ID, typeof(NetData.CloudEyes.S_QueryGroupDeviceCount));
            HttpMgr.BindDataType(NetData.CloudEyes.S_CloudRadioGetGroupDeviceInfo._ID, typeof(NetData.CloudEyes.S_CloudRadioGetGroupDeviceInfo));
            HttpMgr.BindDataType(NetData.CloudEyes.S_CloudRadioGetGroupDeviceWithUidInfo._ID, typeof(NetData.CloudEyes.S_CloudRadioGetGroupDeviceWithUidInfo));
            HttpMgr.BindDataType(NetData.CloudEyes.S_MoveGroupDeviceInfo._ID, typeof(NetData.CloudEyes.S_MoveGroupDeviceInfo));
            HttpMgr.BindDataType(NetData.CloudEyes.S_SetDeviceHaveSound._ID, typeof(NetData.CloudEyes.S_SetDeviceHaveSound));
            // Media listing, adding and lookup follow. S_CloudRadioGetMediaUrl and S_GetMediaInfo
            // are separate from S_GetMediaInfoService, bound earlier, and S_GetMediaList here.
            HttpMgr.BindDataType(NetData.CloudEyes.S_CloudRadioGetUrl._ID, typeof(NetData.CloudEyes.S_CloudRadioGetUrl));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetMediaList._ID, typeof(NetData.CloudEyes.S_GetMediaList));
            HttpMgr.BindDataType(NetData.CloudEyes.S_AddMedia._ID, typeof(NetData.CloudEyes.S_AddMedia));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetMediaInfo._ID, typeof(NetData.CloudEyes.S_GetMediaInfo));
            HttpMgr.BindDataType(NetData.CloudEyes.S_CloudRadioGetMediaUrl._ID, typeof(NetData.CloudEyes.S_CloudRadioGetMediaUrl));

            // The live-broadcast types (audit, add, add devices, cancel) each get their own key.
            // Cancelling a live broadcast (S_CancelBc) and a fixed one (S_CancelFixedBc) are
            // separate classes.
            HttpMgr.BindDataType(NetData.CloudEyes.S_AuditMedia._ID, typeof(NetData.CloudEyes.S_AuditMedia));
            HttpMgr.BindDataType(NetData.CloudEyes.S_AddRealBc._ID, typeof(NetData.CloudEyes.S_AddRealBc));
            HttpMgr.BindDataType(NetData.CloudEyes.S_AddDeviceToBc._ID, typeof(NetData.CloudEyes.S_AddDeviceToBc));
            HttpMgr.BindDataType(NetData.CloudEyes.S_CancelBc._ID, typeof(NetData.CloudEyes.S_CancelBc));

            HttpMgr.BindDataType(NetData.CloudEyes.S_GetBcList._ID, typeof(NetData.CloudEyes.S_GetBcList));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetBcInfo._ID, typeof(NetData.CloudEyes.S_GetBcInfo));
            // Fixed broadcasts have their own add, list, detail and cancel classes, each bound
            // once under its _ID.
            HttpMgr.BindDataType(NetData.CloudEyes.S_AddFixedBc._ID, typeof(NetData.CloudEyes.S_AddFixedBc));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetBcFixedList._ID, typeof(NetData.CloudEyes.S_GetBcFixedList));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetBcFixedDetail._ID, typeof(NetData.CloudEyes.S_GetBcFixedDetail));
            HttpMgr.BindDataType(NetData.CloudEyes.S_CancelFixedBc._ID, typeof(NetData.CloudEyes.S_CancelFixedBc));
            HttpMgr.BindDataType(NetData.CloudEyes.S_CloudRadioUpLoadLocalFile._ID, typeof(NetData.CloudEyes.S_CloudRadioUpLoadLocalFile));

            HttpMgr.BindDataType(NetData.CloudEyes.S_CloudRadioAuthorized._ID, typeof(NetData.CloudEyes.S_CloudRadioAuthorized));
            HttpMgr.BindDataType(NetData.CloudEyes.S_CloudRadioGetAuthorizedInfo._ID, typeof(NetData.CloudEyes.S_CloudRadioGetAuthorizedInfo));
            // The AlertInfo namespace adds the V3 alert list, detail, count, snapshot and tab type
            // list, plus the receive-switch get and update. Each supplies its own key.
            HttpMgr.BindDataType(NetData.CloudEyes.AlertInfo.S_GetAiAlertInfoList._ID, typeof(NetData.CloudEyes.AlertInfo.S_GetAiAlertInfoList));
            HttpMgr.BindDataType(NetData.CloudEyes.AlertInfo.S_GetAlertInfoListV3._ID, typeof(NetData.CloudEyes.AlertInfo.S_GetAlertInfoListV3));
            HttpMgr.BindDataType(NetData.CloudEyes.AlertInfo.S_GetAlertInfoDetailV3._ID, typeof(NetData.CloudEyes.AlertInfo.S_GetAlertInfoDetailV3));
            HttpMgr.BindDataType(NetData.CloudEyes.AlertInfo.S_GetTabAlertTypeList._ID, typeof(NetData.CloudEyes.AlertInfo.S_GetTabAlertTypeList));
            HttpMgr.BindDataType(NetData.CloudEyes.AlertInfo.S_GetAlertInfoCountV3._ID, typeof(NetData.CloudEyes.AlertInfo.S_GetAlertInfoCountV3));
            HttpMgr.BindDataType(NetData.CloudEyes.AlertInfo.S_GetSnapImgV3._ID, typeof(NetData.CloudEyes.AlertInfo.S_GetSnapImgV3));
            HttpMgr.BindDataType(NetData.CloudEyes.AlertInfo.S_GetAlertReceiveSwitchList._ID, typeof(NetData.CloudEyes.AlertInfo.S_GetAlertReceiveSwitchList));
            HttpMgr.BindDataType(NetData.CloudEyes.AlertInfo.S_UpdateAlertReceiveSwitch._ID, typeof(NetData.CloudEyes.AlertInfo.S_UpdateAlertReceiveSwitch));
            // The WorkBench types come from a further CloudEyes namespace and follow the own-_ID
            // pattern. S_GetTgc and S_LoginWithOutRedirect from the same namespace are bound later
            // in the file.
            HttpMgr.BindDataType(NetData.CloudEyes.WorkBench.S_GetSubAccountList._ID, typeof(NetData.CloudEyes.WorkBench.S_GetSubAccountList));
            HttpMgr.BindDataType(NetData.CloudEyes.WorkBench.S_GetSubAccountRoles._ID, typeof(NetData.CloudEyes.WorkBench.S_GetSubAccountRoles));
            HttpMgr.BindDataType(NetData.CloudEyes.WorkBench.S_GetUserAlertTotal._ID, typeof(NetData.CloudEyes.WorkBench.S_GetUserAlertTotal));
            HttpMgr.BindDataType(NetData.CloudEyes.WorkBench.S_GetUserDeviceCount._ID, typeof(NetData.CloudEyes.WorkBench.S_GetUserDeviceCount));
            HttpMgr.BindDataType(NetData.CloudEyes.WorkBench.S_SelectOrderNum._ID, typeof(NetData.CloudEyes.WorkBench.S_SelectOrderNum));
            HttpMgr.BindDataType(NetData.CloudEyes.WorkBench.S_GetCascadeList._ID, typeof(NetData.CloudEyes.WorkBench.S_GetCascadeList));


            //快件版
            HttpMgr.BindDataType(NetData.AlroRen.S_DeviceList_Pro._ID, typeof(NetData.AlroRen.S_DeviceList_Pro));
            // The _Pro bindings come from the AlroRen namespace, with the CloudEyes voice types
            // placed among them. Namespace only changes how a type is named on each line, not how
            // it is bound.
            HttpMgr.BindDataType(NetData.AlroRen.S_DeviceState_Pro._ID, typeof(NetData.AlroRen.S_DeviceState_Pro));
            HttpMgr.BindDataType(NetData.AlroRen.S_GetSingleDeviceInfo_Pro._ID, typeof(NetData.AlroRen.S_GetSingleDeviceInfo_Pro));
            HttpMgr.BindDataType(NetData.AlroRen.S_UpdateDeviceAbilitySwitch_Pro._ID, typeof(NetData.AlroRen.S_UpdateDeviceAbilitySwitch_Pro));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetGatewayByVoice._ID, typeof(NetData.CloudEyes.S_GetGatewayByVoice));
            HttpMgr.BindDataType(NetData.CloudEyes.S_DeviceOperationByVoice._ID, typeof(NetData.CloudEyes.S_DeviceOperationByVoice));
            HttpMgr.BindDataType(NetData.CloudEyes.S_QryDevicePer._ID, typeof(NetData.CloudEyes.S_QryDevicePer));
            // The group update, group delete and group-device update types for _Pro are bound
            // apart from the CloudEyes group classes S_SaveGroup, S_EditGroupDevice and
            // S_DeleteGroup.
            HttpMgr.BindDataType(NetData.AlroRen.S_UpdateGroup_Pro._ID, typeof(NetData.AlroRen.S_UpdateGroup_Pro));
            HttpMgr.BindDataType(NetData.AlroRen.S_DelNewGroup_Pro._ID, typeof(NetData.AlroRen.S_DelNewGroup_Pro));
            HttpMgr.BindDataType(NetData.AlroRen.S_GroupUpdateDevice_Pro._ID, typeof(NetData.AlroRen.S_GroupUpdateDevice_Pro));
            HttpMgr.BindDataType(NetData.AlroRen.S_GetDeviceType_Pro._ID, typeof(NetData.AlroRen.S_GetDeviceType_Pro));
            HttpMgr.BindDataType(NetData.AlroRen.S_GetDeviceList_Push_Pro._ID, typeof(NetData.AlroRen.S_GetDeviceList_Push_Pro));
            HttpMgr.BindDataType(NetData.AlroRen.S_ModifyDeviceOption_Pro._ID, typeof(NetData.AlroRen.S_ModifyDeviceOption_Pro));
            //报警消息
            HttpMgr.BindDataType(NetData.AlroRen.S_GetAlarmMessage_Pro._ID, typeof(NetData.AlroRen.S_GetAlarmMessage_Pro));
            //导出告警消息
            HttpMgr.BindDataType(NetData.AlroRen.S_ExportAlarmMessage_Pro._ID, typeof(NetData.AlroRen.S_ExportAlarmMessage_Pro));
            HttpMgr.BindDataType(NetData.AlroRen.S_ClearCache_Pro._ID, typeof(NetData.AlroRen.S_ClearCache_Pro));
            HttpMgr.BindDataType(NetData.AlroRen.S_GetAlarmAIMessage_Pro._ID, typeof(NetData.AlroRen.S_GetAlarmAIMessage_Pro));
            HttpMgr.BindDataType(NetData.AlroRen.S_GetAlarmAIMessagePicture_Pro._ID, typeof(NetData.AlroRen.S_GetAlarmAIMessagePicture_Pro));
            // S_GetToken_Pro, S_OpenSso_Pro and S_GetUrlByTk_Pro are separate classes, each under
            // its own key. The same holds for S_GetVideoSecurityCode_Pro against the CloudEyes
            // S_GetVideoSecurityCode.
            HttpMgr.BindDataType(NetData.AlroRen.S_GetToken_Pro._ID, typeof(NetData.AlroRen.S_GetToken_Pro));
            HttpMgr.BindDataType(NetData.AlroRen.S_OpenSso_Pro._ID, typeof(NetData.AlroRen.S_OpenSso_Pro));
            HttpMgr.BindDataType(NetData.AlroRen.S_GetUrlByTk_Pro._ID, typeof(NetData.AlroRen.S_GetUrlByTk_Pro));
            HttpMgr.BindDataType(NetData.AlroRen.S_GetVideoSecurityCode_Pro._ID, typeof(NetData.AlroRen.S_GetVideoSecurityCode_Pro));
            HttpMgr.BindDataType(NetData.AlroRen.S_GetCarAIDeviceList_Pro._ID, typeof(NetData.AlroRen.S_GetCarAIDeviceList_Pro));
            HttpMgr.BindDataType(NetData.AlroRen.S_SensitiveWordCheck._ID, typeof(NetData.AlroRen.S_SensitiveWordCheck));
            // TV wall: licence counts, wall layouts and the token code handed to decoders.
            HttpMgr.BindDataType(NetData.CloudEyes.Decoder.DecoderOrdersNum._ID, typeof(NetData.CloudEyes.Decoder.DecoderOrdersNum));
            // The Decoder classes, apart from S_SetLayoutInfo, have no S_ prefix but are bound the
            // same way, by their own _ID.
            HttpMgr.BindDataType(NetData.CloudEyes.Decoder.UpperWallConsume._ID, typeof(NetData.CloudEyes.Decoder.UpperWallConsume));
            HttpMgr.BindDataType(NetData.CloudEyes.Decoder.S_SetLayoutInfo._ID, typeof(NetData.CloudEyes.Decoder.S_SetLayoutInfo));
            HttpMgr.BindDataType(NetData.CloudEyes.Decoder.DeleteTvWall._ID, typeof(NetData.CloudEyes.Decoder.DeleteTvWall));
            HttpMgr.BindDataType(NetData.CloudEyes.Decoder.TvWallLayoutList._ID, typeof(NetData.CloudEyes.Decoder.TvWallLayoutList));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetTokenCodeByToken._ID, typeof(NetData.CloudEyes.S_GetTokenCodeByToken));
            // S_GetIotAlertInfoForPopup is bound separately from S_GetIotAlertInfo, which comes
            // later. Both are AlertInfo classes with distinct keys.
            HttpMgr.BindDataType(NetData.CloudEyes.AlertInfo.S_GetIotAlertInfoForPopup._ID, typeof(NetData.CloudEyes.AlertInfo.S_GetIotAlertInfoForPopup));
            // Device state gathering, false-alarm feedback, third-party single sign-on and the
            // tag-based device filter.
            HttpMgr.BindDataType(NetData.CloudEyes.S_GatherStateInfo._ID, typeof(NetData.CloudEyes.S_GatherStateInfo));
            HttpMgr.BindDataType(NetData.AlroRen.S_SubmitErrorAlert._ID, typeof(NetData.AlroRen.S_SubmitErrorAlert));
            // Both WorkBench single sign-on classes are bound under their own _IDs, next to the
            // AlroRen S_SubmitErrorAlert.
            HttpMgr.BindDataType(NetData.CloudEyes.WorkBench.S_GetTgc._ID, typeof(NetData.CloudEyes.WorkBench.S_GetTgc));
            HttpMgr.BindDataType(NetData.CloudEyes.WorkBench.S_LoginWithOutRedirect._ID, typeof(NetData.CloudEyes.WorkBench.S_LoginWithOutRedirect));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetAllTagTypeList._ID, typeof(NetData.CloudEyes.S_GetAllTagTypeList));
            // The tag request is sent under its ID with the suffix "0", "1" or "2" for the tag level.
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetTagInfoByTagTypeCode._ID + "0", typeof(NetData.CloudEyes.S_GetTagInfoByTagTypeCode));
            // Each level is a separate key holding the same type, formed by appending the digit as
            // text. With an _ID of "T", level 1 is "T1". A level other than 0, 1 or 2 has no
            // binding in this method.
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetTagInfoByTagTypeCode._ID + "1", typeof(NetData.CloudEyes.S_GetTagInfoByTagTypeCode));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetTagInfoByTagTypeCode._ID + "2", typeof(NetData.CloudEyes.S_GetTagInfoByTagTypeCode));
            // The device filter has select, count and export classes here. A fourth,
            // S_DeviceFilterFileDownload, is bound further down, each under its own key.
            HttpMgr.BindDataType(NetData.CloudEyes.S_DeviceFilterSelect._ID, typeof(NetData.CloudEyes.S_DeviceFilterSelect));
            HttpMgr.BindDataType(NetData.CloudEyes.S_DeviceFilterCount._ID, typeof(NetData.CloudEyes.S_DeviceFilterCount));
            HttpMgr.BindDataType(NetData.CloudEyes.S_DeviceFilterExport._ID, typeof(NetData.CloudEyes.S_DeviceFilterExport));
            
            // Alert type lists, snapshots (4.0), IoT devices and video-gather statistics.
            HttpMgr.BindDataType(NetData.CloudEyes.AlertInfo.S_GetTabAlertTypeListForAllType._ID, typeof(NetData.CloudEyes.AlertInfo.S_GetTabAlertTypeListForAllType));
            // S_GetSnapImgV4 and its two variants, ForSwitchPage and ForMessageDetail, are three
            // classes with three keys. They are not suffixes of one type, and they stay apart from
            // S_GetSnapImgV3.
            HttpMgr.BindDataType(NetData.CloudEyes.AlertInfo.S_GetSnapImgV4._ID, typeof(NetData.CloudEyes.AlertInfo.S_GetSnapImgV4));
            HttpMgr.BindDataType(NetData.CloudEyes.AlertInfo.S_GetSnapImgV4ForSwitchPage._ID, typeof(NetData.CloudEyes.AlertInfo.S_GetSnapImgV4ForSwitchPage));
            HttpMgr.BindDataType(NetData.CloudEyes.AlertInfo.S_GetSnapImgV4ForMessageDetail._ID, typeof(NetData.CloudEyes.AlertInfo.S_GetSnapImgV4ForMessageDetail));
            // The IOT namespace supplies device detail, alert view status, capture-and-video
            // settings and related-device changes. Each is bound under its own _ID.
            HttpMgr.BindDataType(NetData.CloudEyes.IOT.S_GetIotDeviceDetail._ID, typeof(NetData.CloudEyes.IOT.S_GetIotDeviceDetail));
            HttpMgr.BindDataType(NetData.CloudEyes.IOT.S_SetIotAlertViewStatus._ID, typeof(NetData.CloudEyes.IOT.S_SetIotAlertViewStatus));
            HttpMgr.BindDataType(NetData.CloudEyes.IOT.S_SetIotCapAndVideo._ID, typeof(NetData.CloudEyes.IOT.S_SetIotCapAndVideo));
            HttpMgr.BindDataType(NetData.CloudEyes.IOT.S_AddOrDelRelDevice._ID, typeof(NetData.CloudEyes.IOT.S_AddOrDelRelDevice));
            // Video-gather data and detail are bound here. The list, bind-info and batch-bind
            // classes follow further down, all as separate keys.
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetVideoGatherData._ID, typeof(NetData.CloudEyes.S_GetVideoGatherData));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetVideoGatherDetailData._ID, typeof(NetData.CloudEyes.S_GetVideoGatherDetailData));
            HttpMgr.BindDataType(NetData.CloudEyes.IOT.S_QueryByIOTDevice._ID, typeof(NetData.CloudEyes.IOT.S_QueryByIOTDevice));
            HttpMgr.BindDataType(NetData.CloudEyes.AlertInfo.S_GetIotAlertInfo._ID, typeof(NetData.CloudEyes.AlertInfo.S_GetIotAlertInfo));
            // S_GetIotStatusLog and S_PropertyStatus sit directly in CloudEyes, not in its IOT
            // namespace. They are bound the same way.
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetIotStatusLog._ID, typeof(NetData.CloudEyes.S_GetIotStatusLog));
            HttpMgr.BindDataType(NetData.CloudEyes.S_PropertyStatus._ID, typeof(NetData.CloudEyes.S_PropertyStatus));
            // The AlroRen region configuration comes as a get/update pair of classes.
            // S_UpdateRegionAllDeviceSwitch after it is a CloudEyes class.
            HttpMgr.BindDataType(NetData.AlroRen.S_GetRegionConfiguration._ID, typeof(NetData.AlroRen.S_GetRegionConfiguration));
            HttpMgr.BindDataType(NetData.AlroRen.S_UpdateRegionConfiguration._ID, typeof(NetData.AlroRen.S_UpdateRegionConfiguration));
            HttpMgr.BindDataType(NetData.CloudEyes.S_UpdateRegionAllDeviceSwitch._ID, typeof(NetData.CloudEyes.S_UpdateRegionAllDeviceSwitch));
            HttpMgr.BindDataType(NetData.AlroRen.S_GetSysMessageList._ID, typeof(NetData.AlroRen.S_GetSysMessageList));
            // Report file listing and download appear in both namespaces: AlroRen
            // S_SelectReportFileList and S_FileDownload, and CloudEyes S_SelectFileReportList and
            // S_DeviceFilterFileDownload. These are four classes under four keys.
            HttpMgr.BindDataType(NetData.AlroRen.S_SelectReportFileList._ID, typeof(NetData.AlroRen.S_SelectReportFileList));
            HttpMgr.BindDataType(NetData.AlroRen.S_FileDownload._ID, typeof(NetData.AlroRen.S_FileDownload));
            HttpMgr.BindDataType(NetData.CloudEyes.S_SelectFileReportList._ID, typeof(NetData.CloudEyes.S_SelectFileReportList));
            HttpMgr.BindDataType(NetData.CloudEyes.S_DeviceFilterFileDownload._ID, typeof(NetData.CloudEyes.S_DeviceFilterFileDownload));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetBindVideoInfo._ID, typeof(NetData.CloudEyes.S_GetBindVideoInfo));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetVideoGatherList._ID, typeof(NetData.CloudEyes.S_GetVideoGatherList));
            HttpMgr.BindDataType(NetData.CloudEyes.S_BatchBindVideoGather._ID, typeof(NetData.CloudEyes.S_BatchBindVideoGather));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetAIByOrderOnlineWebUrl._ID, typeof(NetData.CloudEyes.S_GetAIByOrderOnlineWebUrl));
            HttpMgr.BindDataType(NetData.AlroRen.S_ExportMsg._ID, typeof(NetData.AlroRen.S_ExportMsg));
            // S_GetAssociatedbyDeviceCode is named directly under NetData, with no sub-namespace.
            // S_RebootDevice at the end is also.
            HttpMgr.BindDataType(NetData.S_GetAssociatedbyDeviceCode._ID, typeof(NetData.S_GetAssociatedbyDeviceCode));
            // These "For…" classes mirror S_GatherStateInfo, S_GetDeviceFullPath and
            // S_GetDeviceMediaUrl, but each is a class with its own _ID, not a suffixed key on the
            // base type.
            HttpMgr.BindDataType(NetData.CloudEyes.S_GatherStateInfoForUrgent._ID, typeof(NetData.CloudEyes.S_GatherStateInfoForUrgent));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetDeviceFullPathForLiveMessage._ID, typeof(NetData.CloudEyes.S_GetDeviceFullPathForLiveMessage));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetDeviceMediaUrlForMessagePopup._ID, typeof(NetData.CloudEyes.S_GetDeviceMediaUrlForMessagePopup));
            HttpMgr.BindDataType(NetData.CloudEyes.AlertInfo.S_GetTabAlertTypeListForOutput._ID, typeof(NetData.CloudEyes.AlertInfo.S_GetTabAlertTypeListForOutput));
            // AIPackageSearch is another CloudEyes namespace. S_GetPackageByDeviceCode and
            // S_GetDeviceAiAbilityList, bound further down, both come from it.
            HttpMgr.BindDataType(NetData.CloudEyes.AIPackageSearch.S_GetPackageByDeviceCode._ID, typeof(NetData.CloudEyes.AIPackageSearch.S_GetPackageByDeviceCode));
            // The model icon request is bound by its caller under a per-request id (IOTUtils).
            // Live PTZ, low-power wake-up, cloud and local playback, and the AI-service search of the device lists.
            HttpMgr.BindDataType(NetData.CloudEyes.S_ExecutePTZ._ID, typeof(NetData.CloudEyes.S_ExecutePTZ));
            // S_GetDeviceAbility2ForPlayback and S_GetTimeRecordUrlForSeek are separate from
            // S_GetDeviceAbility2 and S_GetTimeRecordUrl. Each has its own key.
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetDeviceAbility2ForPlayback._ID, typeof(NetData.CloudEyes.S_GetDeviceAbility2ForPlayback));
            HttpMgr.BindDataType(NetData.CloudEyes.S_BatchGetDidStatus._ID, typeof(NetData.CloudEyes.S_BatchGetDidStatus));
            HttpMgr.BindDataType(NetData.CloudEyes.S_SetDeviceSwitchStatus._ID, typeof(NetData.CloudEyes.S_SetDeviceSwitchStatus));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetTimeRecordUrlForSeek._ID, typeof(NetData.CloudEyes.S_GetTimeRecordUrlForSeek));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetFolderList._ID, typeof(NetData.CloudEyes.S_GetFolderList));
            HttpMgr.BindDataType(NetData.CloudEyes.S_UpdateRegionAllDeviceSwitchFromMenu._ID, typeof(NetData.CloudEyes.S_UpdateRegionAllDeviceSwitchFromMenu));
            // S_GatherStateInfoForCloudPlay is a fourth gather-state class with its own key, after
            // S_GatherStateInfo and S_GatherStateInfoForUrgent.
            HttpMgr.BindDataType(NetData.CloudEyes.S_GatherStateInfoForCloudPlay._ID, typeof(NetData.CloudEyes.S_GatherStateInfoForCloudPlay));
            HttpMgr.BindDataType(NetData.CloudEyes.AIPackageSearch.S_GetDeviceAiAbilityList._ID, typeof(NetData.CloudEyes.AIPackageSearch.S_GetDeviceAiAbilityList));
            HttpMgr.BindDataType(NetData.CloudEyes.S_SetCameraVolume._ID, typeof(NetData.CloudEyes.S_SetCameraVolume));
            // Free sign-on, device ability/config/network of the detail windows, cloud-radio regions, city list,
            // alarm voices, live background images, group-call security code, device reboot and IoT snapshots.
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetDict._ID, typeof(NetData.CloudEyes.S_GetDict));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetTokenByTokenCode._ID, typeof(NetData.CloudEyes.S_GetTokenByTokenCode));
            // The device config, network info and ability classes here are each bound once.
            // S_GetDeviceAbility2 shares no key with its ForPlayback class above.
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetDeviceConfig2._ID, typeof(NetData.CloudEyes.S_GetDeviceConfig2));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetNetInfo._ID, typeof(NetData.CloudEyes.S_GetNetInfo));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetDeviceAbility2._ID, typeof(NetData.CloudEyes.S_GetDeviceAbility2));
            // The AiPro region count, region list and region device types are bound separately
            // from the older AI region types S_GetAIRegions and S_GetAIDeviceCountByRegions.
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetAiProRegionDeviceCount._ID, typeof(NetData.CloudEyes.S_GetAiProRegionDeviceCount));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetAiProRegions._ID, typeof(NetData.CloudEyes.S_GetAiProRegions));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetAiProRegionDevices._ID, typeof(NetData.CloudEyes.S_GetAiProRegionDevices));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetAllCityList._ID, typeof(NetData.CloudEyes.S_GetAllCityList));
            // The custom alarm voice is handled by three classes (query, URL, update current
            // voice), each bound under its own _ID.
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetCusVoiceAndCurVoice._ID, typeof(NetData.CloudEyes.S_GetCusVoiceAndCurVoice));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetCusVoiceUrl._ID, typeof(NetData.CloudEyes.S_GetCusVoiceUrl));
            HttpMgr.BindDataType(NetData.CloudEyes.S_UpdateCurVoice._ID, typeof(NetData.CloudEyes.S_UpdateCurVoice));
            HttpMgr.BindDataType(NetData.CloudEyes.S_GetDevicemediaImg._ID, typeof(NetData.CloudEyes.S_GetDevicemediaImg));
            // S_GetTroopVideoSecurityCode_Pro is a fourth security-code class, besides
            // S_GetVideoSecurityCode, S_GetVideoSecurityCode_Pro and S_GetTokenCodeByToken. Each
            // has its own key.
            HttpMgr.BindDataType(NetData.AlroRen.S_GetTroopVideoSecurityCode_Pro._ID, typeof(NetData.AlroRen.S_GetTroopVideoSecurityCode_Pro));
            HttpMgr.BindDataType(NetData.S_RebootDevice._ID, typeof(NetData.S_RebootDevice));
            // Init ends with this binding. A new type joins the table as one more BindDataType
            // line passing its key and its Type.
            HttpMgr.BindDataType(NetData.CloudEyes.IOT.S_GetIotSnapImg._ID, typeof(NetData.CloudEyes.IOT.S_GetIotSnapImg));
        }
    }
}
