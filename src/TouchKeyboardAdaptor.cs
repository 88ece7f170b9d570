/*
 * Widget that raises its bottom anchor while the touch keyboard is visible, acting only when
 * visibility changes.
 */
using UnityEngine;

public class TouchKeyboardAdaptor : UIWidget
{
    bool _keyboardState;

    protected override void Awake()
    {
        base.Awake();
        _keyboardState = false;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        bool currentState = TouchScreenKeyboard.visible;
        if (_keyboardState != currentState)
        {
            _keyboardState = currentState;
            if (currentState)
            {                
                ResizeWithKeyboard();                
            }
            else
            {
                Revert();
            }
        }
    }

    private void ResizeWithKeyboard()
    {
        Rect rect = TouchScreenKeyboard.area;
        // Converts keyboard height in screen pixels to this widget's height: 600 of 1920 px with
        // height 1080 gives 337.5.
        bottomAnchor.Set(0, rect.height / Screen.height * height);
    }

    private void Revert()
    {        
        bottomAnchor.Set(0, 0);
    }
}
