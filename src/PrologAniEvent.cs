/*
 * Forwards NextStep to the first Scene_prolog found; Start and Update are empty.
 */
using UnityEngine;

public class PrologAniEvent : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }

    void NextStep()
    {
        FindObjectOfType<Scene_prolog>().NextStep();
    }
}
