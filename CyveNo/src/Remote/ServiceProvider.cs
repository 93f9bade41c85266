/*
 * Gives the process a single IPC remoting endpoint and passes playback commands and events through
 * it. StartService builds the endpoint on a background task keyed by a process id, then keeps a
 * proxy to the hosted RemoteObject in _client. Every command method awaits that same task before
 * touching _client, while the event accessors block on it instead. StartService must therefore run
 * before any command, and all callers share the one Instance and its client.
 */
using IModelDataHandle.Remote;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Security.Principal;
using System.Threading.Tasks;
using DrareTra.Helpers;
using DrareTra.Net;
using DrareTra.UserInfors;

namespace CyveNo.Remote
{
    [Serializable]
    public class ServiceProvider : MarshalByRefObject
    {
        private ServiceProvider() { }
        public static ServiceProvider Instance { get; } = new ServiceProvider();


        Task _intiTask;
        IClient _client;

        public void StartService( int pid)
        {
            // The channel and object registration run off the calling thread. _intiTask is the
            // only signal that _client is ready, and a failure here comes back in whichever method
            // next awaits it.
            _intiTask = Task.Run(() =>
            {
                IDictionary channelProperties = new Hashtable();
                channelProperties["portName"] = string.Format("ServerChannel-{0}", pid);
                using (WindowsIdentity currentIdentity = WindowsIdentity.GetCurrent())
                {
                    // Only the identity running this process is allowed to connect.
                    channelProperties["authorizedGroup"] = currentIdentity.Name;
                }
                ChannelServices.RegisterChannel(new IpcServerChannel(channelProperties, null), false);
                RemotingConfiguration.RegisterWellKnownServiceType(
                    typeof(RemoteObject),
                    "RemoteObject",
                    WellKnownObjectMode.Singleton);

                RemoteObject clientClass =
                            (RemoteObject)Activator.GetObject(
                            typeof(RemoteObject),
                            String.Format("ipc://ServerChannel-{0}/RemoteObject", pid));
                _client = clientClass;
            });

        }
       /// <summary>
       /// 切换4/9/16 宏块
       /// </summary>
       /// <param name="squareCount"></param>
       /// <returns></returns>
        public async Task SwitchSquareMode(int squareCount)
        {

            // Unlike the other commands, this one writes start-up or remote failures to the
            // console and swallows them, so the returned task completes normally.
            try
            {
              await   _intiTask;
              _client.SwitchSquaredMode(squareCount);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);        
            }
            
        }
       
        public async Task Play(int blockId, UserInfor userInfor)
        {
            await _intiTask;
            // The user info travels as JSON encrypted by XXTeaHelper with NetConfig.appsecret, so
            // the receiving side must use the same key before parsing.
            string content = XXTeaHelper.Encrypt(JsonConvert.SerializeObject(userInfor), NetConfig.appsecret);
          _client.Play(blockId,content);
        }
        public async Task Stop(int blockId)
        {
            await _intiTask;
             _client.Stop(blockId);
        }
        /// <summary>
        /// Adding a handler waits for start-up to finish before attaching it to _client.
        /// </summary>
        public event Action  OnActivateHandler
        {
            add
            {
                // If StartService was never called the task is null and _client stays null, so the
                // handler is not attached.
                _intiTask?.Wait();
                if(_client!=null)
                _client.OnActivateHandler += value;
            }
            remove
            {
                // Removal does not wait for start-up, so removing a handler before _client is set
                // does nothing.
                if (_client != null)
                    _client.OnActivateHandler -= value;
            }
        }

        public event Action OnExited
        {
            add
            {
                _intiTask?.Wait();
                if (_client != null)
                    _client.OnExited += value;
            }
            remove
            {
                if (_client != null)
                    _client.OnExited -= value;
            }
        }
        public async Task SwitchBlock(int  from, int to)
        {
            await _intiTask;
            _client.SwitchBlock(from, to);
        }
    }
}
