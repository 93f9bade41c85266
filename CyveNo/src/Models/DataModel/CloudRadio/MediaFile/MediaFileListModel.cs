/*
 * Row model for the media file list. Setting FileSourceType or AuditType also stores the enum's
 * name in the matching string property, and only that string property raises a change
 * notification. A view bound to the string therefore updates, while one bound to the enum property
 * does not.
 */
using CyveNo.ViewModels;

namespace CyveNo.Models.DataModel.CloudRadio.MediaFile
{
    public class MediaFileListModel : ViewModelBase
    {
        #region attributes

        string _fileId;
        string _fileName;
        MediaFileSourceType _fileSourceType;
        string _mediaFileSourceTypeStr;
        MediaFileAuditType _auditType;
        string _mediaFileAuditTypeStr;
        string _creator;
        string _creatTime;
        #endregion attributes

        public string FileId
        {
            get { return _fileId; }
            set { _fileId = value; OnPropertyChanged(() => FileId); }
        }

        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; OnPropertyChanged(() => FileName); }
        }

        public MediaFileSourceType FileSourceType
        {
            get { return _fileSourceType; }
            set
            {
                _fileSourceType = value;
                // ToString gives the member name, or the number for a value that has no named
                // member.
                MediaFileSourceTypeStr = value.ToString();
            }
        }

        public string MediaFileSourceTypeStr
        {
            get { return _mediaFileSourceTypeStr; }
            set { _mediaFileSourceTypeStr = value; OnPropertyChanged(() => MediaFileSourceTypeStr); }
        }

        public MediaFileAuditType AuditType
        {
            get { return _auditType; }
            set
            {
                _auditType = value;
                MediaFileAuditTypeStr = value.ToString();
            }
        }

        public string MediaFileAuditTypeStr
        {
            get { return _mediaFileAuditTypeStr; }
            set { _mediaFileAuditTypeStr = value; OnPropertyChanged(() => MediaFileAuditTypeStr); }
        }

        public string Creator
        {
            get { return _creator; }
            set { _creator = value; OnPropertyChanged(() => Creator); }
        }

        public string CreatorTime
        {
            get { return _creatTime; }
            set { _creatTime = value; OnPropertyChanged(() => CreatorTime); }
        }

        /// <summary>
        /// FileSize and PlayDuration are public fields, not properties, so they raise no
        /// notification and WPF bindings cannot target them; they stay null until assigned.
        /// </summary>
        public double? FileSize;
        /// <summary>
        /// 文件播放时长，单位：秒
        /// </summary>
        public double? PlayDuration;


    }
}
