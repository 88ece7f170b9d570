/*
 * Tick source: updateEvent fires every frame with the game time, and secondEvent fires about once
 * a second with the server timestamp.
 */
using System;
using UnityEngine;

public class Oscillator : MonoBehaviour
{
    public static Oscillator Instance { get; private set; }

    public event Action<double> updateEvent;
    public event Action<int> secondEvent;

    float nextSecond = 1f;

    public static bool IsAvailable
    {
        get
        {
            return Instance != null;
        }
    }

    void Awake()
    {
        // The most recently awakened instance becomes the global one.
        Instance = this;
        nextSecond = Time.time + 1f;
    }

    void Update()
    {
        if (updateEvent != null)
        {
            updateEvent(Time.time);
        }
        if (Time.time >= nextSecond)
        {
            // Stepping by exactly one second keeps ticks aligned; after a long frame, the missed
            // seconds fire one per frame.
            nextSecond += 1f;
            if (secondEvent != null)
            {
                secondEvent((int)NetServerTime.inst.ServerTimestamp);
            }
        }
    }

    void OnDestroy()
    {
        // Clears Instance only if no newer instance has replaced it.
        if (Instance == this)
        {
            Instance = null;
        }
    }
}
