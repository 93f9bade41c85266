/*
 * Holds the bindable state of one region entry: its index, name, display brush and two flags that
 * control which tool buttons are shown. Each property setter stores the new value and then calls
 * OnPropertyChanged, so bound views are told about the change. The region id, point collection and
 * canvas are public fields, so changing them raises no notification.
 */
using System;







namespace CyveNo.ViewModels

{
    public class RegionalSettingItem : ViewModelBase

    {

        int _index;

        /// <summary>

        /// 序列号

        /// </summary>

        public int Index

        {

            get

            {

                return _index;

            }

            set

            {

                _index = value;

                // The notification comes after the field is stored, so a listener that reads Index
                // during the callback sees the new value.
                OnPropertyChanged(() => Index);

            }

        }



        string _RegionName;

        /// <summary>

        /// 区域名称

        /// </summary>

        public string RegionName

        {

            get

            {

                return _RegionName;

            }

            set

            {

                _RegionName = value;

                OnPropertyChanged(() => RegionName);

            }

        }



        System.Windows.Media.Brush _RegionNameColor;

        /// <summary>

        /// 区域颜色

        /// </summary>

        public System.Windows.Media.Brush RegionNameColor

        {

            get

            {

                return _RegionNameColor;

            }

            set

            {

                _RegionNameColor = value;

                OnPropertyChanged(() => RegionNameColor);

            }

        }



        public string regionId;



        bool _isShowToolBtn;

        /// <summary>
        /// This flag and IsShowCanelOKToolBtn are set separately, and nothing here keeps them
        /// mutually exclusive.
        /// </summary>
        public bool IsShowEditDelToolBtn

        {

            get

            {

                return _isShowToolBtn;

            }

            set

            {

                _isShowToolBtn = value;

                OnPropertyChanged(() => IsShowEditDelToolBtn);

            }

        }



        bool _isShowCanelOKToolBtn;

        public bool IsShowCanelOKToolBtn

        {

            get

            {

                return _isShowCanelOKToolBtn;

            }

            set

            {

                _isShowCanelOKToolBtn = value;

                OnPropertyChanged(() => IsShowCanelOKToolBtn);

            }

        }



        /// <summary>
        /// The field initializer gives each item its own empty PointCollection, so points added to
        /// one item are not shared with others.
        /// </summary>
        public System.Windows.Media.PointCollection pointsCollection = new System.Windows.Media.PointCollection();





        /// <summary>
        /// Each item also gets its own Canvas instance.
        /// </summary>
        public System.Windows.Controls.Canvas canvasPhoto = new System.Windows.Controls.Canvas();

    }

}
