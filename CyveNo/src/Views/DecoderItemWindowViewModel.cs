/*
 * Backs a window where decoders are entered as rows of name, IP and index. The constructor seeds
 * rows from the given DecoderItem entries, or adds one blank row. ConfirmCMD runs input
 * validation, then a duplicate-IP check, then an HTTP sensitive-word check on all names. The reply
 * comes back through EventMgr to OnSensitiveWordCheck, which moves to the UI thread and clears
 * Requesting. It raises OnCompleted with the whole list only when the server answers code 0 and
 * data 1.
 */
using IModelDataHandle.NetData.AlroRen;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using CyveNo.ViewModels;
using DrareTra.Net;
using DrareTra.Event;
using HandyControl.Tools;

namespace CyveNo.Views
{
    public class NewDecoderItem : ViewModelBase
    {
        private string _Name = "";
        public string Name
        {
            get { return _Name; }
            set
            {
                _Name = value;
                OnPropertyChanged(() => Name);
            }
        }
     
        private string _IP = "";
        public string IP
        {
            get { return _IP; }
            set
            {
                _IP = value;
                OnPropertyChanged(() => IP);
            }
        }
        /// <summary>
        /// A 1-based row number, set from the list size when the row is created and quoted in the
        /// duplicate-IP message.
        /// </summary>
        private int _Index = 1;
        public int Index
        {
            get { return _Index; }
            set
            {
                _Index = value;
                OnPropertyChanged(() => Index);
            }
        }
    }
    public class DecoderItemWindowViewModel : ViewModelBase
    {
        private ObservableCollection<NewDecoderItem> _NewDecoderList = new ObservableCollection<NewDecoderItem>();
        public ObservableCollection<NewDecoderItem> NewDecoderList
        {
            get { return _NewDecoderList; }
            set { _NewDecoderList = value;OnPropertyChanged(() => NewDecoderList); }
        }

        private bool _Requesting;
        /// <summary>
        /// Set true when the sensitive-word request is sent and false when any reply arrives.
        /// </summary>
        public bool Requesting
        {
            get { return _Requesting; }
            set
            {
                _Requesting = value;
                OnPropertyChanged(() => Requesting);
            }
        }

        /// <summary>
        /// Each read of the property builds a new command. A list of 2 rows gets a third row with
        /// Index 3.
        /// </summary>
        public ICommand AddNewDecoderCMD => new CommandBase(obj =>
        {
            NewDecoderList.Add(new NewDecoderItem() { Index= NewDecoderList.Count() + 1 });
        });

        /// <summary>
        /// Each step shows its own message and stops the chain on failure, so the server is only
        /// asked once names and IPs pass the local checks.
        /// </summary>
        public ICommand ConfirmCMD => new CommandBase(obj =>
        {
            if (!CheckValid())
                return;

            if (!CheckDuplicate())
                return;


            SensitiveWordCheck();
        });


        /// <summary>
        /// Receives the live NewDecoderList itself, not a copy made here.
        /// </summary>
        public event Action<ObservableCollection<NewDecoderItem>> OnCompleted;

        public DecoderItemWindowViewModel(List<DecoderItem> defaultDecoders)
        {
            // With no defaults, the window starts with a single blank row, Index 1.
            if (defaultDecoders.Count == 0)
            {
                NewDecoderList.Add(new NewDecoderItem() { Index = NewDecoderList.Count() + 1 });
                return;
            }

            foreach (var item in defaultDecoders)
            {

                // An unnamed entry gets a generated name written back into the caller's
                // DecoderItem. For example, if it is the third entry, the list already holds 2
                // rows, so "3" is appended.
                item.DecoderName = string.IsNullOrEmpty(item.DecoderName) ? "新解码器" + (NewDecoderList.Count() + 1) : item.DecoderName;

                NewDecoderList.Add(new NewDecoderItem { IP = item.IP, Name = item.DecoderName, Index = NewDecoderList.Count() + 1});
            }
        }

        /// <summary>
        /// 检查输入是否合法
        /// </summary>
        private bool CheckValid()
        {
            foreach (var item in NewDecoderList)
            {
                // Only a name exactly equal to "" is rejected; whitespace-only names pass. The IP
                // check is delegated to RegularJudgment.IsIp. The first bad row ends the check.
                if ("" == item.Name || !RegularJudgment.IsIp(item.IP))
                {
                    MessageBox_Ext.Show("存在非法输入(输入为空或者IP格式非法)");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 检查新加的解码器IP是否重复
        /// </summary>
        private bool CheckDuplicate()
        {
            foreach (var item in NewDecoderList)
            {
                // Counts the rows sharing this row's IP, the row itself included. If rows 1 and 3
                // share an IP, row 1 is reached first, so the message reports decoder 1.
                if (1 != NewDecoderList.Count((obj) => item.IP == obj.IP))
                {
                    MessageBox_Ext.Show(string.Format("添加解码器失败,解码器{0}存在相同的解码器!", item.Index));
                    return false;
                }
            }
            return true;
        }

        void SensitiveWordCheck()
        {
            string words = "";
            foreach (var decoder in NewDecoderList)
            {
                // Every name gets a trailing comma, so rows "A" and "B" send "A,B,".
                words += decoder.Name + ",";
            }

            Requesting = true;
            // The listener is registered before the post, so the reply event has a handler when it
            // arrives.
            EventMgr.AddListener(S_SensitiveWordCheck._ID, OnSensitiveWordCheck);
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("word", words);
            HttpMgr.SendPost(S_SensitiveWordCheck._ID,
                S_SensitiveWordCheck._URL,
                dic
            );
        }

        void OnSensitiveWordCheck(object pArg)
        {
            // Removed first, so each request is handled by one reply.
            EventMgr.RemoveListener(S_SensitiveWordCheck._ID, OnSensitiveWordCheck);

            // A reply raised off the UI thread is re-queued on the application dispatcher at
            // Background priority and handled again there.
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("敏感词校验菊花", () =>
                {
                    OnSensitiveWordCheck(pArg);
                }, DispatcherPriority.Background);
                return;
            }

            // Cleared before the reply is inspected, so Requesting drops even when the reply is
            // empty or rejected.
            Requesting = false;

            if (pArg == null || string.IsNullOrWhiteSpace(pArg.ToString()))
                return;


            S_SensitiveWordCheck s_RemoveMsg = pArg as S_SensitiveWordCheck;
            // Replies that are not S_SensitiveWordCheck, or that carry a code other than 0, end
            // here with no message.
            if (s_RemoveMsg is S_SensitiveWordCheck && s_RemoveMsg.code == 0)
            {
                if (s_RemoveMsg.data != 1)
                {
                    MessageBox_Ext.Show("解码器名称存在敏感词，请重新输入");
                    return;
                }

                // Completion is queued at Background priority, not raised inline.
                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("解码器铭感词校验通过", () =>
                {
                    OnCompleted?.Invoke(NewDecoderList);
                }, DispatcherPriority.Background);
            }
        }
    }
}
