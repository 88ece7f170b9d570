using System.Collections.Generic;

namespace UI
{
    /// <summary>
    /// Popups that wait their turn: one opens when no other popup is up, the highest priority first,
    /// and the next when all popups have closed.
    /// </summary>
    public class PriorityPopupQueue
    {
        private class Entry
        {
            public string name;
            public UIControler.UIParameter param;
            public int priority;
        }

        private List<Entry> _queue = new List<Entry>();

        public void OpenPopup(string popupName, UIControler.UIParameter param, int priority)
        {
            int index = _queue.FindIndex(e => e.priority < priority);
            _queue.Insert(index < 0 ? _queue.Count : index, new Entry { name = popupName, param = param, priority = priority });
            OpenNext();
        }

        public void OpenNext()
        {
            while (_queue.Count > 0 && UIManager.inst.popupStackCount == 0)
            {
                Entry next = _queue[0];
                _queue.RemoveAt(0);
                UIManager.inst.OpenPopup(next.name, next.param);
            }
        }
    }
}
