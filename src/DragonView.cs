/*
 * Owns one dragon model instance and keeps the parent, visibility and offset as separate intent,
 * so calls may arrive before or after the asynchronous load. LoadAsync replaces any earlier model
 * and remounts it under a remembered parent. Apply then syncs the model's active flag with the
 * visibility. State moves to Loaded on load and to Displayed when shown, and OnStateChange fires
 * only on a real change.
 */
using System;
using UnityEngine;

/// <summary>
/// The dragon model: loaded from the view data's prefab, kept under the transform it is mounted
/// on (a reload replaces the model there), shown or hidden.
/// </summary>
public class DragonView : SpriteView
{
    private GameObject _model;
    private Transform _parent;
    private bool _visible;
    private State _state;
    private Vector3 _position;
    private Vector3 _offset;

    public Animator animator;
    public Renderer MainRenderer;

    public event Action<State, State> OnStateChange;

    /// <summary>
    /// The callback runs on success and on failure, after any new model has been put in place.
    /// </summary>
    public void LoadAsync(DragonViewData data, bool async, Action<bool, object> callback)
    {
        AssetManager.Instance.LoadAsync(data.path, (asset, ret) =>
        {
            if (ret)
            {
                // The old model is destroyed only once a new asset has arrived, so a failed load
                // leaves the current model untouched.
                Dispose();
                _model = UnityEngine.Object.Instantiate(asset) as GameObject;
                animator = _model.GetComponentInChildren<Animator>();
                MainRenderer = _model.GetComponentInChildren<Renderer>();
                SetState(State.Loaded);
                // A Mount made before the load finished stored the parent. The model is placed
                // there now at the origin, with no rotation and unit scale, whatever position or
                // offset was set.
                if (_parent != null)
                {
                    Mount(_parent, Vector3.zero, Quaternion.identity, Vector3.one);
                }
            }
            callback(ret, asset);
        });
    }

    /// <summary>
    /// Needs a loaded model, because _model is used without a null check. Apply runs last so
    /// visibility and state follow the new parent.
    /// </summary>
    public void Mount(Transform parent, Vector3 position, Quaternion rotation, Vector3 scale)
    {
        _parent = parent;
        _model.transform.parent = parent;
        _model.transform.localPosition = position;
        _model.transform.localRotation = rotation;
        _model.transform.localScale = scale;
        Apply();
    }

    public GameObject GameObject
    {
        get { return _model; }
    }

    public ParticleScaler ParticleScaler
    {
        // Adds a ParticleScaler to the model on first read and returns the existing one after
        // that.
        get { return NGUITools.AddMissingComponent<ParticleScaler>(_model); }
    }

    /// <summary>
    /// Shows the model under the parent, now or once it has loaded.
    /// </summary>
    public void Mount(Transform parent)
    {
        _parent = parent;
        // Mounting always makes the view visible. Without a model, showing waits until LoadAsync
        // finishes.
        _visible = true;
        if (_model != null)
        {
            Mount(parent, Vector3.zero, Quaternion.identity, Vector3.one);
        }
    }

    public void SetPosition(Vector3 position)
    {
        _position = position;
        // The final local position is position plus offset. For example, (1,0,0) plus (0,2,0)
        // gives (1,2,0). Each setter keeps the other's stored value, and both need a loaded model.
        _model.transform.localPosition = _position + _offset;
    }

    public void SetModelOffset(Vector3 offset)
    {
        _offset = offset;
        _model.transform.localPosition = _position + _offset;
    }

    public void SetModelOffset(float x, float y, float z)
    {
        SetModelOffset(new Vector3(x, y, z));
    }

    public void SetAlpha(float alpha)
    {
        if (MainRenderer != null)
        {
            // In Unity, reading material gives this renderer its own material instance, so the
            // alpha change affects only this model.
            Color color = MainRenderer.material.color;
            color.a = alpha;
            MainRenderer.material.color = color;
        }
    }

    public void RotateInKingdom(Vector3 direction)
    {
        // This sets the world rotation, so the facing does not depend on the parent's rotation.
        _model.transform.rotation = Quaternion.LookRotation(direction);
    }

    public void PlayAnimation(string state, int layer)
    {
        if (animator != null)
        {
            animator.Play(state, layer);
        }
    }

    public void SetRendererLayer(string layer)
    {
        SetRendererLayer(LayerMask.NameToLayer(layer));
    }

    public void SetRendererLayer(int layer)
    {
        // Only the model's root object gets the layer; its children keep theirs.
        _model.layer = layer;
    }

    public void SetScale(Vector3 scale)
    {
        if (_model != null)
        {
            _model.transform.localScale = scale;
        }
    }

    public void SetAnimationStateTrigger(string trigger)
    {
        if (animator != null)
        {
            animator.SetTrigger(trigger);
        }
    }

    public void Show()
    {
        _visible = true;
        Apply();
    }

    public void Hide()
    {
        _visible = false;
        Apply();
    }

    /// <summary>
    /// State, parent and visibility are not reset, so a later load is mounted and shown under the
    /// same parent.
    /// </summary>
    public void Dispose()
    {
        if (_model != null)
        {
            UnityEngine.Object.Destroy(_model);
            _model = null;
        }
    }

    private void Apply()
    {
        // Nothing is applied until both a model and a parent exist, so Show or Hide before that
        // only records the flag.
        if (_model == null || _parent == null)
        {
            return;
        }
        _model.SetActive(_visible);
        // Hiding leaves the state unchanged at whatever it last was.
        if (_visible)
        {
            SetState(State.Displayed);
        }
    }

    private void SetState(State state)
    {
        State old = _state;
        _state = state;
        // Setting the same state again raises no event.
        if (old != state && OnStateChange != null)
        {
            OnStateChange(old, state);
        }
    }
}
