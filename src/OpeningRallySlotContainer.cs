/*
 * Builds the six rows of the opening rally screen under the table, gives each its index and the
 * shared re-layout callback, and resets the scroll view shortly after the first layout. Clear
 * releases and destroys the rows.
 */
using System.Collections.Generic;
using UnityEngine;

public class OpeningRallySlotContainer : MonoBehaviour {


    public OpeningRallySlotItem itemPrefab;
    public UIScrollView scroll;
    public UITable tabel;
    private List<OpeningRallySlotItem> items = new List<OpeningRallySlotItem>();
    void Start()
    {
        for (int i = 0; i < 6; i++)
        {
            OpeningRallySlotItem item = GetItem();
            items.Add(item);
            // Must be assigned before SetData, because OpeningRallySlotItem copies this delegate
            // into its joined item during SetData.
            item.OnOpenCallBackDelegate = OnOpenHandler;
            item.SetData(i);
        }
        tabel.Reposition();
        // The scroll reset waits 0.01 s so it runs after the table has positioned the new rows.
        Utils.ExecuteInSecs(0.01f, () =>
        {
            scroll.ResetPosition();
        });
    }

    private void OnOpenHandler()
    {
        tabel.repositionNow = true;
        tabel.Reposition();
    }

    OpeningRallySlotItem GetItem()
    {
        GameObject go = Utils.DuplicateGOB(itemPrefab.gameObject, tabel.transform);
        OpeningRallySlotItem script = go.GetComponent<OpeningRallySlotItem>();
        NGUITools.SetActive(go, true);
        
        return script;
    }

    public void Clear()
    {
        for (int i = 0; i < items.Count; i++)
        {
            items[i].Clear();
            NGUITools.SetActive(items[i].gameObject, false);
            // The row is moved out of the table before the deferred Destroy, so the table stops
            // laying it out at once.
            items[i].transform.parent = transform;
            GameObject.Destroy(items[i].gameObject);
        }
        items.Clear();
    }
}
