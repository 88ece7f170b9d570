using UnityEngine;

public class ArmyView : MonoBehaviour
{
    public enum LODLEVEL
    {
        LOD0,
        LOD1,
        LOD2
    }
}
