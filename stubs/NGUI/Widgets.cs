// Stand-in for NGUI's widgets and controls: labels, sprites, buttons, toggles, sliders and inputs that keep the state the game sets.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    Color mColor = new Color(1f, 1f, 1f, 1f);
    public int width = 100;
    public int height = 100;

    public Color color { get { return mColor; } set { mColor = value; } }
    public float alpha { get { return mColor.a; } set { mColor.a = value; } }
    public Vector2 localSize { get { return new Vector2(width, height); } }

    public virtual void MakePixelPerfect()
    {
    }
}

public class UIBasicSprite : UIWidget
{
    public bool applyGradient { get; set; }
}

public class UISprite : UIBasicSprite
{
    public UIAtlas atlas { get; set; }
    public string spriteName { get; set; }
}

public class UI2DSprite : UIBasicSprite
{
    public Sprite sprite2D { get; set; }

    public override void MakePixelPerfect()
    {
        if (sprite2D == null || sprite2D.rect.width <= 0f) return;
        width = Mathf.RoundToInt(sprite2D.rect.width);
        height = Mathf.RoundToInt(sprite2D.rect.height);
    }
}

public class UILabel : UIWidget
{
    public string text { get; set; } = "";
}

public class UIPanel : MonoBehaviour
{
    public string sortingLayerName { get; set; } = "Default";
}

public class UIAtlas : MonoBehaviour
{
}

public class AnimatedAlpha : MonoBehaviour
{
    float mAlpha = 1f;

    public float alpha
    {
        get { return mAlpha; }
        set
        {
            mAlpha = value;
            UIWidget w = GetComponent<UIWidget>();
            if (w != null) w.alpha = value;
        }
    }
}

public class UIButtonColor : MonoBehaviour
{
    /// <summary>
    /// Only two states, and SetState changes no colour, while NGUI's button also has Hover and
    /// Pressed and tints its target.
    /// </summary>
    public enum State { Normal, Disabled }

    public State state { get; private set; }

    public virtual void SetState(State state, bool instant)
    {
        this.state = state;
    }
}

public class UIButton : UIButtonColor
{
    string mNormalSprite;
    Sprite mNormalSprite2D;

    public string normalSprite
    {
        get { return mNormalSprite; }
        set
        {
            mNormalSprite = value;
            UISprite sp = GetComponent<UISprite>();
            if (sp != null) sp.spriteName = value;
        }
    }

    public Sprite normalSprite2D
    {
        get { return mNormalSprite2D; }
        set
        {
            mNormalSprite2D = value;
            UI2DSprite sp = GetComponent<UI2DSprite>();
            if (sp != null) sp.sprite2D = value;
        }
    }

    public bool isEnabled
    {
        // Kept in the behaviour and the stored state only, where NGUI's button reads and switches
        // its collider.
        get { return enabled && state != State.Disabled; }
        set { SetState(value ? State.Normal : State.Disabled, true); }
    }
}

public class UIToggle : MonoBehaviour
{
    public static BetterList<UIToggle> list = new BetterList<UIToggle>();
    public int group;
    public bool startsActive;
    bool mValue;
    bool mStarted;

    public bool value
    {
        get { return mStarted ? mValue : startsActive; }
        set
        {
            if (mStarted) Set(value);
            else startsActive = value;
        }
    }

    protected void OnEnable()
    {
        for (int i = list.size - 1; i >= 0; i--)
            if (list[i] == null) list.RemoveAt(i);
        list.Add(this);
    }

    protected void OnDisable()
    {
        list.Remove(this);
    }

    protected void Start()
    {
        mStarted = true;
        Set(startsActive);
    }

    void Set(bool state)
    {
        if (mValue == state) return;
        if (state && group != 0)
        {
            for (int i = 0; i < list.size; i++)
            {
                UIToggle t = list[i];
                if (t == this || t.group != group) continue;
                if (t.mStarted) t.Set(false);
                else t.startsActive = false;
            }
        }
        // No onChange list or checkmark: the value changes with nobody told and nothing shown,
        // unlike NGUI's toggle.
        mValue = state;
    }
}

public class UIProgressBar : MonoBehaviour
{
    public static UIProgressBar current;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v == mValue) return;
            mValue = v;
            UIProgressBar prev = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = prev;
        }
    }
}

public class UISlider : UIProgressBar
{
}

public class UIInput : MonoBehaviour
{
    public UILabel label;
    string mValue = "";

    public string value
    {
        get { return mValue; }
        set
        {
            mValue = value ?? "";
            // An empty value leaves the label's old text, where NGUI's input shows its default
            // text.
            if (label != null && mValue.Length > 0) label.text = mValue;
        }
    }

    protected void Awake()
    {
        if (label == null) label = GetComponentInChildren<UILabel>();
    }
}
