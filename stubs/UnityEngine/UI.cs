// Plain stand-in for the Unity engine: UI holders, events and the event system (nothing is drawn or laid out).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public sealed class CanvasGroup : Component
    {
        public float alpha = 1f;
    }

    public sealed class Canvas : Behaviour
    {
        // Text lines are computed on demand, so there is nothing to rebuild.
        public static void ForceUpdateCanvases()
        {
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        // A copy with the same listeners, for Instantiate.
        internal abstract UnityEventBase Copy();
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
                call();
        }

        internal override UnityEventBase Copy()
        {
            var copy = (UnityEvent)Activator.CreateInstance(GetType(), true);
            copy.listeners.AddRange(listeners);
            return copy;
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray())
                call(arg0);
        }

        internal override UnityEventBase Copy()
        {
            var copy = (UnityEvent<T0>)Activator.CreateInstance(GetType(), true);
            copy.listeners.AddRange(listeners);
            return copy;
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public struct UILineInfo
    {
        public int startCharIdx;
    }

    // Lines break only at '\n'; each line starts right after one.
    public sealed class TextGenerator
    {
        readonly Text owner;

        internal TextGenerator(Text owner) => this.owner = owner;

        public IList<UILineInfo> lines
        {
            get
            {
                var result = new List<UILineInfo> { new UILineInfo { startCharIdx = 0 } };
                string text = owner.text;
                for (int i = 0; i < text.Length; i++)
                {
                    if (text[i] == '\n')
                    {
                        result.Add(new UILineInfo { startCharIdx = i + 1 });
                    }
                }
                return result;
            }
        }
    }

    public class Text : Graphic
    {
        string content = "";
        TextGenerator generator;

        public virtual string text { get => content; set => content = value ?? ""; }

        public TextGenerator cachedTextGenerator => generator ?? (generator = new TextGenerator(this));
    }

    public class Image : Graphic
    {
        public Sprite sprite;

        public void SetNativeSize()
        {
            // Unity's Image.SetNativeSize divides the sprite rect by pixelsPerUnit and first sets
            // anchorMax to anchorMin. This stub does neither: it copies the rect's width and
            // height into sizeDelta unchanged, and it only does so when the transform is a
            // RectTransform.
            if (sprite != null && transform is RectTransform rt)
                rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class Outline : Behaviour
    {
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public bool isOn = true;
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;

            public OptionData(string text) => this.text = text;
        }

        public class DropdownEvent : UnityEvent<int>
        {
        }

        int selected;
        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        public Text captionText;

        // Clamped to the options; a change refreshes the caption and raises onValueChanged.
        public int value
        {
            get
            {
                return selected;
            }
            set
            {
                int v = Mathf.Clamp(value, 0, Math.Max(0, options.Count - 1));
                if (v == selected)
                    return;
                selected = v;
                RefreshShownValue();
                onValueChanged.Invoke(v);
            }
        }

        public void ClearOptions()
        {
            options.Clear();
            selected = 0;
            RefreshShownValue();
        }

        public void AddOptions(List<string> texts)
        {
            foreach (string text in texts)
                options.Add(new OptionData(text));
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            if (captionText != null)
                captionText.text = selected < options.Count ? options[selected].text : "";
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public interface IDropHandler : IEventSystemHandler
    {
        void OnDrop(PointerEventData eventData);
    }

    public class PointerEventData
    {
        /// <summary>
        /// The event system argument is ignored here, while Unity's PointerEventData keeps it for
        /// later use.
        /// </summary>
        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public class EventSystem : MonoBehaviour
    {
        static EventSystem active;
        static EventSystem detached;

        // The last enabled event system; with none in the scene a detached one still answers.
        public static EventSystem current
        {
            get => active != null ? active : detached ?? (detached = new EventSystem());
            set => active = value;
        }

        // The host says whether the pointer is over UI.
        public bool IsPointerOverGameObject(int pointerId) => EngineHost.PointerOverUI;

        protected virtual void OnEnable()
        {
            active = this;
        }

        protected virtual void OnDisable()
        {
            // Unity makes the next enabled event system current when one is disabled, and gives
            // null when none is left. Here current drops straight back to the detached instance.
            if (active == this)
                active = null;
        }
    }
}
