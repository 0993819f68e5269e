// Stands in for the game engine (Unity): its events, UI widgets, event system and scene manager, as
// the game's files call them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> calls = new List<Delegate>();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { calls.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToList())
            {
                call();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToList())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public float fillAmount = 1;
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;

        public ButtonClickedEvent onClick;

        [Serializable]
        public class ButtonClickedEvent : Events.UnityEvent { }
    }

    /// <summary>
    /// normalizedPosition.y runs from 0 at the bottom to 1 at the top; velocity, in pixels a second
    /// down the content, moves it each frame until an end is reached.
    /// </summary>
    public class ScrollRect : MonoBehaviour
    {
        public RectTransform viewport;
        public RectTransform content;
        public Vector2 velocity;
        public ScrollRectEvent onValueChanged;
        Vector2 _normalizedPosition;

        [Serializable]
        public class ScrollRectEvent : Events.UnityEvent<Vector2> { }

        public Vector2 normalizedPosition
        {
            get => _normalizedPosition;
            set
            {
                _normalizedPosition = value;
                onValueChanged.Invoke(value);
            }
        }

        void Update()
        {
            float room = content.rect.height - viewport.rect.height;
            if (velocity.y == 0 || room <= 0)
            {
                return;
            }
            float y = Math.Clamp(_normalizedPosition.y + velocity.y * Time.deltaTime / room, 0, 1);
            if (y == 0 || y == 1)
            {
                velocity = new Vector2(0, 0);
            }
            if (y != _normalizedPosition.y)
            {
                normalizedPosition = new Vector2(_normalizedPosition.x, y);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        public int pixelDragThreshold = 10;

        void OnEnable() { current = this; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// At the end of the frame, destroys every object of the scene and builds the named scene
        /// again with what the host registered for it.
        /// </summary>
        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }
    }
}
