using System;

namespace IModelDataHandle.Remote
{
    /// <summary>
    /// The IPC singleton shared by the main client and the big-screen player. Commands called on
    /// it are passed on to whoever subscribed to the matching command event (the player process);
    /// the player reports back by calling Activate or Exit.
    /// </summary>
    public class RemoteObject : MarshalByRefObject, IClient
    {
        public event Action OnActivateHandler;
        public event Action OnExited;

        public event Action<int> SwitchSquaredModeRequested;
        public event Action<int, string> PlayRequested;
        public event Action<int> StopRequested;
        public event Action<int, int> SwitchBlockRequested;

        /// <summary>
        /// The singleton lives as long as the process, not a lease.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void SwitchSquaredMode(int squareCount)
        {
            SwitchSquaredModeRequested?.Invoke(squareCount);
        }

        public void Play(int blockId, string content)
        {
            PlayRequested?.Invoke(blockId, content);
        }

        public void Stop(int blockId)
        {
            StopRequested?.Invoke(blockId);
        }

        public void SwitchBlock(int from, int to)
        {
            SwitchBlockRequested?.Invoke(from, to);
        }

        public void Activate()
        {
            OnActivateHandler?.Invoke();
        }

        public void Exit()
        {
            OnExited?.Invoke();
        }
    }
}
