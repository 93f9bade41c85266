using System;

namespace IModelDataHandle.Remote
{
    /// <summary>
    /// Commands the main client sends over IPC to the companion big-screen player, and the
    /// notices it gets back.
    /// </summary>
    public interface IClient
    {
        event Action OnActivateHandler;

        event Action OnExited;

        void SwitchSquaredMode(int squareCount);

        /// <summary>
        /// content is the player's user data as encrypted JSON.
        /// </summary>
        void Play(int blockId, string content);

        void Stop(int blockId);

        void SwitchBlock(int from, int to);
    }
}
