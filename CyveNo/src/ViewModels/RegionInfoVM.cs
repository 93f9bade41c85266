/*
 * Supplies the city picker. It requests the city list over HTTP, groups the cities by the first
 * letter of their spelling, exposes hot cities, and posts an app-list request when a city is
 * clicked. One shared instance is exposed through Instance. Its constructor builds the letter
 * index, subscribes to the city-list response, sends the request, and then restores the last
 * chosen city from an INI file. The response handler replaces AllCitys and HotCitys and trims
 * CityFirstSpells to letters that have cities, so the letter bar and the grouped list stay aligned
 * by index. Clicking a city closes the drop-down through the selection setter and raises
 * CityChangeSelected.
 */
using IModelDataHandle.NetData.CloudEyes;
using Stylet;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Device;

namespace CyveNo.ViewModels
{
    public class CityItem : ViewModelBase
    {
        /// <summary>
        /// 地区名称
        /// </summary>
        public string RegionName
        {
            get { return _RegionName; }
            set
            {
                _RegionName = value;
                OnPropertyChanged(() => RegionName);
            }
        }

        /// <summary>
        /// 地区编码
        /// </summary>
        public string RegionCode { get; set; }

        /// <summary>
        /// 城市群组编码
        /// </summary>
        public string GroupCode { get; set; }

        /// <summary>
        /// 首字母
        /// </summary>
        public string FistSpell { get; set; }

        /// <summary>
        /// Default name for a CityItem that has none assigned. The selected city starts with it
        /// until the INI file or a click replaces it.
        /// </summary>
        private string _RegionName = "上海";
    }

    /// <summary>
    /// 地区首字母集合详细
    /// </summary>
    public class CityItemDetail : ViewModelBase
    {
        /// <summary>
        /// 首字母
        /// </summary>
        public string FistSpell { get; set; }

        /// <summary>
        /// 城市详细集合
        /// </summary>
        public List<CityItem> CityItemDetails { get; set; }

    }
    public class RegionInfoVM : ViewModelBase
    {
        /// <summary>
        /// Returns one static object created when the type is initialised. The public constructor
        /// still allows other instances, and each of those sends its own request and registers its
        /// own listener.
        /// </summary>
        public static RegionInfoVM Instance => LazyInstance;
        private static readonly RegionInfoVM LazyInstance = new RegionInfoVM();

        private ObservableCollection<string> _CityFirstSpells;
        public ObservableCollection<string> CityFirstSpells
        {
            get { return _CityFirstSpells; }
            set
            {
                _CityFirstSpells = value;
                OnPropertyChanged(() => CityFirstSpells);
            }
        }

        private int _selectFirstSpellIndex;
        public int SelectFirstSpellIndex
        {
            get { return _selectFirstSpellIndex; }
            set
            {
                _selectFirstSpellIndex = value;
                OnPropertyChanged(() => SelectFirstSpellIndex);
            }
        }

        private ObservableCollection<CityItem> _HotCitys;
        public ObservableCollection<CityItem> HotCitys
        {
            get { return _HotCitys; }
            set
            {
                _HotCitys = value;
                OnPropertyChanged(() => HotCitys);
            }
        }

        private ObservableCollection<CityItemDetail> _AllCitys;
        public ObservableCollection<CityItemDetail> AllCitys
        {
            get { return _AllCitys; }
            set
            {
                _AllCitys = value;
                OnPropertyChanged(() => AllCitys);
            }
        }

        private ObservableCollection<CityItem> _CurrentAllCitys;
        public ObservableCollection<CityItem> CurrentAllCitys
        {
            get { return _CurrentAllCitys; }
            set
            {
                _CurrentAllCitys = value;
                OnPropertyChanged(() => CurrentAllCitys);
            }
        }

        private CityItem _SeletctedCityItem = new CityItem();
        public CityItem SeletctedCityItem
        {
            get { return _SeletctedCityItem; }
            set
            {
                _SeletctedCityItem = value;
                OnPropertyChanged(() => SeletctedCityItem);

                // Choosing a city through this setter closes the drop-down. Changing properties of
                // the current item does not.
                DropDown = false;

            }
        }

        private bool _dropDown;
        public bool DropDown
        {
            get { return _dropDown; }
            set
            {
                _dropDown = value;
                OnPropertyChanged(() => DropDown);
            }
        }

        public CommandBase ClickCommand { get; set; }
        public CommandBase SpellIndexCommand { get; set; }

        /// <summary>
        /// Raised after every click handled by OnClick, whether or not the clicked object was a
        /// CityItem.
        /// </summary>
        public event Action CityChangeSelected;

