/*
 * Fades a bubble's image and text out by 0.01 alpha per step and then destroys it; GetBub is the
 * entry point that records the bubble and its starting image alpha before the fade starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AlphaDecayScript : MonoBehaviour
{
    GameObject bub;
    float alpha;
    public Image img;

    // Start is called before the first frame update
    void Start()
    {
    }

    /// <summary>
    /// Steps every 10/100 = 0.1 s, so a bubble starting at alpha 1 takes about 100 steps, roughly
    /// 10 s, before Destroy.
    /// </summary>
    IEnumerator KillThemSlowly(GameObject bubble)
    {
        float alphaDecayTime = 10f;
        float alphaDropByAmount = 0.01f;
        float alphaDecayRate = alphaDecayTime/(1f/alphaDropByAmount);
        // Each bubble fades from its own starting alpha, so several can fade at once.
        float alpha = this.alpha;
        while (alpha > 0)
        {
        Image image = bubble.GetComponentInChildren<Image>();
        image.color -= new Color(0,0,0,alphaDropByAmount);
        Text text = bubble.GetComponentInChildren<Text>();
        text.color -= new Color(0,0,0,alphaDropByAmount);
        alpha -= alphaDropByAmount;
        Debug.Log("Alpha is now: " + alpha);
        yield return new WaitForSeconds(alphaDecayRate);
        }
        Destroy(bubble);
    }
    public void GetBub(GameObject bubbie)
    {
    bub = bubbie;
    alpha = bub.GetComponentInChildren<Image>().color.a;
    Debug.Log("Alpha is: "+alpha);
    StartCoroutine(KillThemSlowly(bub));
    
    }
}
