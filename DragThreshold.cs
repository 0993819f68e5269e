using UnityEngine;
using UnityEngine.EventSystems;

public class DragThreshold : MonoBehaviour
{
    public EventSystem EventSystem;
    // Start is called before the first frame update
    void Start()
    {

        // Scales the drag threshold by screen density relative to 160 dpi, never below the
        // default: 10 px at 320 dpi becomes 20.
        int defaultDragThreshold = EventSystem.current.pixelDragThreshold;
        EventSystem.current.pixelDragThreshold = Mathf.Max(defaultDragThreshold, (int)(defaultDragThreshold * Screen.dpi / 160f));
    
    }
}
