/*
 * Plain class holding an idle time and three ending flags as fields.
 */
using UnityEngine;

public class VariablesToSave
{
    public float IdleTime;
    public bool EndingEnemy;
    public bool EndingB;
    public bool EndingS;



}
