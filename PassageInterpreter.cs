/*
 * Parses passage text as JSON into PassageData and stores the latest result in the PassageData
 * field; the Passage overload and the no-argument overload both route to the string form, the
 * latter using the text field.
 */
using System;
using UnityEngine;

[Serializable]
public class PassageInterpreter
{
    public string text;

    public PassageData PassageData;

    public PassageData Interpret(string text)
    {
        return PassageData = JsonUtility.FromJson<PassageData>(text);
    }

    public PassageData Interpret(Passage passage)
    {
        return Interpret(passage.text);
    }

    public PassageData Interpret()
    {
        return Interpret(text);
    }
}
