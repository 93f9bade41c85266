/*
 * Holds the state of one audio entry for data binding. Only VoiceName announces its changes,
 * through the ViewModelBase lambda overload of OnPropertyChanged. The other members are plain
 * fields or auto-properties, so changing them raises nothing, and WPF cannot bind to the public
 * fields at all.
 */
using Lierda.WPFHelper;
using DrareTra.Net;
using IModelDataHandle;
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Management;
using DrareTra.Event;
using DrareTra.Helpers;
using CyveNo.Utils;
namespace CyveNo.Models
{
    public class AudioInfo : CyveNo.ViewModels.ViewModelBase
    {
        public bool Downloading = false;

        public bool IsDefault { get; set; }
        public int Index { get; set; }

        public string Url = "";
        public string Id = "";
        public string SubmitVoiceName = "";
        string _VoiceName = "";
        public string VoiceName
        {
            get
            {
                return _VoiceName;
            }
            set
            {
                _VoiceName = value;
                OnPropertyChanged(() => VoiceName);
            }
        }
    }
}
