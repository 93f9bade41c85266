/*
 * Manages a pool of System.AddIn host processes that run the video player add-in for the
 * split-screen panels, and records which process serves each panel id. GetInstance creates a
 * single shared handler, and its constructor looks up the add-in token once. initAddInProcess
 * starts a worker that starts the initial processes, waits for loading to finish, connects panels
 * to them in groups, and after 30 seconds starts a loop that every second restarts the host for
 * any mapped panel whose process has died. RunAddInProcess picks a process with spare capacity
 * through CheckBlockItemInAddProcess or starts a new one up to the maximum.
 * ConnectAddinProcessToBlock activates the add-in inside that process and records the mapping. The
 * process list and the panel-to-process dictionary are shared by all of these methods and by the
 * background threads.
 */
using System;
using System.AddIn.Hosting;
using System.Collections.Generic;
using System.Configuration;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using AddinViews;
using DrareTra.Enums;
using DrareTra.Helpers;



namespace CyveNo.Views.MultiLivePlay
{
    /// <summary>
    /// 类功能描述：分屏视频附加进程句柄类
    /// </summary> 
    public class AddinControlsHandle
    {
        /// <summary>
        /// 附加插件视频播放控制令牌
        /// </summary>
        AddInToken _customPlayerAddInToken = null;