        public RegionInfoVM()
        {
            ClickCommand = new CommandBase(OnClick);
            SpellIndexCommand = new CommandBase(OnSpellIndexCommand);

            List<string> firstSpells = new List<string>();

            // Builds the letter bar from A to Z without I, U and V, which gives 23 letters.
            // Letters with no city are removed later, when the response arrives.
            for (char i = 'A'; i <= 'Z'; i++)
            {
                if (i != 'U' && i != 'V' && i != 'I')
                    firstSpells.Add(i.ToString());
            }
            CityFirstSpells = new BindableCollection<string>(firstSpells);

            // The listener is registered before the request is sent, so the response cannot arrive
            // with no handler.
            EventMgr.AddListener(S_GetAllCityList._ID, OnRequestCitys);
            RequestCitys();

            // Restores the previous choice from configbyPC.ini, in a folder named after the
            // executing assembly under the user's Documents folder. Each key overrides the default
            // only when its value is not blank. These writes go to the item's own properties, so
            // the DropDown reset in the setter does not run.
            IniHelper HisCityIni = new IniHelper(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + Assembly.GetExecutingAssembly().GetName().Name + "\\config\\configbyPC.ini");

            if (!string.IsNullOrWhiteSpace(HisCityIni.IniReadValue("ChooseCity", "RegionName")))
            {
                SeletctedCityItem.RegionName = HisCityIni.IniReadValue("ChooseCity", "RegionName");
            }
            if (!string.IsNullOrWhiteSpace(HisCityIni.IniReadValue("ChooseCity", "RegionCode")))
            {
                SeletctedCityItem.RegionCode = HisCityIni.IniReadValue("ChooseCity", "RegionCode");
            }
            if (!string.IsNullOrWhiteSpace(HisCityIni.IniReadValue("ChooseCity", "GroupCode")))
            {
                SeletctedCityItem.GroupCode = HisCityIni.IniReadValue("ChooseCity", "GroupCode");
            }
        }

        private void RequestCitys()
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("regionLevels", "2");
            HttpMgr.SendGet(S_GetAllCityList._ID, S_GetAllCityList._URL, param);
        }

        private void OnRequestCitys(object obj)
        {
            // The response can arrive off the UI thread. The handler then re-enters itself
            // synchronously on the dispatcher, so all bound collections are replaced on the UI
            // thread.
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    OnRequestCitys(obj);
                });
                return;
            }
            if (obj == null)
            {
                return;
            }
            S_GetAllCityList netData = obj as S_GetAllCityList;
            // A non-zero code is shown to the user and leaves the current lists unchanged.
            if (netData.code != 0)
            {
                NetDataCommon.ShowNetMsg(netData);
                return;
            }

            ObservableCollection<CityItem> AllCities = new ObservableCollection<CityItem>();

            foreach (var item in netData.data.cityList)
            {
                string firstChar = SpellHelper.GetFirstSpell(item.regionName);

                // When the spelling helper returns blank, the first character of the name itself
                // is used. A city whose letter is not in CityFirstSpells ends up in no group and
                // does not appear in AllCitys.
                string firstSpell = (string.IsNullOrWhiteSpace(firstChar) ? item.regionName[0] : firstChar[0]).ToString();

                CityItem cityItem = new CityItem()
                {
                    RegionName = item.regionName,
                    RegionCode = item.cityCode,
                    GroupCode = item.groupCode,
                    FistSpell = firstSpell
                };

                AllCities.Add(cityItem);
            }

            List<CityItemDetail> AllCitiesDetail = new List<CityItemDetail>();

            List<string> removeFirstSpells = new List<string>();

            // Groups are built in letter-bar order, so group n in AllCitys matches letter n in the
            // trimmed CityFirstSpells.
            foreach (var firtSpell in CityFirstSpells)
            {
                List<CityItem> cityItemDetails = AllCities.Where(item => item.FistSpell == firtSpell)?.ToList();

                if (cityItemDetails?.Count == 0)
                {
                    removeFirstSpells.Add(firtSpell);
                }
                else
                {
                    CityItemDetail cityItemDetail = new CityItemDetail
                    {
                        FistSpell = firtSpell,
                        CityItemDetails = cityItemDetails
                    };
                    AllCitiesDetail.Add(cityItemDetail);
                }
            }

            // Empty letters are removed after the loop, because removing from CityFirstSpells
            // while enumerating it would throw InvalidOperationException.
            foreach (string removeFirstSpell in removeFirstSpells)
            {
                CityFirstSpells.Remove(removeFirstSpell);
            }

            AllCitys = new ObservableCollection<CityItemDetail>(AllCitiesDetail);

            // Reset to the first letter, because the old index may point past the end of the
            // trimmed list.
            SelectFirstSpellIndex = 0;

            ObservableCollection<CityItem> _HotCitys = new ObservableCollection<CityItem>();

            // Hot cities are built without FistSpell, so they are not tied to any letter group.
            foreach (var item in netData.data.hotCityList)
            {
                _HotCitys.Add(new CityItem()
                {
                    RegionName = item.regionName,
                    RegionCode = item.cityCode,
                    GroupCode = item.groupCode,
                });
            }
            HotCitys = _HotCitys;
        }

        private void OnSpellIndexCommand(object obj)
        {
            // Linear search for the clicked letter: with letters A, B, C and "B", the index stops
            // at 1. If the letter is absent, the loop runs to the end and leaves the last
            // position. With an empty list it stays -1.
            int index = -1;
            foreach (var str in CityFirstSpells)
            {
                index++;
                if (str == obj.ToString())
                {
                    break;
                }
            }
            SelectFirstSpellIndex = index;
        }

        private void OnClick(object obj)
        {
            if (obj is CityItem)
            {
                SeletctedCityItem = obj as CityItem;

                // Asks for the first page of up to 50 apps for the chosen city's group code. The
                // response goes to whatever listens for S_GetAppList.
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("cityEncode", SeletctedCityItem.GroupCode);
                param.Add("pageNo", "1");
                param.Add("pageSize", "50");
                HttpMgr.SendPost(S_GetAppList._ID, S_GetAppList._URL, param);
            }

            CityChangeSelected?.Invoke();
        }
    }
}
