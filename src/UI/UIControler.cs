/*
 * The base of dialogs, popups and blockers: UIManager calls the internal Open and Close, which
 * pass through overridable steps to OnOpen and OnClose, while OnShow and OnHide are called
 * directly around visibility changes.
 */
using UnityEngine;

namespace UI
{
    public class UIControler : MonoBehaviour
    {
        public class UIParameter
        {
        }

        internal void Open(UIParameter orgParam)
        {
            _Open(orgParam);
        }

        internal void Close(UIParameter orgParam)
        {
            _Close(orgParam);
        }

        /// <summary>
        /// Subclasses can override this step to run work around OnOpen, while Open stays the single
        /// entry point.
        /// </summary>
        protected virtual void _Open(UIParameter orgParam)
        {
            OnOpen(orgParam);
        }

        protected virtual void _Close(UIParameter orgParam)
        {
            OnClose(orgParam);
        }

        public virtual void OnOpen(UIParameter orgParam = null)
        {
        }

        public virtual void OnShow(UIParameter orgParam = null)
        {
        }

        public virtual void OnHide(UIParameter orgParam = null)
        {
        }

        public virtual void OnClose(UIParameter orgParam = null)
        {
        }
    }
}