        /// <summary>
        /// These three counts default to 4 and can be changed by the setters; the init worker reads
        /// them when it runs, so set them before calling initAddInProcess.
        /// </summary>
        private int m_InitAddInProcessNumber = 4; // 默认初始附加进程数
        private int m_MaxAddInProcessNumber = 4; // 附加进程数
        private int m_ProcessInBlockNum = 4; // 单附加进程最大分屏分屏个数
        /// <summary>
        /// Key is the panel Id and value is the process its add-in was activated in;
        /// DisposeAddInProcess keeps the key but sets the value to null.
        /// </summary>
        private Dictionary<int, AddInProcess> m_AddInProcessDic = new Dictionary<int, AddInProcess>();// 内存附加进程缓存
        /// <summary>
        /// Host processes in creation order; CheckBlockItemInAddProcess walks it by index, and its
        /// Count is compared with m_MaxAddInProcessNumber to decide whether a new process may be
        /// started.
        /// </summary>
        private List<AddInProcess> m_AddInProcessList = new List<AddInProcess>(); // 子附加进程集合
        /// <summary>
        /// Convert.ToBoolean on a missing setting (null) returns false, so an absent key means
        /// false.
        /// </summary>
        private bool m_IsSupport36Blocks = false;// 是否支持36分屏
        BackgroundWorker initBackgroundWorker = new BackgroundWorker();
        BackgroundWorker backgroundWorker = new BackgroundWorker();
        BackgroundWorker bgCheckPlayerState = new BackgroundWorker();
        /// <summary>
        /// While true, the monitoring loop skips its pass; it is reset at the end of each pass and
        /// in the catch block.
        /// </summary>
        private bool m_IsBeginCheckAddInProcess = false; // 是否开始检查子附加进程
        private AddinControlsHandle()
        {
            // The field starts as null and only initPlayerAddInToken assigns it, so the lookup
            // runs once for the single instance.
            if (_customPlayerAddInToken == null)
            {
                initPlayerAddInToken();
            }
            m_IsSupport36Blocks = Convert.ToBoolean(ConfigurationManager.AppSettings["IsSupport36Blocks"]);
            backgroundWorker.DoWork += BackgroundWorker_DoWork;
            bgCheckPlayerState.DoWork += BgCheckPlayerState;
            initBackgroundWorker.DoWork += InitBackgroundWorker_DoWork;
        }
        /// <summary>
        /// 初始化码流附加进程
        /// </summary>
        public void initAddInProcess()
        {
            // RunWorkerAsync throws if the worker is already running, so repeat calls while
            // initialization is in progress do nothing.
            if (!initBackgroundWorker.IsBusy)
                initBackgroundWorker.RunWorkerAsync();
        }
        /// <summary>
        /// 默认启动子进程
        /// </summary>
        private void InitBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                LogHelper.WriteLog(string.Format("默认启动AddInProcess子进程"), LogType.Infomation);
                var vlcPlayerPanelItems = MultiLivePlayersCtr.Current.GetVlcPlayerPanelItems();
                List<List<VlcPlayerPanelItem>> panelGroups = new List<List<VlcPlayerPanelItem>>();
                // Splits the panels into chunks of m_ProcessInBlockNum; for example 10 panels with
                // 4 per process give groups of 4, 4 and 2.
                for (int i = 0; i < vlcPlayerPanelItems.Count; i += m_ProcessInBlockNum)
                {
                    panelGroups.Add(new List<VlcPlayerPanelItem>(vlcPlayerPanelItems.Skip(i).Take(m_ProcessInBlockNum).ToList()));
                }
                m_AddInProcessList.Clear();
                // KeepAlive keeps each host process running even when it holds no loaded add-in,
                // so later panels can be activated in it.
                for (int i = 0; i < m_InitAddInProcessNumber; i++)
                {
                    Thread.Sleep(5);
                    System.AddIn.Hosting.AddInProcess addInProcess = new AddInProcess { KeepAlive = true };
                    addInProcess.Start();
                    m_AddInProcessList.Add(addInProcess);
                    LogHelper.WriteLog(string.Format("InitAddInProcess：{0}", addInProcess.ProcessId), LogType.Infomation);
                }
                Thread.Sleep(50);
                var sumTime = 1;
                // Polls every 5 ms until the loading handler reports completion; there is no
                // timeout, so this waits for as long as the flag stays false.
                while (!LoadingHandleAtNewThread.isComplete)
                {
                    Thread.Sleep(5);
                    sumTime++;
                }
                if (m_AddInProcessList != null && m_AddInProcessList.Count > 0)
                {
                    // Pairs the process at position j with group j: the inner while runs at most
                    // once because of the break. With 4 processes and 3 groups, the fourth process
                    // gets no panels. With 5 groups, the fifth group is not connected by this
                    // loop.
                    var j = 0;
                    foreach (var item in m_AddInProcessList)
                    {
                        while (j < panelGroups.Count)
                        {
                            foreach (var vlcPlayerItem in panelGroups[j])
                            {
                                ConnectAddinProcessToBlock(item, vlcPlayerItem);
                                Thread.Sleep(50);
                            }
                            break;
                        }
                        j++;
                    }
                }
                // The monitoring loop starts only 30 seconds after the initial connections are
                // made.
                Thread.Sleep(30000);
                if (!backgroundWorker.IsBusy)
                    backgroundWorker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("StartAddInProcess初始化启动一个子进程发生异常：" + ex.ToString(), LogType.Error);
                // The monitoring loop is started even when initialization fails part way, so dead
                // processes can still be replaced later.
                if (!backgroundWorker.IsBusy)
                    backgroundWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// 设置子进程最大分屏数(默认4分屏)
        /// </summary>
        /// <param name="blockCount">子进程最大分屏数</param>
        public void setMaxBlockCount(int blockCount)
        {
            m_ProcessInBlockNum = blockCount;
        }
        /// <summary>
        /// 设置初始附加进程数和最大附加进程数
        /// </summary>
        /// <param name="childCount">初始附加进程数</param>
        /// <param name="maxCount">最大附加进程数</param>
        public void setInitAddInCount(int childCount, int maxCount)
        {
            m_InitAddInProcessNumber = childCount;
            m_MaxAddInProcessNumber = maxCount;
        }
        /// <summary>
        /// 检测播放状太，如果异常尝试重连
        /// </summary>
        private void BgCheckPlayerState(object sender, DoWorkEventArgs e)
        {
            // Runs without end. Every 10 seconds it asks each block that has a play uid and whose
            // player is neither Stoped nor None to check whether it needs to reconnect. Exceptions
            // are logged and the loop continues.
            while (true)
            {
                System.Threading.Thread.Sleep(10000); //  10秒检测一次
                try
                {
                    // Holds the lock on the shared block collection for the whole scan, so the
                    // scan does not interleave with other code that locks the same collection.
                    lock (MultiLivePlayersCtr.VlcPlayerBlockItems)
                    {
                        foreach (VlcPlayerBlockItemVM block in MultiLivePlayersCtr.VlcPlayerBlockItems)
                        {
                            if (block.PlayInfo != null && !string.IsNullOrWhiteSpace(block.PlayInfo.uid) && block.VlcPlayerCtl.PlayerStateType != PlayerStateTypeEnum.Stoped && block.VlcPlayerCtl.PlayerStateType != PlayerStateTypeEnum.None)
                            {
                                block.IsNeedReconnect();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("BgCheckPlayerState Excetion：" + ex.ToString(), LogType.Warn);
                }
            }
        }
        /// <summary>
        /// 检测分屏项是否为空，为空则进行创建附加进程句柄
        /// </summary>
        private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs without end, checking once a second for mapped panels whose host process is
            // missing and giving them a new process and a reconnect.
            while (true)
            {
                try
                {
                    System.Threading.Thread.Sleep(1000);  // 1秒检测一次
                    if (m_IsBeginCheckAddInProcess)
                    {
                        continue;
                    }
                    m_IsBeginCheckAddInProcess = true;
                    lock (m_AddInProcessDic)
                    {
                        // The first query finds null entries or a ProcessId of -1; the second is
                        // evaluated only when the first finds none and checks whether each process
                        // id is still running.
                        if (m_AddInProcessDic.Where(p => p.Value == null || p.Value.ProcessId == -1).Count() > 0 ||
                            m_AddInProcessDic.Where(p => (p.Value == null || GetProcByID(p.Value.ProcessId) == null)).Count() > 0)
                        {
                            // Visits only keys 0 to Count-1 and uses the key as an index into the
                            // panel list. For example, with entries for ids 0, 1 and 5, Count is
                            // 3, so ids 0 and 1 are checked and id 5 is not.
                            for (int i = 0; i < m_AddInProcessDic.Count; i++)
                            {
                                if (m_AddInProcessDic.ContainsKey(i))
                                {
                                    if (m_AddInProcessDic[i] == null || m_AddInProcessDic[i].ProcessId == -1 ||
                                        GetProcByID(m_AddInProcessDic[i].ProcessId) == null)
                                    {
                                        // If i is past the end of the panel list, the indexer
                                        // throws; the catch block logs it and resets the flag.
                                        var item = MultiLivePlayersCtr.Current.GetVlcPlayerPanelItems()[i];
                                        if (item != null)
                                        {
                                            // RunAddInProcess binds the panel to a live process
                                            // first, so ReConnectURL restarts the stream on that
                                            // new add-in.
                                            RunAddInProcess(item); // 启动一个新附加进程
                                            item.ReConnectURL();
                                        }
                                    }
                                }
                            }
                        }
                    }
                    System.Threading.Thread.Sleep(1000);
                    m_IsBeginCheckAddInProcess = false;
                }
                catch (Exception ex)
                {
                    m_IsBeginCheckAddInProcess = false;
                    LogHelper.WriteLog("StartNewAddInProcess再次启动一个子进程发生异常：" + ex.ToString(), LogType.Warn);
                }
            }
        }
        /// <summary>
        /// 循环子进程分屏数,是否超出，如果没有分屏项，缓存分屏项进程句柄，避免创建新的进程
        /// </summary>
        /// <param name="AddProcessIndex"></param>
        private AddInProcess CheckBlockItemInAddProcess(int AddProcessIndex)
        {
            // Returns the first process, from AddProcessIndex onward, that serves fewer than
            // m_ProcessInBlockNum dictionary entries, moving one index further per recursive call.
            // It returns null once the index reaches the list count. Example: list [A, B] with 4
            // per process, A mapped to 4 panels and B to 2, returns B; if both have 4, it returns
            // null. Null values in the dictionary never match a process.
            AddInProcess process = null;
            try
            {
                if (m_AddInProcessList.Count > AddProcessIndex)
                {
                    process = m_AddInProcessList[AddProcessIndex];
                    if (m_AddInProcessDic.Values.Where(p => (p?.ProcessId == process.ProcessId)).Count() >= m_ProcessInBlockNum)
                    {
                        AddProcessIndex++;
                        process = CheckBlockItemInAddProcess(AddProcessIndex);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("CheckBlockItemInAddProcess发生异常：" + ex.ToString(), LogType.Warn);
            }
            return process;
        }
        /// <summary>
        /// 运行一个子附加进程
        /// </summary>
        /// <param name="vlcPlayerPanelItem">分屏</param>
        /// <returns></returns>
        public AddInProcess RunAddInProcess(VlcPlayerPanelItem vlcPlayerPanelItem)
        {
            AddInProcess addInProcess = null;
            try
            {
                // Below the process limit, this branch either reuses a process with capacity or
                // starts a new one, then connects the panel. At the limit, it only tries to free
                // or reuse a process.
                if (m_MaxAddInProcessNumber > m_AddInProcessList.Count)
                {
                    addInProcess = CheckBlockItemInAddProcess(0);
                    if (addInProcess == null)
                    {
                        addInProcess = new AddInProcess { KeepAlive = true };
                        addInProcess.Start();
                        m_AddInProcessList.Add(addInProcess);
                        LogHelper.WriteLog(string.Format("RunAddInProcess：{0}", addInProcess.ProcessId), LogType.Infomation);
                        // If the new process is not yet in the system process list, it waits 200
                        // ms once and then goes on.
                        if (GetProcByID(addInProcess.ProcessId) == null)
                        {
                            Thread.Sleep(200);
                        }
                    }
                    else if (GetProcByID(addInProcess.ProcessId) == null)
                    {
                        m_AddInProcessList.Remove(addInProcess);
                        addInProcess = new AddInProcess { KeepAlive = true };
                        addInProcess.Start();
                        m_AddInProcessList.Add(addInProcess);
                        LogHelper.WriteLog(string.Format("RunAddInProcess No Start：{0}", addInProcess.ProcessId), LogType.Infomation);
                    }
                    Thread.Sleep(50);
                    // The lock on the panel item keeps other code that locks the same item out
                    // while its add-in and mapping are replaced.
                    lock (vlcPlayerPanelItem)
                    {
                        ConnectAddinProcessToBlock(addInProcess, vlcPlayerPanelItem);
                    }
                }
                else
                {
                    // The panel has no mapping yet, so dead processes are cleared and the panel is
                    // placed in any process that still has room. If neither works, null is
                    // returned.
                    if (!m_AddInProcessDic.ContainsKey(vlcPlayerPanelItem.Id))
                    {
                        ClearAddinProcessCache(); // 如果达到附加最大进程数 则清除Dic里无效的进程
                        addInProcess = CheckBlockItemInAddProcess(0); // 循环子进程分屏数是否够用,是否超出，如果没有分屏项，则用同个进程，进行重新分屏
                        if (addInProcess == null && m_MaxAddInProcessNumber > m_AddInProcessList.Count)
                        {
                            // The recursive call is made only when ClearAddinProcessCache shrank
                            // the list, so it takes the below-limit branch.
                            addInProcess = RunAddInProcess(vlcPlayerPanelItem);
                        }
                    }
                    else if (m_AddInProcessDic[vlcPlayerPanelItem.Id] == null || GetProcByID(m_AddInProcessDic[vlcPlayerPanelItem.Id].ProcessId) == null)
                    {
                        ClearAddinProcessCache(); // 清除无效的进程后重新启动并连接
                        if (m_MaxAddInProcessNumber > m_AddInProcessList.Count)
                        {
                            addInProcess = RunAddInProcess(vlcPlayerPanelItem);
                        }
                    }
                    else
                    {
                        // The mapped process is still running, so it is returned without
                        // reconnecting the panel.
                        addInProcess = m_AddInProcessDic[vlcPlayerPanelItem.Id];
                    }

                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("RunAddInProcess Exception：" + ex.ToString(), LogType.Warn);
            }
            return addInProcess;
        }

        /// <summary>
        /// 根据id值获取进程Process
        /// </summary>
        /// <param name="id">进程id</param>  
        /// <returns>Process对象</returns>  
        public Process GetProcByID(int id)
        {
            // Scans every running process on each call and returns null when none has this id.
            return Process.GetProcesses().FirstOrDefault(pr => pr.Id == id);
        }

        /// <summary>
        /// 释放子进程
        /// </summary>
        /// <param name="blockId"></param>
        public void DisposeAddInProcess(int blockId)
        {
            // Shutdown ends the whole host process, which can also be serving other panels. The
            // key is kept with a null value so that RunAddInProcess treats the panel as needing a
            // new process. An unknown blockId does nothing.
            AddInProcess addInProcess = null;
            m_AddInProcessDic.TryGetValue(blockId, out addInProcess);
            if (addInProcess != null)
            {
                addInProcess?.Shutdown();
                m_AddInProcessDic[blockId] = null;
                LogHelper.WriteLog(string.Format("释放子进程，分屏ID为：{0}", blockId), LogType.Error);
            }
        }
        /// <summary>
        /// 附加令牌 链接到每个分屏
        /// </summary>
        /// <param name="addInProcess"></param>
        /// <param name="vlcPlayerPanelItem"></param>
        public void ConnectAddinProcessToBlock(AddInProcess addInProcess, VlcPlayerPanelItem vlcPlayerPanelItem)
        {
            // With no process given, RunAddInProcess chooses or starts one for this panel.
            if (addInProcess == null)
            {
                addInProcess = RunAddInProcess(vlcPlayerPanelItem); // 启动一个新附加进程
            }
            // Creates the add-in instance inside the given external process with full trust. This
            // needs the token found by initPlayerAddInToken; if no add-in was found, the token is
            // null and this call throws.
            vlcPlayerPanelItem.setVlcPlayerAddin(_customPlayerAddInToken.Activate<IVlcPlayerCtlAddin>(addInProcess, AddInSecurityLevel.FullTrust));
            // Adds the mapping or overwrites an existing one, so the dictionary always points at
            // the process activated last for this panel.
            if (!m_AddInProcessDic.ContainsKey(vlcPlayerPanelItem.Id))
            {
                m_AddInProcessDic.Add(vlcPlayerPanelItem.Id, addInProcess);
            }
            else
            {
                m_AddInProcessDic[vlcPlayerPanelItem.Id] = addInProcess;
            }
            // The player control is set up only when the panel has no process or no player yet.
            if (vlcPlayerPanelItem._addInProcess == null || vlcPlayerPanelItem.VlcPlayer == null)
            {
                vlcPlayerPanelItem.initPlayerCtl(addInProcess);
            }
        }
        /// <summary>
        /// 如果达到附加最大进程数 则清除Dic里无效的进程
        /// </summary>
        private void ClearAddinProcessCache()
        {
            // Removes null and -1 entries, and at most one dead process per call (the first whose
            // id is no longer running), from both the list and the dictionary. When no process is
            // dead, killProcessId stays 0 and only the null or -1 entries are removed. Panels
            // whose entries are removed lose their key, so the monitoring loop no longer checks
            // them.
            try
            {
                m_AddInProcessList.Where(p => p == null || p.ProcessId == -1).Count();
                var killProcessId = 0;
                foreach (var item in m_AddInProcessList)
                {
                    if (GetProcByID(item.ProcessId) == null)
                    {
                        killProcessId = item.ProcessId;
                        break;
                    }
                }
                m_AddInProcessList.RemoveAll(p => p == null || p.ProcessId == -1 || p.ProcessId == killProcessId);
                // ToList copies the matches first, because removing keys while enumerating the
                // dictionary itself would throw.
                var delKeyCache = m_AddInProcessDic.Where(p => p.Value == null || p.Value.ProcessId == -1 || p.Value.ProcessId == killProcessId).ToList();
                for (int i = delKeyCache.Count - 1; i >= 0; i--)
                {
                    m_AddInProcessDic.Remove(delKeyCache[i].Key);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("ClearAddinProcessCache Exception：" + ex.ToString(), LogType.Warn);
            }
        }
        /// <summary>
        /// 初始化附加视频播放插件令牌
        /// </summary>
        private void initPlayerAddInToken()
        {
            string path = System.Environment.CurrentDirectory;
            // BaseDirectory ends with a path separator, so one character is removed before it is
            // compared with the working directory. When the two differ, the executable's folder is
            // used, so the add-in pipeline is found next to the program.
            var currentPath = AppDomain.CurrentDomain.BaseDirectory.Substring(0, (AppDomain.CurrentDomain.BaseDirectory.Length - 1));

            if (path != currentPath)
            {
                LogHelper.WriteLog("初始化插件路径不一致：path=" + path + "，currentPath=" + currentPath);
                path = currentPath;
            }

            // Rebuild refreshes the pipeline and add-in caches under path before FindAddIns lists
            // the add-ins that implement IVlcPlayerCtlAddin. The first one is kept, or null if
            // none is found.
            AddInStore.Rebuild(path);
            IList<AddInToken> addInTokens = AddInStore.FindAddIns(typeof(AddinViews.IVlcPlayerCtlAddin), path);
            _customPlayerAddInToken = addInTokens.FirstOrDefault();
            LogHelper.WriteLog(string.Format("初始化插件令牌完成{0}", _customPlayerAddInToken));
        }

        private static AddinControlsHandle m_Instance;
        /// <summary>
        /// Creates the handler on the first call and returns the same instance afterwards.
        /// </summary>
        public static AddinControlsHandle GetInstance()
        {
            if (m_Instance == null)
            {
                m_Instance = new AddinControlsHandle();
            }
            return m_Instance;
        }
    }
}
