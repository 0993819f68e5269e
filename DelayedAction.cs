/*
 * Invokes ActionAfterDelay once, after one frame or after a given number of seconds; each call
 * runs its own coroutine, so overlapping calls each fire.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class DelayedAction : MonoBehaviour {

    public UnityEvent ActionAfterDelay;

    public void TakeActionAfterFrame()
    {
        StartCoroutine(WaitWithActionCoroutine(null));
    }
    
    public void TakeActionAfterTime(float time)
    {
        StartCoroutine(WaitWithActionCoroutine(new WaitForSeconds(time)));
    }

    private IEnumerator WaitWithActionCoroutine(YieldInstruction yieldInstruction)
    {
        yield return yieldInstruction;
        ActionAfterDelay.Invoke();
    }

}
