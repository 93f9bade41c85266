/*
 * Checks EventMgr's static listener registry: a callback added twice under one key fires once,
 * string and int keys stay apart, removing or clearing a key stops delivery, and one listener's
 * exception does not stop later listeners from running.
 */
using System.Collections.Generic;
using DrareTra.Event;
using Xunit;

namespace DrareTra.Tests
{
    public class EventMgrTests
    {
        [Fact]
        public void Listeners_AreAddedOnceTriggeredAndRemoved()
        {
            var _seen = new List<object>();
            EventCallBack _callBack = arg => _seen.Add(arg);
            EventMgr.AddListener("T_Event", _callBack);
            EventMgr.AddListener("T_Event", _callBack);
            EventMgr.AddListener(77, _callBack);

            EventMgr.TriggerEvent("T_Event", "a");
            // The string "77" must not reach the listener added under the int 77.
            EventMgr.TriggerEvent("77", "not the int key");
            EventMgr.TriggerEvent(77, "b");
            EventMgr.RemoveListener("T_Event", _callBack);
            EventMgr.TriggerEvent("T_Event", "c");
            EventMgr.ClearListener(77);
            EventMgr.TriggerEvent(77, "d");

            Assert.Equal(new object[] { "a", "b" }, _seen);
        }

        [Fact]
        public void ThrowingListener_DoesNotStopTheOthers()
        {
            bool _reached = false;
            EventMgr.AddListener("T_Throw", arg => throw new System.Exception("boom"));
            EventMgr.AddListener("T_Throw", arg => _reached = true);
            EventMgr.TriggerEvent("T_Throw", null);
            Assert.True(_reached);
        }
    }
}
