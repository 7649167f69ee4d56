// Stand-in for NGUI's tweens: move alpha, position, rotation or scale from `from` to `to` on the simulated clock.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public AnimationCurve animationCurve;
    public float delay;
    public float duration = 1f;
    float mFactor;
    bool mForward = true;
    bool mStarted;
    float mStartTime;

    protected abstract void OnUpdate(float factor);

    protected void Update()
    {
        if (!mStarted)
        {
            mStarted = true;
            mStartTime = Time.time + delay;
        }
        if (Time.time < mStartTime) return;
        // Only scaled Time counts; NGUI's ignoreTimeScale option, which runs a tween on unscaled
        // time, is absent.
        float step = duration > 0f ? Time.deltaTime / duration : 1f;
        mFactor += mForward ? step : -step;
        bool finished = false;
        if (mFactor > 1f || mFactor < 0f)
        {
            mFactor = Mathf.Clamp01(mFactor);
            finished = true;
        }
        Sample();
        // Every tween here plays once and stops: NGUI's Loop and PingPong styles and its
        // onFinished callbacks do not exist, so nothing is told when a tween ends.
        if (finished) enabled = false;
    }

    void Sample()
    {
        OnUpdate(animationCurve != null ? animationCurve.Evaluate(mFactor) : mFactor);
    }

    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mForward ? 0f : 1f;
        Sample();
    }

    public void PlayForward()
    {
        mForward = true;
        enabled = true;
    }

    public void Toggle()
    {
        mForward = mFactor > 0f ? !mForward : true;
        enabled = true;
    }

    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T t = go.GetComponent<T>();
        if (t == null) t = go.AddComponent<T>();
        t.mStarted = false;
        t.mForward = true;
        t.mFactor = 0f;
        t.duration = duration;
        t.enabled = true;
        return t;
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;
    float mValue = 1f;

    public float value
    {
        get
        {
            UIWidget w = GetComponent<UIWidget>();
            return w != null ? w.alpha : mValue;
        }
        set
        {
            mValue = value;
            UIWidget w = GetComponent<UIWidget>();
            if (w != null) w.alpha = value;
        }
    }

    protected override void OnUpdate(float f)
    {
        value = from + (to - from) * f;
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha t = Begin<TweenAlpha>(go, duration);
        t.from = t.value;
        t.to = alpha;
        return t;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float f)
    {
        transform.localPosition = from + (to - from) * f;
    }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition t = Begin<TweenPosition>(go, duration);
        t.from = go.transform.localPosition;
        t.to = pos;
        return t;
    }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float f)
    {
        transform.localRotation = Quaternion.Euler(from + (to - from) * f);
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = new Vector3(1f, 1f, 1f);
    public Vector3 to = new Vector3(1f, 1f, 1f);

    protected override void OnUpdate(float f)
    {
        transform.localScale = from + (to - from) * f;
    }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale t = Begin<TweenScale>(go, duration);
        t.from = go.transform.localScale;
        t.to = scale;
        return t;
    }
}
