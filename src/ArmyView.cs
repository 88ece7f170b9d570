/*
 * March view subclass defining three level-of-detail tiers, LOD0 to LOD2.
 */
using UnityEngine;

public class ArmyView : MarchView
{
    public enum LODLEVEL
    {
        LOD0,
        LOD1,
        LOD2
    }
}
