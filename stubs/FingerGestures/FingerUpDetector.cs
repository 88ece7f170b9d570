// Stand-in for the FingerGestures plugin's finger-up detector: OnFingerUp is raised by FireFingerUp,
// which the Player's fingerup command calls as a finger leaving the screen would.
using System;
using UnityEngine;

public class FingerEvent
{
}

public class FingerUpEvent : FingerEvent
{
}

public class FingerUpDetector : MonoBehaviour
{
    public event Action<FingerEvent> OnFingerUp;

    public void FireFingerUp()
    {
        if (OnFingerUp != null)
        {
            OnFingerUp(new FingerUpEvent());
        }
    }
}
