using UnityEngine;

/// <summary>
/// Replays an effect: every tween on this object and its children goes back to its start and plays
/// forward again.
/// </summary>
public class ResetToBeginningComponents : MonoBehaviour
{
    public void Reset()
    {
        Replay(transform);
    }

    static void Replay(Transform tr)
    {
        foreach (UITweener tw in tr.GetComponents<UITweener>())
        {
            tw.PlayForward();
            tw.ResetToBeginning();
        }
        for (int i = 0; i < tr.childCount; i++)
        {
            Replay(tr.GetChild(i));
        }
    }
}
