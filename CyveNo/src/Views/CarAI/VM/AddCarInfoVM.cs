/*
 * Backs the add/edit car dialog: it holds the entered user name, remark, plate number, list type
 * and source, checks them in DataCheck, and posts them as an S_AddCarInfo request. Three
 * constructors choose the mode: editing a passing-car record, adding or editing a base-library
 * entry with the plate field hidden, or adding a new passing car. In edit mode the original values
 * are copied into the m_ fields, and DataCheck compares against them to refuse an unchanged save.
 * The dialog's loaded and closing commands add and remove the reply listener, so replies are
 * handled only while the dialog is open; a successful reply raises a list refresh and closes the
 * window.
 */
using IModelDataHandle.NetData.CloudEyes;
using System.Collections.Generic;
using System.Windows;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Event;
using CyveNo.ViewModels;



namespace CyveNo.Views.CarAI.VM
{
    public class AddCarInfoVM : ViewModelBase
    {
        private string _id = "";
        private bool _carNumberVisibility = true;
        /// <summary>
        /// Sent as type "1" when true and "2" when false, and it also chooses "black" or "white" in
        /// the refresh event.
        /// </summary>
        private bool _typeIsBlack;//false为 白名单 ，true 为 黑名单
        private string _userName = string.Empty;
        private string _remark = string.Empty;
        private string _carNumber;
        private string _sourceType;
        public CommandBase Window_LoadedCommand { get; set; }
        public CommandBase Window_ClosingCommand { get; set; }

        /// <summary>
        /// The owning dialog, taken from the constructor argument with an as-cast; the VM reads and
        /// drives its controls directly, namely the loading overlay, the car-key picker and the
        /// confirm button.
        /// </summary>
        private AddCarInfo addCarInfo;
        /// <summary>
        /// These fields hold the original values captured in edit mode, and DataCheck compares the
        /// current fields with them; they stay null when adding.
        /// </summary>
        private string m_userNameText;
        private string m_remarkText;
        private bool m_typeRadioBtn;
        private string m_carNumberText;
        private bool m_isEdit;

        public CommandBase DetermineCommand { get; set; }


        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// When false, DataCheck does not read the plate from the key picker, so the plate can only
        /// come from the model passed in.
        /// </summary>
        public bool CarNumberVisibility
        {
            get { return _carNumberVisibility; }
            set { _carNumberVisibility = value; OnPropertyChanged(() => CarNumberVisibility); }
        }

        public bool TypeIsBlack
        {
            get
            {
                return _typeIsBlack;
            }
            set
            {
                _typeIsBlack = value; OnPropertyChanged(() => TypeIsBlack);
            }
        }

        public string UserName
        {
            get { return _userName; }
            set { _userName = value;
                OnPropertyChanged(() => UserName);
            }
        }

        public string Remark
        {
            get { return _remark; }
            set
            {
                _remark = value;
                OnPropertyChanged(() => Remark);
            }
        }

        public string CarNumber
        {
            get
            {
                return _carNumber;
            }
            set
            {
                _carNumber = value;
                OnPropertyChanged(() => CarNumber);
            }
        }

        public string SourceType
        {
            get
            {
                return _sourceType;
            }
            set
            {
                _sourceType = value;
                OnPropertyChanged(() => SourceType);
            }
        }

        /// <summary>
        /// Edit path: it copies the record into both the bound properties and the snapshot fields,
        /// sets TypeIsBlack from the type text "黑名单", enables the confirm button and raises
        /// NotifyCarKeyShow with the current plate; windows must be an AddCarInfo whenever a model
        /// is given.
        /// </summary>
        public AddCarInfoVM(object windows, CyveNo.Models.DataModel.CarAI.CarDBManageModel carDBManageModel = null)
        {
            //通行车辆编辑
            DetermineCommand = new CommandBase(DetermineCommand_Excute);
            Window_LoadedCommand = new CommandBase(LoadCommand_Excute);
            Window_ClosingCommand = new CommandBase(ClosingCommand_Excute);
            addCarInfo = windows as AddCarInfo;
            if (carDBManageModel != null)
            {
                m_isEdit = true;
                Id = carDBManageModel.Id;
                UserName = m_userNameText = carDBManageModel.UserName;
                Remark = m_remarkText = carDBManageModel.Remark;
                CarNumber = m_carNumberText = carDBManageModel.CarNumber;
                SourceType = carDBManageModel.SourceType;
                m_typeRadioBtn = TypeIsBlack = (carDBManageModel.Type == "黑名单");
                addCarInfo.DetermineBtn.IsEnabled = true;
                EventMgr.TriggerEvent(EventId.NotifyCarKeyShow, CarNumber);
            }
        }

        //底库添加
        public AddCarInfoVM(object windows, int diku, CyveNo.Models.DataModel.CarAI.CarDBManageModel carDBManageModel = null)
        {
            // Hiding the plate also makes DataCheck skip the picker; unlike the edit path,
            // SourceType is not copied here, so it stays null and is sent as "2".
            CarNumberVisibility = false;

            DetermineCommand = new CommandBase(DetermineCommand_Excute);
            Window_LoadedCommand = new CommandBase(LoadCommand_Excute);
            Window_ClosingCommand = new CommandBase(ClosingCommand_Excute);

            addCarInfo = windows as AddCarInfo;
            if (carDBManageModel != null)
            {
                m_isEdit = true;
                Id = carDBManageModel.Id;
                UserName = m_userNameText = carDBManageModel.UserName;
                Remark = m_remarkText = carDBManageModel.Remark;
                CarNumber = m_carNumberText = carDBManageModel.CarNumber;
                m_typeRadioBtn = TypeIsBlack = (carDBManageModel.Type == "黑名单");
                addCarInfo.DetermineBtn.IsEnabled = true;
            }
        }

