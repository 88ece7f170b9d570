/*
 * Each view is created on first request and kept by march id until released, so GetTroopView never
 * returns null; releasing an unknown id changes nothing.
 */
using System.Collections.Generic;

/// <summary>
/// Keeps the world map's march views by march id.
/// </summary>
public class TroopViewManager
{
    private Dictionary<long, MarchViewControler> _views = new Dictionary<long, MarchViewControler>();

    public MarchViewControler GetTroopView(long marchId)
    {
        MarchViewControler view;
        if (!_views.TryGetValue(marchId, out view))
        {
            view = new MarchViewControler();
            _views.Add(marchId, view);
        }
        return view;
    }

    public void ReleaseTroopView(long marchId)
    {
        _views.Remove(marchId);
    }
}
