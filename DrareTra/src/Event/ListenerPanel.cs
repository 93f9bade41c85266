/*
 * Holds the ordered callbacks for one event id; EventMgr owns one panel per id and forwards add,
 * remove, clear and trigger calls to it.
 */
using System;
using System.Collections.Generic;

namespace DrareTra.Event
{
    class ListenerPanel
    {
        private List<EventCallBack> m_ListenerList = new List<EventCallBack>();

        public void AddListener(EventCallBack pCallBack)
        {
            if (pCallBack == null) return;
            // Duplicates are refused, so a delegate added twice is still called once per trigger.
            if (m_ListenerList.Contains(pCallBack))
            {
                return;
            }

            m_ListenerList.Add(pCallBack);
        }

        public void RemoveLIstener(EventCallBack pCallBack)
        {
            if (pCallBack == null) return;
            if (!m_ListenerList.Contains(pCallBack))
            {
                return;
            }

            m_ListenerList.Remove(pCallBack);
        }

        public void ClearListener()
        {
            if (m_ListenerList == null) return;

            m_ListenerList.Clear();
        }

        public void TriggerEvent(object pArg)
        {
            // Dispatch iterates a snapshot copy, so a listener that adds or removes listeners
            // during the call does not break the loop; changes apply from the next trigger.
            foreach (EventCallBack callBack in m_ListenerList.ToArray())
            {
                if (callBack == null) break;

                try
                {
                    callBack.Invoke(pArg);
                }
                catch (Exception e)
                {
                    // A throwing listener is logged to the console, and the loop continues with
                    // the next one.
                    Console.WriteLine("EventCallBack error:" + e.ToString());
                }
            }
        }
    }
}
