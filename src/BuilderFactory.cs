/*
 * Every Build goes through HandyBuild. HandyBuild loads a texture for a UITexture or sets the
 * sprite name on a UISprite, records the path in _built, and files the target under the current
 * key if there is one. Register makes a key current. Unregister releases every widget filed under
 * its key, drops the key, and clears the current key if it matches. Only one key is current at a
 * time, so a nested Register sends later builds to the newest key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fills texture widgets from asset paths. While a dialog is registered, what is built is kept under
/// its key and released when it unregisters.
/// </summary>
public class BuilderFactory
{
    public enum UIType
    {
        dialog
    }

    private static BuilderFactory _instance;

    private Dictionary<UIWidget, string> _built = new Dictionary<UIWidget, string>();
    private Dictionary<string, List<UIWidget>> _registered = new Dictionary<string, List<UIWidget>>();
    private string _current;

    public static BuilderFactory Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new BuilderFactory();
            }
            return _instance;
        }
    }

    public void Register(string key, UIType type)
    {
        // Registering an existing key keeps its list; a null key still becomes current, and builds
        // then stop being filed.
        if (key != null && !_registered.ContainsKey(key))
        {
            _registered[key] = new List<UIWidget>();
        }
        _current = key;
    }

    public void Unregister(string key, UIType type)
    {
        List<UIWidget> widgets;
        if (key != null && _registered.TryGetValue(key, out widgets))
        {
            foreach (UIWidget widget in widgets)
            {
                Release(widget);
            }
            _registered.Remove(key);
        }
        // Unregistering a key that is not current leaves the current key alone.
        if (_current == key)
        {
            _current = null;
        }
    }

    public void Build(UIWidget target, string path, Action<bool> callback = null)
    {
        HandyBuild(target, path, callback);
    }

    public void HandyBuild(UIWidget target, string path, Action<bool> callback = null, bool makePixelPerfect = true, bool loadAsync = false, string defaultPath = "")
    {
        UITexture texture = target as UITexture;
        bool ok = false;
        if (texture != null)
        {
            texture.mainTexture = AssetManager.Instance.HandyLoad(path, typeof(Texture)) as Texture;
            // A failed texture load reports false; other widget types report false but are still
            // recorded.
            ok = texture.mainTexture != null;
        }
        else if (target is UISprite)
        {
            ((UISprite)target).spriteName = path;
            ok = true;
        }
        // The path is recorded even after a failed load, so a later Release still asks
        // AssetManager to unload it.
        _built[target] = path;
        if (_current != null)
        {
            // A widget built twice under one key is listed twice; the second Release finds no path
            // and returns early.
            _registered[_current].Add(target);
        }
        if (callback != null)
        {
            callback(ok);
        }
    }

    public void Release(UIWidget target)
    {
        string path;
        // Widgets that were never built, or are already released, are ignored.
        if (target == null || !_built.TryGetValue(target, out path))
        {
            return;
        }
        _built.Remove(target);
        UITexture texture = target as UITexture;
        if (texture != null)
        {
            texture.mainTexture = null;
        }
        AssetManager.Instance.UnLoadAsset(path);
    }
}