        //通行车辆添加
        public AddCarInfoVM(object windows, int type = 2)
        {
            SourceType = "手动上传";
            DetermineCommand = new CommandBase(DetermineCommand_Excute);
            Window_LoadedCommand = new CommandBase(LoadCommand_Excute);
            Window_ClosingCommand = new CommandBase(ClosingCommand_Excute);

            addCarInfo = windows as AddCarInfo;
            TypeIsBlack = (type == 1);
        }

        private void LoadCommand_Excute(object obj)
        {
            // Listening starts when the window loads and stops in ClosingCommand_Excute; without
            // that removal, the VM of a closed dialog would keep receiving add replies.
            EventMgr.AddListener(S_AddCarInfo._ID, CallBackUpLoadCar);

        }

        private void ClosingCommand_Excute(object obj)
        {
            EventMgr.RemoveListener(S_AddCarInfo._ID, CallBackUpLoadCar);
        }

        private void DetermineCommand_Excute(object obj)// 确定按钮功能
        {
            if (!DataCheck()) return;
            Dictionary<string, string> paramList = new Dictionary<string, string>();
            #region
            // Id is "" unless it was set from a record, so new entries go out without an id and
            // edited ones with it.
            if (!string.IsNullOrEmpty(Id.Trim()))
            {
                paramList.Add("id", Id.ToString());
            }
            paramList.Add("userName", UserName);
            paramList.Add("remark", Remark);
            paramList.Add("type", TypeIsBlack == true ? "1" : "2");
            paramList.Add("carNum", CarNumber);
            // For example, a manually uploaded blacklist entry is sent with type "1" and
            // sourceType "1"; any other source text, including null, becomes "2".
            paramList.Add("sourceType", SourceType == "手动上传" ? "1" : "2");
            #endregion
            // The loading overlay stays visible until CallBackUpLoadCar hides it when the reply
            // arrives.
            addCarInfo.uc_LoadingUserCtl.Visibility = Visibility.Visible;
            DrareTra.Helpers.TalleViaLogHelper.AddTalleViaLog(null, "110000", "", "pc_CarNumManage_EnterCarNum_OK", "");
            HttpMgr.SendPost(S_AddCarInfo._ID, S_AddCarInfo._URL, paramList);
        }
        private bool DataCheck()// 没有改变或有为控制提示
        {
            string text = string.Empty;//提示文本
            int carkeyIndex = -1;
            if (CarNumberVisibility && !string.IsNullOrEmpty(addCarInfo.addCarInfoCarKey.SelectedValue))
            {
                // This is the position of the first space in the picker's raw value, checked
                // further down; -1 means there is no space.
                carkeyIndex = addCarInfo.addCarInfoCarKey.SelectedValue.IndexOf(" ");
                CarNumber = addCarInfo.addCarInfoCarKey.SelectedValue.Trim();
            }
            else if (CarNumberVisibility)
            {
                CarNumber = addCarInfo.addCarInfoCarKey.SelectedValue;
            }
            UserName = UserName.Trim();
            Remark = Remark.Trim();
            // In edit mode this rejects a save when nothing changed; when adding, the snapshots
            // are null while the trimmed strings are not, so this check does not block the save.
            if (m_userNameText == UserName && m_remarkText == Remark && m_typeRadioBtn == TypeIsBlack && m_carNumberText == CarNumber)
            {
                CyveNo.ViewModels.MessageBox_Ext.Show("数据没有改变");
                return false;
            }
            // Messages for empty fields build up into one prompt; for example, a blank remark and
            // a blank plate give " 备注为空 车牌号为空".
            if (string.IsNullOrEmpty(UserName))
            {
                text += "用户名为空";
            }
            if (string.IsNullOrEmpty(Remark))
            {
                text += " 备注为空";
            }
            if (string.IsNullOrEmpty(CarNumber))
            {
                text += " 车牌号为空";
            }
            if (!string.IsNullOrEmpty(text))
            {
                CyveNo.ViewModels.MessageBox_Ext.Show(text);
                return false;
            }
            // Plates shorter than 7 characters are rejected here, so at the next check the length
            // is at least 7.
            if (CarNumber.Length < 7)
            {
                CyveNo.ViewModels.MessageBox_Ext.Show("车牌号输入有误");
                return false;
            }
            // A space, if present, must sit at index 7: "ABCDEFG X" passes, while "ABC DEFG", with
            // its space at index 3, is rejected.
            if (CarNumber.Length != 0 && carkeyIndex != 7 && carkeyIndex != -1)
            {
                CyveNo.ViewModels.MessageBox_Ext.Show("车牌号输入有误");
                return false;
            }
            return true;
        }
        private void CallBackUpLoadCar(object obj)
        {
            if (obj == null) return;
            S_AddCarInfo dataModel = obj as S_AddCarInfo;
            // The UI updates run through the application dispatcher because they change controls.
            Application.Current.Dispatcher.Invoke(new System.Action(() =>
            {
                addCarInfo.uc_LoadingUserCtl.Visibility = Visibility.Hidden;
                // A nonzero code shows the server's message and leaves the dialog open so the
                // input can be corrected.
                if (dataModel.code != 0)
                {
                    CyveNo.ViewModels.NetDataCommon.ShowNetMsg(dataModel);
                    return;
                }
                // On success this raises NotifyRefreshCarNum with "black" or "white" to match the
                // saved list, then closes the dialog.
                EventMgr.TriggerEvent(EventId.NotifyRefreshCarNum, TypeIsBlack == true ? "black" : "white"); // 通知刷新车牌列表
                addCarInfo.Close();

                return;
            }));
        }
    }
}
