/*
 * Keeps the player's dragon model in the city scene in step with the dragon database. Init loads
 * and mounts a DragonView, data changes reload it through Refresh, and the view's
 * Loaded-to-Displayed transition starts the entry animation and notifies onDragonLoaded. The
 * dragon is shown only while its MarchId is 0. Init must come before Refresh and Dispose, which
 * use dragonView without a null check, and Dispose detaches the database handler.
 */
using System;
using UnityEngine;

/// <summary>
/// Runs in edit mode too, so Update also runs in the editor; it does nothing until Init has
/// created dragonView.
/// </summary>
[ExecuteInEditMode]
public class DragonCityAnimationController : MonoBehaviour
{
    private DragonView dragonView;
    public Transform dragonViewRoot;

    public Action<Transform> onDragonLoaded;

    public DragonView DragonView { get => dragonView; }

    private ZScaleAnimation scalar;

    private string _curAnimationName;

    public void Init(Transform dragonViewRoot)
    {
        var viewData = DragonUtils.GetDragonViewData(PlayerData.inst.dragonData);
        dragonView = new DragonView();
        dragonView.OnStateChange += OnDragonViewStateChange;
        // The mount uses the root passed in, but onDragonLoaded later receives the serialized
        // dragonViewRoot field, which this method does not assign.
        dragonView.LoadAsync(viewData, true, (ret, asset) =>
        {
            if (ret)
            {
                dragonView.Mount(dragonViewRoot.transform, Vector3.zero, Quaternion.identity, Vector3.one);
                dragonView.SetRendererLayer(dragonViewRoot.gameObject.layer);
            }
        });
        _curAnimationName = null;
        scalar = GetComponent<ZScaleAnimation>();
        DB.DBManager.inst.DB_Dragon.onDataChanged += OnDragonDataChanged;
        if (PlayerData.inst.dragonData != null)
        {
            if (PlayerData.inst.dragonData.MarchId == 0)
                dragonView.Show();
            else
                dragonView.Hide();
        }
    }

    void OnDragonDataChanged(long id)
    {
        // Ignored outside city mode, and only changes to the local player's own record cause a
        // reload.
        if (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.CityMode)
            return;
        if (PlayerData.inst.uid == id)
        {
            Refresh();
        }

    }

    

    public void Refresh()
    {
        if (PlayerData.inst.dragonData != null)
        {
            var viewData = DragonUtils.GetDragonViewData(PlayerData.inst.dragonData);
            dragonView.LoadAsync(viewData, true, (ret, asset) =>
            {
                // Runs whatever the load result is, resetting this object's Animator to StandBy
                // before visibility is reapplied.
                this.GetComponent<Animator>().Play("StandBy");
                if (PlayerData.inst.dragonData.MarchId == 0)
                    dragonView.Show();
                else
                    dragonView.Hide();
            });
        }
    }

    void OnDragonViewStateChange(SpriteView.State oldState, SpriteView.State newState)
    {
        if (oldState == SpriteView.State.Loaded && newState == SpriteView.State.Displayed)
        {
            dragonView.SetAnimationStateTrigger("EnterCity");
            if (dragonView.MainRenderer)
            {
                // Sorting order 200 draws the main renderer above lower-ordered renderers in its
                // sorting layer.
                dragonView.MainRenderer.sortingOrder = 200;
            }
            if (onDragonLoaded != null)
                onDragonLoaded(dragonViewRoot);
        }
    }

    private void DragonView_OnAnimationEvent(AnimationEvent animationEvent)
    {
        if (dragonView.animator == null)
            return;
        if (!string.IsNullOrEmpty(animationEvent.stringParameter) && !string.Equals(_curAnimationName, animationEvent.stringParameter))
        {
            // A non-positive float parameter falls back to a 0.1-second cross-fade, and a repeat
            // of the current state name is ignored, so that state does not restart.
            dragonView.animator.CrossFade(animationEvent.stringParameter, animationEvent.floatParameter <= 0 ? 0.1f : animationEvent.floatParameter);
            _curAnimationName = animationEvent.stringParameter;
        }
    }


    void ConcubinesSelector(AnimationEvent obj)
    {
        // Integer Random.Range excludes its upper bound, so the value lies in 1..100.
        int num = UnityEngine.Random.Range(1, 101);
        GetComponent<Animator>().SetInteger("concubines", num);
    }

    public void Dispose()
    {
        _curAnimationName = null;
        dragonView.OnStateChange -= OnDragonViewStateChange;
        DB.DBManager.inst.DB_Dragon.onDataChanged -= OnDragonDataChanged;
        dragonView.Dispose();
    }

    void Update()
    {
        if (null == dragonView)
        {
            return;
        }
        if (null != scalar)
        {
            dragonView.SetScale(scalar.GetScale());
        }
        // Keeps the view's animator disabled by switching it off on any frame where it is found
        // enabled.
        if (dragonView.animator != null && dragonView.animator.enabled)
        {
            dragonView.animator.enabled = false;
        }
    }
}
