/*
 * Component whose Init and Dispose have empty bodies, so calling them changes nothing.
 */
using UnityEngine;

public class SuperPlotController : MonoBehaviour
{
    public void Init()
    {
    }

    public void Dispose()
    {
    }
}
