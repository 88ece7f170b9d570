/*
 * Attaches a scene-space UI element to a parent transform and sets its depth and starting scale
 * according to whether the game is in city mode. Close hides it, and ChangeParentBCSts lets
 * subclasses toggle the parent's BoxCollider.
 */
using UnityEngine;

public class SceneUI : MonoBehaviour
{
    public enum UIOffset
    {
        CityTimerBarOffset = -1,
        CollectionUIOffset = -5,
        CityTouchCircleOffset = -10
    }

    public float farPos;
    public float nearPos;
    public float factor = 100;
    public float max = 1f;
    public float min = 0.8f;
    public float initScale = 1.7f;

	void Start ()
	{
	
	}
	
	void Update ()
	{
	    
    }

    protected void ScaleInCity()
    {
    }

    protected void ScaleInKingdom()
    {
    }

    /// <summary>
    /// A null parent does nothing, and the object keeps its current active state.
    /// </summary>
    public virtual void Open(Transform parent)
    {
        if (parent != null)
        {
            this.transform.parent = parent;
            this.transform.localPosition = Vector3.back;
            // City mode places the element much further along negative z than other modes, which
            // changes its draw depth relative to the parent.
            if (GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.CityMode)
            {
                this.transform.localPosition = new Vector3(0, 0, -5000f);
            }
            else
            {
                this.transform.localPosition = new Vector3(0, 0, -400f);
            }
            // Only x and y take initScale; z stays 1.
            this.transform.localScale = new Vector3(initScale, initScale, 1f);

            gameObject.SetActive(true);
        }
    }

    public virtual void Close()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Does nothing when there is no parent or the parent has no BoxCollider.
    /// </summary>
    protected void ChangeParentBCSts(bool enbale)
    {
        if (null != transform.parent)
        {
            BoxCollider bc = transform.parent.GetComponent<BoxCollider>();
            if (null != bc)
                bc.enabled = enbale;
        } 
    }
}
