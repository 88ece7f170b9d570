/*
 * Each frame, Update takes its drag and zoom smoothing times from the top pushed CameraArgs, or
 * from the fields when the stack is empty. It then lerps the position toward the target and the
 * orthographic size toward TargetZoom. SetTargetPosition starts a move and can snap at once. Input
 * counts as locked while a move is in progress.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The camera over the city map. It glides to its target position and zoom; pushed arguments
/// override its smoothing while they are on the stack.
/// </summary>
[RequireComponent(typeof(Camera))]
public class CityCamera : MonoBehaviour
{
    public class CameraArgs
    {
        public float zoomFactor;
        public float dragFactor;
    }

    public float zoomSmoothFactor = 0.2f;
    public float zoomSpeed;
    public float dragSmoothEaseFactor = 0.2f;
    public float zoomMinDis = 300f;
    public float zoomMaxDis = 1200f;
    public float zoomStartDis = 800f;
    public bool UseBoundary = true;
    public bool LockInput;

    public event Action onDragStart;

    private Stack<CameraArgs> _args = new Stack<CameraArgs>();
    private Vector3 _target;
    private bool _moving;
    private float _targetZoom = -1f;

    public float TargetZoom
    {
        // A negative value means no zoom has been set, so zoomStartDis is used; assigning -1
        // returns to it.
        get { return _targetZoom < 0 ? zoomStartDis : _targetZoom; }
        set { _targetZoom = value; }
    }

    void Awake()
    {
        GetComponent<Camera>().orthographicSize = zoomStartDis;
    }

    public bool IsInputLocked()
    {
        return LockInput || _moving;
    }

    public void SetTargetPosition(Vector3 position, bool smooth, bool useBoundary)
    {
        // The camera keeps its own z, so a map point never changes its depth.
        _target = new Vector3(position.x, position.y, transform.position.z);
        // Set even on a snap; the next Update finds distance 0 and clears it.
        _moving = true;
        if (!smooth)
        {
            transform.position = _target;
        }
    }

    public void PushArg(CameraArgs args)
    {
        _args.Push(args);
    }

    public void PopArg()
    {
        if (_args.Count > 0)
        {
            _args.Pop();
        }
    }

    void Update()
    {
        float drag = _args.Count > 0 ? _args.Peek().dragFactor : dragSmoothEaseFactor;
        float zoom = _args.Count > 0 ? _args.Peek().zoomFactor : zoomSmoothFactor;
        if (_moving)
        {
            // With a frame of 0.016 s and a smoothing time of 0.2, each frame covers 0.08 of the
            // remaining distance.
            transform.position = Vector3.Lerp(transform.position, _target, Step(drag));
            // Within 1 unit the camera snaps and ends the move; a lerp alone would keep
            // approaching and never arrive.
            if (Vector3.Distance(transform.position, _target) < 1f)
            {
                transform.position = _target;
                _moving = false;
            }
        }
        Camera cam = GetComponent<Camera>();
        cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, TargetZoom, Step(zoom));
    }

    private static float Step(float smoothTime)
    {
        // A smoothing time of zero or less jumps in one frame; the clamp stops overshoot when a
        // frame is long.
        return smoothTime <= 0f ? 1f : Mathf.Clamp01(Time.deltaTime / smoothTime);
    }
}
