/*
 * Every screen comes from Spawn, which loads a prefab by name and requires the wanted controller
 * component on it. Dialogs sit in a list used as a stack, and the public HUD is hidden while any
 * dialog is open; popups sit in their own list with rising IDs; blockers live on the overlay
 * camera in a dictionary. Opening runs Open then OnShow, and closing runs OnHide, then Close, then
 * destroy. Closing the last popup or blocker raises an event, and the last popup's event also
 * opens the next queued priority popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// Opens screens by prefab name: dialogs on a stack (the one beneath is hidden and shown again on
    /// back), popups above them, and system blockers kept by name and reused.
    /// </summary>
    public class UIManager : MonoBehaviour
    {
        private const string DEFAULT_BLOCKER = "FullScreenWait";

        /// <summary>
        /// Set in Awake, so other code can use it only after this component has woken; a second
        /// instance would replace it.
        /// </summary>
        public static UIManager inst;

        public UIRoot uiRoot;
        public Camera ui2DCamera;
        public Camera ui2DOverlayCamera;
        public SplashScreen splashScreen;
        public OverlayToast toast;
        public ToastManager toastManager;
        public CityCamera cityCamera;
        public TileCamera tileCamera;
        public CloudCover Cloud;
        public PublicHUD publicHUD { get; private set; }
        public PriorityPopupQueue priorityPopupQueue = new PriorityPopupQueue();
        public bool AutoOpen;

        public event Action<bool> onPublicHudStateChange;
        public event Action<bool> onAllPopupClosed;
        public event Action<bool> onAllSystemBlockerClosed;
        public event Action OnWindowClear;

        private List<Dialog> _dialogStack = new List<Dialog>();
        private List<Popup> _popupStack = new List<Popup>();
        private Dictionary<string, SystemBlocker> _blockers = new Dictionary<string, SystemBlocker>();
        /// <summary>
        /// Counts up, so the first popup gets ID 1, the next 2, and so on.
        /// </summary>
        private int _popupSeed;

        public int dialogStackCount
        {
            get { return _dialogStack.Count; }
        }

        public int popupStackCount
        {
            get { return _popupStack.Count; }
        }

        /// <summary>
        /// True while any kept blocker object is active; destroyed blockers fail the null check and
        /// are skipped.
        /// </summary>
        public bool HasSystemBlocker
        {
            get
            {
                foreach (SystemBlocker blocker in _blockers.Values)
                {
                    if (blocker != null && blocker.gameObject.activeSelf)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        void Awake()
        {
            inst = this;
            // Each time the popup stack becomes empty, the next queued priority popup is opened.
            onAllPopupClosed += closed => priorityPopupQueue.OpenNext();
        }

        /// <summary>
        /// The HUD is made once, under the 2D camera; the callback gets it when it is there.
        /// </summary>
        public void InitPublicHud(Action<PublicHUD> callback)
        {
            if (publicHUD != null)
            {
                callback(publicHUD);
                return;
            }
            // The load happens only when the HUD does not exist yet; on a failed load the callback
            // is not called at all.
            AssetManager.Instance.LoadAsync("PublicHUD", (UnityEngine.Object prefab, bool ret) =>
            {
                if (ret)
                {
                    publicHUD = NGUITools.AddChild(ui2DCamera.gameObject, prefab as GameObject).GetComponent<PublicHUD>();
                    callback(publicHUD);
                }
            });
        }

        public void OpenCityTouchCircle(Transform target)
        {
            CityTouchCircle.Instance.Open(target);
        }

        public void CloseCityTouchCircle()
        {
            if (CityTouchCircle.IsAvailable)
            {
                CityTouchCircle.Instance.Close();
            }
        }

        public void OpenKingdomArmyCircle(long marchId, UIControler.UIParameter param)
        {
        }

        /// <summary>
        /// Opening the first dialog hides the HUD; otherwise the previous top dialog gets OnHide
        /// and is deactivated, unless hidePreDlg is false.
        /// </summary>
        public void OpenDlg(string dlgType, UIControler.UIParameter param = null, bool hidePreDlg = true, bool playSound = true, bool playAnimation = true)
        {
            // If the prefab or its Dialog component is missing, nothing changes and no dialog is
            // opened.
            Dialog dlg = Spawn<Dialog>(dlgType, ui2DCamera.transform);
            if (dlg == null)
            {
                return;
            }
            if (_dialogStack.Count == 0)
            {
                PublicHudStateChange(false);
            }
            else if (hidePreDlg)
            {
                Dialog pre = _dialogStack[_dialogStack.Count - 1];
                pre.OnHide(null);
                pre.gameObject.SetActive(false);
            }
            // The type is stored before the push, so GetDlg and IsDlgExist can find this dialog by
            // the name it was opened with.
            dlg.dialogType = dlgType;
            _dialogStack.Add(dlg);
            OperationTrace.TraceOpenPage(dlg.name, AutoOpen, null);
            dlg.Open(param);
            dlg.OnShow(param);
        }

        /// <summary>
        /// Closes only the top dialog; the one beneath is reactivated and shown with showParam, or,
        /// when none is left, the HUD comes back. With an empty stack it does nothing.
        /// </summary>
        public void BackToPreDlg(UIControler.UIParameter closeParam = null, UIControler.UIParameter showParam = null)
        {
            if (_dialogStack.Count == 0)
            {
                return;
            }
            CloseTopDlg(closeParam);
            if (_dialogStack.Count > 0)
            {
                Dialog pre = _dialogStack[_dialogStack.Count - 1];
                pre.gameObject.SetActive(true);
                pre.OnShow(showParam);
            }
            else
            {
                PublicHudStateChange(true);
            }
        }

        /// <summary>
        /// Closes every dialog from the top down, then shows the HUD and raises OnWindowClear; with
        /// no dialogs open, nothing is raised.
        /// </summary>
        public void CloseDlg(UIControler.UIParameter param = null)
        {
            if (_dialogStack.Count == 0)
            {
                return;
            }
            while (_dialogStack.Count > 0)
            {
                CloseTopDlg(param);
            }
            PublicHudStateChange(true);
            if (OnWindowClear != null)
            {
                OnWindowClear();
            }
        }

        public bool IsDlgExist(string dlgType)
        {
            return GetDlg<Dialog>(dlgType) != null;
        }

        /// <summary>
        /// Searches from the bottom of the stack, so the oldest dialog of that type is returned;
        /// the result is null when no type matches or the dialog is not a T.
        /// </summary>
        public T GetDlg<T>(string dlgType) where T : Dialog
        {
            foreach (Dialog dlg in _dialogStack)
            {
                if (dlg.dialogType == dlgType)
                {
                    return dlg as T;
                }
            }
            return null;
        }

        public Popup OpenPopup(string popupType, UIControler.UIParameter param = null)
        {
            Popup popup = Spawn<Popup>(popupType, ui2DCamera.transform);
            if (popup == null)
            {
                return null;
            }
            popup.popupType = popupType;
            // IDs come from the seed and not from the stack position, so a popup keeps its ID
            // while others above or below it close.
            popup.ID = ++_popupSeed;
            _popupStack.Add(popup);
            OperationTrace.TraceOpenPage(popup.name, AutoOpen, null);
            popup.Open(param);
            popup.OnShow(param);
            return popup;
        }

        /// <summary>
        /// Finds the popup by ID anywhere in the stack, not only at the top; an unknown ID does
        /// nothing. When the last popup goes, onAllPopupClosed fires, which through Awake opens the
        /// next priority popup.
        /// </summary>
        public void ClosePopup(int id, UIControler.UIParameter param = null)
        {
            Popup popup = _popupStack.Find(p => p.ID == id);
            if (popup == null)
            {
                return;
            }
            _popupStack.Remove(popup);
            OperationTrace.TraceClosePage(popup.name, AutoOpen);
            popup.OnHide(param);
            popup.Close(param);
            Destroy(popup.gameObject);
            if (_popupStack.Count == 0 && onAllPopupClosed != null)
            {
                onAllPopupClosed(true);
            }
        }

        public void CloseTopPopup(UIControler.UIParameter param = null)
        {
            if (_popupStack.Count > 0)
            {
                ClosePopup(_popupStack[_popupStack.Count - 1].ID, param);
            }
        }

        /// <summary>
        /// Works from the top down; onAllPopupClosed fires from within the close that empties the
        /// stack.
        /// </summary>
        public void CloseAllPopup()
        {
            while (_popupStack.Count > 0)
            {
                CloseTopPopup();
            }
        }

        /// <summary>
        /// Matches on Type, which by default is the prefab name given to OpenPopup.
        /// </summary>
        public bool IsPopupExist(string popupType)
        {
            return _popupStack.Exists(p => p.Type == popupType);
        }

        /// <summary>
        /// A blocker is made once and kept; showing it again while shown shows the new parameter, and
        /// one hide hides it however often it was shown.
        /// </summary>
        public void ShowSystemBlocker(string blockerName = DEFAULT_BLOCKER, UIControler.UIParameter param = null)
        {
            SystemBlocker blocker;
            // A missing entry, or one whose object was destroyed, leads to a new spawn on the
            // overlay camera; only a new blocker gets Open, while every call gets OnShow.
            if (!_blockers.TryGetValue(blockerName, out blocker) || blocker == null)
            {
                blocker = Spawn<SystemBlocker>(blockerName, ui2DOverlayCamera.transform);
                if (blocker == null)
                {
                    return;
                }
                _blockers[blockerName] = blocker;
                blocker.Open(param);
            }
            blocker.gameObject.SetActive(true);
            blocker.transform.SetAsLastSibling();
            blocker.OnShow(param);
        }

        public void HideSystemBlocker(string blockerName = DEFAULT_BLOCKER)
        {
            SystemBlocker blocker;
            // Unknown, destroyed or already hidden blockers are ignored, so hiding twice does not
            // raise the event twice; the event fires only when no other blocker is still active.
            if (!_blockers.TryGetValue(blockerName, out blocker) || blocker == null || !blocker.gameObject.activeSelf)
            {
                return;
            }
            blocker.OnHide(null);
            blocker.gameObject.SetActive(false);
            if (!HasSystemBlocker && onAllSystemBlockerClosed != null)
            {
                onAllSystemBlockerClosed(true);
            }
        }

        /// <summary>
        /// All the box's texts and callbacks travel in one NetErrorBlocker parameter; since the
        /// blocker is reused, showing a second error replaces the first one's texts and callbacks.
        /// </summary>
        public void ShowNetErrorBox(string title, string content, string button1, string button2, NetErrorBlocker.ButtonState state, Action onButton1, Action onButton2, Action onClose)
        {
            ShowSystemBlocker("NetErrorBlocker", new NetErrorBlocker.Parameter()
            {
                title = title,
                content = content,
                button1 = button1,
                button2 = button2,
                state = state,
                onButton1 = onButton1,
                onButton2 = onButton2,
                onClose = onClose
            });
        }

        /// <summary>
        /// Unlike the net error box, this opens a new popup on each call, so several confirmation
        /// boxes can be stacked.
        /// </summary>
        public void ShowConfirmationBox(string title, string content, string button1, string button2, ChooseConfirmationBox.ButtonState state)
        {
            OpenPopup("ChooseConfirmationBox", new ChooseConfirmationBox.Parameter()
            {
                title = title,
                content = content,
                button1 = button1,
                button2 = button2,
                state = state
            });
        }

        /// <summary>
        /// Assumes a non-empty stack, which both callers check first. The dialog is removed before
        /// its hooks run, so they see it already off the stack.
        /// </summary>
        private void CloseTopDlg(UIControler.UIParameter param)
        {
            Dialog dlg = _dialogStack[_dialogStack.Count - 1];
            _dialogStack.RemoveAt(_dialogStack.Count - 1);
            OperationTrace.TraceClosePage(dlg.name, AutoOpen);
            dlg.OnHide(param);
            dlg.Close(param);
            Destroy(dlg.gameObject);
        }

        /// <summary>
        /// The HUD object is toggled only if it has been made, but listeners are told either way.
        /// </summary>
        private void PublicHudStateChange(bool show)
        {
            if (publicHUD != null)
            {
                publicHUD.gameObject.SetActive(show);
            }
            if (onPublicHudStateChange != null)
            {
                onPublicHudStateChange(show);
            }
        }

        /// <summary>
        /// Returns null when the prefab does not load or lacks a T; in the second case the spawned
        /// object is destroyed and a warning names the prefab and the type.
        /// </summary>
        private T Spawn<T>(string prefabName, Transform parent) where T : UIControler
        {
            GameObject prefab = AssetManager.Instance.HandyLoad(prefabName, typeof(GameObject)) as GameObject;
            if (prefab == null)
            {
                return null;
            }
            GameObject go = PrefabManagerEx.Instance.Spawn(prefab, parent);
            T ctrl = go.GetComponent<T>();
            if (ctrl == null)
            {
                D.warn("{0} is not a {1}", prefabName, typeof(T).Name);
                Destroy(go);
            }
            return ctrl;
        }
    }
}
