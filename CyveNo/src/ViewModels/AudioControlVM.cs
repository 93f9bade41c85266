/*
 * Keeps one shared list of ringtones: four built-in entries created in the constructor, followed
 * by custom voices loaded from the server. The constructor posts a request for the custom list and
 * the current voice, and the callback rebuilds the custom tail of the list and selects the current
 * entry. Choosing an entry through AudioCheckedCMD plays it and posts the choice back to the
 * server. Playback looks up an entry by id. Built-ins play straight from their Url, while custom
 * voices play from a cached .wav file, or are first downloaded and can only play on a later call.
 * Changes to the list and to download state are sent to the UI thread through the Dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.IO;
using IModelDataHandle.NetData.CloudEyes;
using DrareTra.DownLoad;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Models;
using IModelDataHandle.NetData.AlroRen;

namespace CyveNo.ViewModels
{
    /// <summary>
    /// 声音播放控制
    /// </summary>
    public class AudioControlVM : ViewModelBase
    {
        /// <summary>
        /// Created once when the type is initialized, so the constructor, and with it the
        /// voice-list request, runs at that time.
        /// </summary>
        private static readonly AudioControlVM LazyInstance = new AudioControlVM();
        /// <summary>
        /// Raised when the MediaPlayer reaches the end of the media, and also right away when the
        /// silent built-in entry is requested.
        /// </summary>
        public event Action OnPlayCompleted;

        /// <summary>
        /// 默认铃声数量
        /// </summary>
        private int _defaultCount;

        /// <summary>
        /// Stays -1 until the server callback or a selection sets it.
        /// </summary>
        private int _index = -1;

        private ObservableCollection<AudioInfo> _AudioListUI;

        /// <summary>
        /// 铃声列表
        /// </summary>
        public ObservableCollection<AudioInfo> AudioListUI
        {
            get { return _AudioListUI; }
            set
            {
                _AudioListUI = value;
                this.OnPropertyChanged(() => AudioListUI);
            }
        }

        /// <summary>
        /// A position in AudioListUI. It also equals each entry's AudioInfo.Index, because
        /// built-ins use 0 to 3 and AddDiyAudio assigns the list's current Count.
        /// </summary>
        public int Index
        {
            get => _index;
            set
            {
                _index = value;
                OnPropertyChanged(() => Index);
            }
        }

        /// <summary>
        /// Id used when PlayAudio is called with no id. It is empty until the server responds or a
        /// selection is made, and no built-in entry has an empty Id.
        /// </summary>
        private string _idCurrentVoice = "";

        /// <summary>
        /// A single player is shared by every entry, so starting a new sound replaces the one that
        /// is playing.
        /// </summary>
        private MediaPlayer _player = new MediaPlayer();
        /// <summary>
        /// 铃声切换拦截
        /// </summary>
        public CommandBase AudioCheckedCMD { get; set; }

        public static AudioControlVM Instance => LazyInstance;

        private AudioControlVM()
        {
            ObservableCollection<AudioInfo> tempData = new ObservableCollection<AudioInfo>();

            //默认铃声数据准备
            tempData.Add(new AudioInfo { SubmitVoiceName = "default", VoiceName = "无", Id = "0", IsDefault = true ,Url = "",Index = 0});

            // Built-in Urls point into the Music folder under the startup path. SubmitVoiceName is
            // the name posted to the server when the entry is selected.
            tempData.Add(new AudioInfo { SubmitVoiceName = "warning.mp3", VoiceName = "温和", Id = "1", IsDefault = true , Url = System.Windows.Forms.Application.StartupPath + "\\" + "Music" + "\\" + "音效1.mp3" , Index = 1 });
            tempData.Add(new AudioInfo { SubmitVoiceName = "warning2.mp3", VoiceName = "强烈", Id = "2" ,IsDefault = true , Url = System.Windows.Forms.Application.StartupPath + "\\" + "Music" + "\\" + "音效2.mp3", Index = 2 });
            tempData.Add(new AudioInfo { SubmitVoiceName = "warning3.mp3", VoiceName = "警报", Id = "3" ,IsDefault = true , Url = System.Windows.Forms.Application.StartupPath + "\\" + "Music" + "\\" + "音效3.mp3", Index = 3 });

            // Counted before any custom entries are added, so it is 4. RemoveDiyAudio keeps this
            // many items.
            _defaultCount = tempData.Count;
            AudioListUI = tempData;

            // The listener is registered before the post so the response is not missed. The
            // callback marshals itself onto the UI thread.
            EventMgr.AddListener(S_GetCusVoiceAndCurVoice._ID, GetCusVoiceAndCurVoiceCallback);
            HttpMgr.SendPost(S_GetCusVoiceAndCurVoice._ID, S_GetCusVoiceAndCurVoice._URL);


            AudioCheckedCMD = new CommandBase(OnAudioCheckedCMD);
            _player.MediaEnded += (s, e) =>
            {
                OnPlayCompleted?.Invoke();
            };
        }


        /// <summary>
        /// 播放音频
        /// </summary>
        /// <param name="id">默认播放当前设置声音</param>
        public bool PlayAudio(string id = "")
        {
            // Any exception is logged and gives false. True means playback started or the silent
            // entry was handled. False also covers the case where a download was only started.
            bool ret = false;
            try
            {
                ret = PlayAudioById(id);
            }
            catch (Exception exception)
            {
                LogHelper.WriteLog("播放异常!" + exception.Message);
            }
            return ret;
            
        }


        /// <summary>
        /// 根据ID获取目标自定义音效的信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private AudioInfo GetAudio(string id)
        {
            AudioInfo _info = null;
            // Invoke is synchronous, so _info is assigned before it is returned, and the
            // collection is only read on the UI thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                _info = AudioListUI.FirstOrDefault(x => x.Id == id);
            });
            return _info;
        }

        /// <summary>
        /// 根据id播放音效
        /// </summary>
        /// <param name="id"></param>
        private bool PlayAudioById(string id = "")
        {
            // An empty id falls back to the current voice.
            AudioInfo audio = GetAudio(id == "" ? _idCurrentVoice : id);
            if (audio == null)
            {
                LogHelper.WriteLog("(id:" + id + ")没有对应ID的声音信息!");
                return false;
            }

            //默认无声音
            if (audio.VoiceName == "无" && audio.IsDefault)
            {
                // The silent entry never touches the player. It reports completion at once so
                // callers waiting on OnPlayCompleted still continue.
                OnPlayCompleted?.Invoke();
                return true;
            }

            //判断文件是否存在
            if (audio.IsDefault || CheckExist(audio.VoiceName))
            {
                // Built-ins play from their Url. Custom voices play from the cached file that
                // CheckExist just confirmed.
                string path = audio.IsDefault ? audio.Url : GetVoiceLocalStore(audio.VoiceName);
                return PlayLocalAudio(path);
            }
            //是否需要获取url
            if ("null" == audio.Url || audio.Url.Length == 0)
            {
                // The listener removes itself on the first reply, so it handles one response. A
                // successful reply starts a download, but nothing plays in this call; a later call
                // finds the file through CheckExist.
                EventMgr.AddListener(S_GetCusVoiceUrl._ID, pArg =>
                {
                    var Response = pArg as S_GetCusVoiceUrl;
                    EventMgr.ClearListener(S_GetCusVoiceUrl._ID);
                    if (Response.code != 0)
                    {
                        LogHelper.WriteLog("获取声音url失败!");
                        return;
                    }

                    // An empty URL means the recording is not ready yet, so nothing is downloaded.
                    if (Response.data.Length == 0)
                    {
                        LogHelper.WriteLog("录音尚未生成!", LogType.Warn);
                        return;
                    }
                    // Storing the URL on the entry lets later calls skip this request and download
                    // directly.
                    audio.Url = Response.data;
                    DownloadAudio(audio);
                });
                var dictionary = new Dictionary<string, string>();
                dictionary.Add("voiceName", audio.VoiceName);
                HttpMgr.SendPost(S_GetCusVoiceUrl._ID, S_GetCusVoiceUrl._URL, dictionary);
            }
            else
            {
                DownloadAudio(audio);
            }

            // Both download branches report false, because no sound has started.
            return false;
        }

        /// <summary>
        /// 下载完成回调
        /// </summary>
        /// <param name="pEvent"></param>
        private void CallBackDownLoadCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs pEvent)
        {
            // Marshalled to the UI thread, where DownloadAudio sets the Downloading flag.
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    CallBackDownLoadCompleted(sender, pEvent);
                });
                return;
            }
            ((AudioInfo) sender).Downloading = false;
            // Downloading has already been reset at this point, so a later play attempt can retry
            // after a failure.
            if (pEvent.Cancelled || pEvent.Error != null)
            {
                LogHelper.WriteLog("下载失败，网络错误" + pEvent.Error?.Message);
                return;
            }
            ((AudioInfo) sender).Downloading = false;
        }

        /// <summary>
        /// 下载铃声
        /// </summary>
        /// <param name="info"></param>
        private void DownloadAudio(AudioInfo info)
        {
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    DownloadAudio(info);
                });
                return;
            }
            // The flag is checked and set on the UI thread, so a second play request cannot start
            // a duplicate download of the same entry.
            if (info.Downloading)
            {
                return;
            }
            info.Downloading = true;
            if (!Directory.Exists(SaveData.SaveSettingData.DownLoadFilePath + "\\" + "Audio" + "\\"))
            {
                Directory.CreateDirectory(SaveData.SaveSettingData.DownLoadFilePath + "\\" + "Audio" + "\\");
            }
            // The target path comes from GetVoiceLocalStore, so CheckExist finds the file
            // afterwards. The completion callback treats its sender as the AudioInfo passed here.
            DownLoadMgr.StartDownLoad(DownLoadMgr.CreateDownLoad(info.Url,GetVoiceLocalStore(info.VoiceName), info , null, CallBackDownLoadCompleted));
        }

        /// <summary>
        /// 移除自定义音效
        /// </summary>
        private void RemoveDiyAudio()
        {
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    RemoveDiyAudio();
                });
                return;
            }

            //这里是从默认数量开始截取，因为默认的已经有了
            AudioListUI = new ObservableCollection<AudioInfo>(AudioListUI.Take(_defaultCount));
        }

        /// <summary>
        /// 添加自定义音效
        /// </summary>
        /// <param name="info"></param>
        private void AddDiyAudio(AudioInfo info)
        {
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    AddDiyAudio(info);
                });
                return;
            }

            // Positions continue after the built-ins, so the first custom entry gets Index 4.
            info.Index = AudioListUI.Count;
            AudioListUI.Add(info);
            // Assigning the property to itself raises PropertyChanged for AudioListUI.
            AudioListUI = AudioListUI;
        }


        private void GetCusVoiceAndCurVoiceCallback(object obj)
        {
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    GetCusVoiceAndCurVoiceCallback(obj);
                });
                return;
            }

            // A null response is ignored, and the list keeps its current contents.
            if (obj == null)
            {
                return;
            }
            var resp = obj as S_GetCusVoiceAndCurVoice;
            if (resp.code != 0)
            {
                LogHelper.WriteLog("自定义声音列表请求失败!");
                return;
            }

            _idCurrentVoice = resp.data.id;

            // Old custom entries are cleared first, so a repeated response does not duplicate
            // them.
            RemoveDiyAudio();

            foreach (var voice in resp.data.cusVoiceList)
            {
                AddDiyAudio(new AudioInfo
                {
                    IsDefault = false,
                    Id = voice.id,
                    Url = voice.contentUrl,
                    VoiceName = voice.voiceName
                });
            }

            //选中当前声音
            var target = AudioListUI.FirstOrDefault(x => x.Id == resp.data.id);
            if (target == null)
            {
                // If the server's current id is missing from the list, index 1 (the first audible
                // built-in) is chosen. OnAudioCheckedCMD then plays it and posts it back as the
                // current voice.
                Index = 1;
                OnAudioCheckedCMD(Index);
                return;
            }

            // This only moves the selection. Nothing is played or posted.
            Index = AudioListUI.IndexOf(target);
        }

        /// <summary>
        /// 高亮指定项
        /// </summary>
        private void HightLightIndex(string id)
        {
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    HightLightIndex(id);
                });
                return;
            }


            AudioListUI.FirstOrDefault(x => x.Id == id);
        }

        /// <summary>
        /// 获取声音的本地存储地址
        /// </summary>
        /// <param name="voicename"></param>
        /// <returns></returns>
        private string GetVoiceLocalStore(string voicename)
        {
            // For example, a DownLoadFilePath of D:\dl and a voice name abc give
            // D:\dl\Audio\abc.wav. The file name comes only from VoiceName.
            return SaveData.SaveSettingData.DownLoadFilePath + "\\" + "Audio" + "\\" + voicename + ".wav";
        }

        /// <summary>
        /// 检查声音是否已经下载，并不为空文件
        /// </summary>
        /// <param name="voicename"></param>
        /// <returns></returns>
        private bool CheckExist(string voicename)
        {
            // A zero-byte file counts as not downloaded, so PlayAudioById fetches it again. The
            // whole file is read just to check its length.
            return File.Exists(GetVoiceLocalStore(voicename)) &&
                   File.ReadAllBytes(GetVoiceLocalStore(voicename)).Length != 0;
        }

        /// <summary>
        /// 播放指定路径的声音
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private bool PlayLocalAudio(string path)
        {
            // An empty path returns false without touching the player.
            if (path.Length == 0)
            {
                return false;
            }

            try
            {
                // Closing first releases the previous media before the new one is opened.
                _player.Close();
                _player.Open(new Uri(path,UriKind.RelativeOrAbsolute));
                _player.Play();
                return true;
            }
            catch
            {
                return false;
            }
            
            
        }

        private void OnAudioCheckedCMD(object obj)
        {
            try
            {
                // The parameter is parsed through ToString, so either an int or a numeric string
                // works. A parse failure is caught below and logged.
                int index = int.Parse(obj.ToString());
                AudioInfo audio = AudioListUI.FirstOrDefault(x => x.Index == index);
                if (audio == null)
                {
                    return;
                }

                // The selection and the current id are updated before playback, so PlayAudio()
                // with no id plays this entry afterwards.
                Index = index;
                //播放声音
                string id =  _idCurrentVoice = audio.Id;
                // Prefers SubmitVoiceName and falls back to VoiceName when it is empty.
                string voiceName = audio.SubmitVoiceName.Length == 0 ? audio.VoiceName : audio.SubmitVoiceName;
                // Index 0 is the silent entry. It is not played, but the selection is still
                // posted.
                if (Index != 0)
                {
                    PlayAudio(audio.Id);
                }


                var dic = new Dictionary<string, string>();
                dic.Add("id", id);
                dic.Add("voiceName", voiceName);
                // The choice is posted even when playback did not start, for example while a
                // custom voice is still downloading.
                HttpMgr.SendPost(S_UpdateCurVoice._ID, S_UpdateCurVoice._URL, dic);
            }
            catch (Exception exception)
            {
                LogHelper.WriteLog("切换声音失败!" + exception.Message);
            }
        }

        /// <summary>
        /// Halts the shared player. A later PlayLocalAudio closes it and opens new media.
        /// </summary>
        public void StopPlay()
        {
            _player.Stop();
        }
    }
}
