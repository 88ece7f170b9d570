/*
 * Component for the open rally position, which OpeningRallySlotItem activates for slot index 2.
 */
using UnityEngine;

public class OpeningRallyEmptySlotItem : MonoBehaviour
{
    public void JoinHandler()
    {
    }
}
