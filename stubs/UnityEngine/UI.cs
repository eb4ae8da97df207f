// Stand-in for Unity UI: Image, Text and Button (UnityEngine.UI), UnityEvent (UnityEngine.Events)
// and EventSystem (UnityEngine.EventSystems). The host passes clicks on (Engine.Click(Button)).
// Graphics sit on a screen-space overlay canvas: their positions are screen pixels.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> _listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => _listeners.Add(call);
        public void Invoke() { foreach (UnityAction a in _listeners.ToArray()) a(); }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public sealed class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;

        public void SetNativeSize()
        {
            if (sprite != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public sealed class Text : Graphic
    {
        public string text = "";
    }

    public sealed class Button : MonoBehaviour
    {
        public sealed class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }
}

namespace UnityEngine.EventSystems
{
    public sealed class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        void OnEnable() => current = this;

        /// <summary>True when the pointer is over an active, enabled UI graphic.</summary>
        public bool IsPointerOverGameObject()
        {
            Vector3 p = Input.mousePosition;
            foreach (UI.Graphic g in Runtime.Live<UI.Graphic>())
            {
                if (!g.enabled || g.rectTransform == null) continue;
                Vector3 c = g.transform.position, s = g.transform.lossyScale;
                Vector2 size = g.rectTransform.sizeDelta;
                if (Math.Abs(p.x - c.x) <= Math.Abs(size.x * s.x) / 2 && Math.Abs(p.y - c.y) <= Math.Abs(size.y * s.y) / 2) return true;
            }
            return false;
        }
    }
}
