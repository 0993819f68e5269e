/*
 * Asset that reacts to raised passages by interpreting each passage's text and then invoking
 * OnPassageInterpreted with the result.
 */
using DnEvents;
using System;
using UnityEngine;

[CreateAssetMenu]
public class PassageInterpreterAsset : RefListenerScriptable<Passage, PassageRef, PassageEvent>
{
    public PassageInterpreter Interpreter;
    public PassageDataUnityEvent OnPassageInterpreted;

    public PassageData PassageData { get => Interpreter.PassageData; }

    public override void OnEventRaised(Passage t)
    {
        try
        {
            Interpreter.Interpret(t);
        } catch (System.ArgumentException e)
        {
            Interpreter.PassageData = new PassageData()
            {
                bubbles = new PassageData.Bubble[]
                {
                    new PassageData.Bubble { who = "[Exception]", text = "Failed to interpret " + t.name + " passage." }
                }
            };
            Debug.LogError("Failed to interpret " + t.name + " passage. \n" +
                " Details:\n" + e, this);
        }

        // Reached after success or after the ArgumentException fallback; any other exception
        // propagates and skips this call.
        OnPassageInterpreted.Invoke(Interpreter.PassageData);
    }
}
