/*
 * Maps an incoming method name to the handler that processes it.
 */
using System.Collections.Generic;
using CyveNo.Views;
namespace CyveNo
{
    /// <summary>
    /// 接收消息工厂
    /// </summary>
    public sealed class ReceiveHandlerFactory
    {
        /// <summary>
        /// Filled once in the static constructor with six handler instances; the ProjectorReady and
        /// MulticastInfo handlers are not in it.
        /// </summary>
        private static List<IReceiveHandler> _handlers;

        /// <summary>
        /// Single shared instance, so every TokenOutOfTime message reaches the same handler object
        /// and any state it keeps.
        /// </summary>
        private static IReceiveHandler _tokenOutOfTimeHandler;
        static ReceiveHandlerFactory()
        {
            _handlers = new List<IReceiveHandler>();
            _tokenOutOfTimeHandler = new TokenOutOfTimeHandler();
            _handlers.AddRange(
                new List<IReceiveHandler>
                {
                    new PlayCallBackHandler(), new RegisterOutputHandler(), new SnapshotResultHandler(),
                    new UploadLogResultHandler(),  new PluginChangedHandler(), new RecoveryWindowHandler()
                });
        }

        /// <summary>
        /// Matches the method string exactly and case-sensitively. Every name except TokenOutOfTime
        /// yields a new handler per call, and an unknown name returns null, which callers must
        /// check. For example, "Controller/PlayerControl/PlayerState" yields a fresh
        /// PlayCallBackHandler whose Method equals that same string.
        /// </summary>
        public static IReceiveHandler Create(string method)
        {
            if (method == "Controller/PlayerControl/PlayerState") return new PlayCallBackHandler();
            if (method == "Controller/ManageProjector/RegisterOutput") return new RegisterOutputHandler();
            if (method == "Controller/Background/SnapshotResult") return new SnapshotResultHandler();
            if (method == "Controller/ManageProjector/UploadLogResult") return new UploadLogResultHandler();
            if (method == "Controller/ManageProjector/PluginNotify") return new PluginChangedHandler();
            if (method == "Controller/PlayerControl/RecoveryWindow") return new RecoveryWindowHandler();
            if (method == "Controller/ManageProjector/ProjectorReady") return new ProjectorReadyHandler();
            if (method == "Controller/ManageProjector/TokenOutOfTime") return _tokenOutOfTimeHandler;
            if (method == "Controller/ManageProjector/MulticastInfo") return new MulticastInfoHandler();
            return null;
        }
    }
}
