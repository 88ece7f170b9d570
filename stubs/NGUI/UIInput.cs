// Stand-in for NGUI's UIInput: keeps its value, shows it on its label, and runs onChange and onSubmit.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public enum InputType
    {
        Standard,
        AutoCorrect,
        Password,
    }

    public static UIInput current;

    public UILabel label;
    public InputType inputType = InputType.Standard;
    public int characterLimit = 0;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] protected string mValue = "";

    [System.NonSerialized] protected string mDefaultText = "";
    [System.NonSerialized] protected Color mDefaultColor = Color.white;
    [System.NonSerialized] protected bool mDoInit = true;

    public string defaultText
    {
        get
        {
            Init();
            return mDefaultText;
        }
        set
        {
            Init();
            mDefaultText = value;
            UpdateLabel();
        }
    }

    public string value
    {
        get
        {
            Init();
            return mValue;
        }
        set
        {
            Init();
            value = value ?? "";
            if (characterLimit > 0 && value.Length > characterLimit)
            {
                value = value.Substring(0, characterLimit);
            }
            // Only this setter changes the value: the stub takes no typed input and has no
            // validation, unlike NGUI's input field.
            if (mValue != value)
            {
                mValue = value;
                UpdateLabel();
                ExecuteOnChange();
            }
        }
    }

    void Start()
    {
        Init();
        UpdateLabel();
    }

    // As NGUI does, the label's first text becomes the default text.
    protected void Init()
    {
        if (mDoInit && label != null)
        {
            mDoInit = false;
            mDefaultText = label.text;
            mDefaultColor = label.color;
        }
    }

    public void Submit()
    {
        if (NGUITools.GetActive(this) && current == null)
        {
            current = this;
            try
            {
                EventDelegate.Execute(onSubmit);
            }
            finally
            {
                current = null;
            }
        }
    }

    protected void ExecuteOnChange()
    {
        if (current == null && EventDelegate.IsValid(onChange))
        {
            current = this;
            try
            {
                EventDelegate.Execute(onChange);
            }
            finally
            {
                current = null;
            }
        }
    }

    public void UpdateLabel()
    {
        if (label == null)
        {
            return;
        }
        Init();
        if (string.IsNullOrEmpty(mValue))
        {
            label.text = mDefaultText;
            label.color = mDefaultColor;
        }
        else
        {
            label.text = inputType == InputType.Password ? new string('*', mValue.Length) : mValue;
        }
    }
}
