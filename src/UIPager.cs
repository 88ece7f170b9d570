/*
 * Page indicator with left and right buttons and one pooled dot per page, up to a limit. Init
 * builds the dots, and SetPage lights the dot for a page and shows each button only if a page
 * exists on that side. The buttons only run CallbackLeft and CallbackRight; the caller changes
 * pages through SetPage. If Awake finds a reference unbound, every public call and handler setup
 * is skipped.
 */
#region

using System;
using System.Collections.Generic;
using UnityEngine;

#endregion

public class UIPager : MonoBehaviour {
    public const string DOT_FOREGROUND_NAME = "dot";
    private int _maxDotCount;

    public Action CallbackLeft;
    public Action CallbackRight;
    public UIButton ButtonLeft;
    public UIButton ButtonRight;
    public GameObject PrefabDot;
    public UIGrid Grid;

    private GameObjectPool _poolDot;
    private List<GameObject> _dotList = new List<GameObject>(); 
    private bool _isInit;
    private int _page;
    private int _totalPage;
    private bool _isValid = true;

    public void Init(int startPage, int totalPage , int maxDotCount = 0) {
        if (!_isValid) {
            return;
        }

        _page = startPage;
        _totalPage = totalPage;
        // maxDotCount applies only when it is above 0 and below totalPage: with 10 pages, 5 gives
        // 5 dots, while 0 or 12 gives 10.
        _maxDotCount = 0 < maxDotCount && maxDotCount < totalPage ? maxDotCount:totalPage;
        
        if (_poolDot == null)
        {
            _poolDot = new GameObjectPool();
            _poolDot.Initialize(PrefabDot, Grid.gameObject);
        }

        // Dots from a previous Init go back to the pool before new ones are taken.
        for (int i = 0; i < _dotList.Count; i++)
        {
            _poolDot.Release(_dotList[i]);
        }
        _dotList.Clear();

        for (int i = 0; i < _maxDotCount; i++)
        {
            GameObject goDot = _poolDot.AddChild(Grid.gameObject);
            // Each dot needs a child named dot, its highlight, which starts off.
            goDot.transform.Find(DOT_FOREGROUND_NAME).gameObject.SetActive(false);
            goDot.SetActive(true);
            _dotList.Add(goDot);            
        }

        Grid.Reposition();

        _isInit = true;
        // Here _page already equals the start page, so the same dot is turned off and then on.
        SetPage(_page);
    }

    public void SetPage(int page) {
        if (!_isValid) {
            return;
        }

        if (!_isInit)
        {
            return;
        }

        // An out-of-range page hides both buttons and returns every dot to the pool; with
        // totalPage 0, Init always ends here.
        if (page < 1 || page > _totalPage)
        {            
            Reset();        
            return;
        }

        ButtonLeft.gameObject.SetActive(page > 1);
        ButtonRight.gameObject.SetActive(page < _totalPage);
        // Pages past the last dot share it: with 5 dots, page 8 lights dot 5.
        int pageForDot = Math.Min(_page, _maxDotCount);
        //消除以前的page
        GameObject goOld = _dotList[pageForDot - 1];
        goOld.transform.Find(DOT_FOREGROUND_NAME).gameObject.SetActive(false);

        _page = page;

        //高亮设置
        int pageForDotNew = Math.Min(_page, _maxDotCount);

        GameObject goNew = _dotList[pageForDotNew - 1];
        goNew.transform.Find(DOT_FOREGROUND_NAME).gameObject.SetActive(true);
    }

    #region detail

    void Reset() {
        ButtonLeft.gameObject.SetActive(false);
        ButtonRight.gameObject.SetActive(false);        
        PrefabDot.SetActive(false);

        for (int i = 0; i < _dotList.Count; i++)
        {
            _poolDot.Release(_dotList[i]);
        }
        _dotList.Clear();
    }

    private void Awake() {
        if (ButtonLeft == null || ButtonRight == null || Grid == null || PrefabDot == null) {
            _isValid = false;
            Debug.LogError("[UPager]Not all component is bound.");
        } else {
            Reset();
        }
    }

    private void OnEnable() {
        if (!_isValid) {
            return;
        }
        UIEventListener.Get(ButtonLeft.gameObject).onClick = OnLeftClick;
        UIEventListener.Get(ButtonRight.gameObject).onClick = OnRightClick;
    }

    private void OnDisable() {
        if (!_isValid) {
            return;
        }
        UIEventListener.Get(ButtonLeft.gameObject).onClick = null;
        UIEventListener.Get(ButtonRight.gameObject).onClick = null;
    }

    private void OnLeftClick(GameObject go) {
        if (CallbackLeft != null) {
            CallbackLeft();
        }
    }

    private void OnRightClick(GameObject go) {
        if (CallbackRight != null) {
            CallbackRight();
        }
    }

    #endregion
}
