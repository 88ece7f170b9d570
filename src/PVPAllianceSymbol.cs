/*
 * Keeps one alliance symbol code on a Unity component so other code can read it.
 */
using UnityEngine;

public class PVPAllianceSymbol : MonoBehaviour
{
    public long symbolCode;

    public void SetSymbols(long code)
    {
        symbolCode = code;
    }
}
