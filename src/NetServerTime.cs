/*
 * Estimates the server clock as the last synced server second plus the game time elapsed since
 * that sync. Until the first sync it starts from the device's UTC time.
 */
using System;
using UnityEngine;

public class NetServerTime
{
    private static NetServerTime _inst;

    private long _serverTime;
    private float _syncTime;

    public static NetServerTime inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = new NetServerTime();
            }
            return _inst;
        }
    }

    private NetServerTime()
    {
        SetServerTime(DateTimeOffset.UtcNow.ToUnixTimeSeconds());
    }

    public void SetServerTime(long time)
    {
        _serverTime = time;
        _syncTime = Time.time;
    }

    public int ServerTimestamp
    {
        get
        {
            // Example: synced to 1000 at game time 5.0, at 7.9 this returns 1002, because elapsed
            // time is truncated to whole seconds.
            return (int)(_serverTime + (long)(Time.time - _syncTime));
        }
    }

    public bool IsToday(long time)
    {
        // Days are counted from the Unix epoch, so the day boundary is UTC midnight.
        return time / 86400 == ServerTimestamp / 86400;
    }
}
