// Stands in for the bought radial slider widget: only the member that IdleTimer sets.
using UnityEngine;

public class RadialSlider : MonoBehaviour
{
    public float currentValue;
}
