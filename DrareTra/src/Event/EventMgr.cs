/*
 * A static publish-subscribe registry that maps event ids to ListenerPanel objects. Int ids and
 * string ids live in separate dictionaries, so the int 1 and the string "1" are different events.
 * AddListener creates a panel the first time an id is seen, while remove, clear and trigger calls
 * on an unknown id return without effect. Triggering runs the panel's listeners in registration
 * order on the caller's thread, unless the async overloads move the whole dispatch onto a
 * thread-pool task.
 */
using System.Collections.Generic;

namespace DrareTra.Event
{
    public class EventMgr
    {
        private static Dictionary<int, ListenerPanel> m_IntKeyLisenerList = new Dictionary<int, ListenerPanel>();
        private static Dictionary<string, ListenerPanel> m_StrKeyLisenerList = new Dictionary<string, ListenerPanel>();

        /*
         *  添加监听事件
         */
        public static void AddListener(int pEventId, EventCallBack pCallBack)
        {
            ListenerPanel panel;
            // The panel is created on the first listener for an id and is never removed, even when
            // its list becomes empty.
            if (!m_IntKeyLisenerList.TryGetValue(pEventId, out panel) || panel == null)
            {
                panel = new ListenerPanel();
                m_IntKeyLisenerList.Add(pEventId, panel);
            }

            panel.AddListener(pCallBack);
        }
     
        public static void AddListener(string pEventId, EventCallBack pCallBack)
        {
            ListenerPanel panel;
            if (!m_StrKeyLisenerList.TryGetValue(pEventId, out panel) || panel == null)
            {
                panel = new ListenerPanel();
                m_StrKeyLisenerList.Add(pEventId, panel);
            }

            panel.AddListener(pCallBack);
        }

        /*
         *  移除监听
         */
        public static void RemoveListener(int pEventId, EventCallBack pCallBack)
        {
            ListenerPanel panel = null;
            if (!m_IntKeyLisenerList.TryGetValue(pEventId, out panel) || panel == null)
            {
                return;
            }

            // Removing a callback that was never added, or one under an unknown id, does nothing.
            panel.RemoveLIstener(pCallBack);
        }
       
        public static void RemoveListener(string pEventId, EventCallBack pCallBack)
        {
            ListenerPanel panel;
            if (!m_StrKeyLisenerList.TryGetValue(pEventId, out panel) || panel == null) return;

            panel.RemoveLIstener(pCallBack);
        }

        /*
         *  清除所有监听事件
         */
        public static void ClearListener(int pEventId)
        {
            ListenerPanel panel;
            if (!m_IntKeyLisenerList.TryGetValue(pEventId, out panel) || panel == null) return;

            // Clears the listeners but keeps the panel, so later AddListener calls for this id
            // reuse it.
            panel.ClearListener();
        }
      
        public static void ClearListener(string pEventId)
        {
            ListenerPanel panel;
            if (!m_StrKeyLisenerList.TryGetValue(pEventId, out panel) || panel == null) return;

            panel.ClearListener();
        }

        /*
         *  触发事件
         */
        public static void TriggerEvent(int pEventId, object pArg)
        {
            ListenerPanel panel;
            if (!m_IntKeyLisenerList.TryGetValue(pEventId, out panel) || panel == null) return;

            // Listener exceptions are caught inside the panel, so this call returns normally even
            // when a listener throws.
            panel.TriggerEvent(pArg);
        }

        /// <summary>
        /// Fires an id with no argument: listeners get null.
        /// </summary>
        public static void TriggerEvent(int pEventId)
        {
            TriggerEvent(pEventId, null);
        }

        /// <summary>
        /// With pAsync true the listeners run on a background task and this returns at once;
        /// with false it is the plain synchronous trigger.
        /// </summary>
        public static void TriggerEvent(int pEventId, object pArg, bool pAsync)
        {
            if (pAsync)
            {
                // The background task calls the synchronous overload, so listeners run on a
                // thread-pool thread and may still be running after this method returns.
                System.Threading.Tasks.Task.Factory.StartNew(() => TriggerEvent(pEventId, pArg));
                return;
            }
            TriggerEvent(pEventId, pArg);
        }
      
        public static void TriggerEvent(string pEventId, object pArg)
        {
            ListenerPanel panel;
            if (!m_StrKeyLisenerList.TryGetValue(pEventId, out panel) || panel == null) return;

            panel.TriggerEvent(pArg);
        }

        /// <summary>
        /// The string-keyed form of TriggerEvent(int, object, bool): with pAsync true the
        /// listeners run on a background task.
        /// </summary>
        public static void TriggerEvent(string pEventId, object pArg, bool pAsync)
        {
            if (pAsync)
            {
                // Same background dispatch as the int-keyed overload above.
                System.Threading.Tasks.Task.Factory.StartNew(() => TriggerEvent(pEventId, pArg));
                return;
            }
            TriggerEvent(pEventId, pArg);
        }
    }
}
