/*
 * Group member row for a broadcast device whose horn connection state is shown as three exclusive
 * flags. Setting IsConnHorn updates all three flags while IsLoadData is raised, so nothing is sent
 * to the server. Setting IsConn, NoConn or UnKnow to true directly posts a haveSound code for this
 * groupId and Uid: 1 for connected, 2 for not connected, 0 for unknown.
 */
using System.Collections.Generic;
using IModelDataHandle.NetData.CloudEyes;
using DrareTra.Net;
using CyveNo.Models.DataModel.CarAI;
using CyveNo.ViewModels;

namespace CyveNo.Models.DataModel.CloudRadio.GroupManage
{
    public class CloudRadioGroupModel : ViewModelBase
    {
        /// <summary>
        /// Sent with every haveSound request, so it must be set before any flag is switched on
        /// directly.
        /// </summary>
        public string groupId;
        string _uid;
        string _deviceName;
        string _onLineStatusStr;
        /// <summary>
        /// True only while the IsConnHorn setter assigns the flags; it stops those assignments from
        /// posting.
        /// </summary>
        private bool IsLoadData = false;

        public string Uid
        {
            get { return _uid; }
            set { _uid = value; OnPropertyChanged(() => Uid); }
        }

        public string DeviceName
        {
            get { return _deviceName; }
            set { _deviceName = value; OnPropertyChanged(() => DeviceName); }
        }

        public string OnLineStatusStr
        {
            get { return _onLineStatusStr; }
            set { _onLineStatusStr = value; OnPropertyChanged(() => OnLineStatusStr); }
        }

        IsConnHorn _isConnHorn;
        /// <summary>
        /// The setter raises no notification for IsConnHorn itself; only the three flags notify.
        /// </summary>
        public IsConnHorn IsConnHorn
        {
            get { return _isConnHorn; }
            set
            {
                _isConnHorn = value;
                IsLoadData = true;
                // Any value other than 否 or 是 falls through to the unknown case.
                if (value == IsConnHorn.否)
                {
                    NoConn = true;
                    IsConn = false;
                    UnKnow = false;
                }
                else if (value == IsConnHorn.是)
                {
                    NoConn = false;
                    IsConn = true;
                    UnKnow = false;
                }
                else
                {
                    NoConn = false;
                    IsConn = false;
                    UnKnow = true;
                }
                IsLoadData = false;
            }
        }
        bool _isConn;
        public bool IsConn
        {
            get { return _isConn; }
            set
            {
                _isConn = value;
                // Only a change to true outside the IsConnHorn setter posts; setting false never
                // sends anything.
                if (value && !IsLoadData)
                {
                    SetDeviceHaveSound(1);
                }
                OnPropertyChanged(() => IsConn);
            }
        }

        bool _noConn;
        public bool NoConn
        {
            get { return _noConn; }
            set
            {
                _noConn = value;
                if (value && !IsLoadData)
                {
                    SetDeviceHaveSound(2);
                }
                OnPropertyChanged(() => NoConn);
            }
        }
        /// <summary>
        /// Starts true so a new row shows the unknown state without posting.
        /// </summary>
        bool _unKnow = true;
        public bool UnKnow
        {
            get { return _unKnow; }
            set
            {
                _unKnow = value;
                if (value && !IsLoadData)
                {
                    SetDeviceHaveSound(0);
                }
                OnPropertyChanged(() => UnKnow);
            }
        }

        /// <summary>
        /// Posts haveSound, groupId and deviceCode as parameters; nothing here reads the response.
        /// </summary>
        private void SetDeviceHaveSound(int input)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("haveSound", input.ToString());
            param.Add("groupId", groupId);
            param.Add("deviceCode", Uid);
            HttpMgr.SendPost(S_SetDeviceHaveSound._ID, S_SetDeviceHaveSound._URL, param);
        }
    }

}
