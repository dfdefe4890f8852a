// Stand-in for the engine (not Unity): events, UI widgets and TextMesh Pro texts, as state holders that raise their events.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A call wired the way a scene or prefab wires it: a target Object, a method name and an optional fixed argument.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public string argument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        /// <summary>Host side: wires a persistent call, as the editor does. The argument is converted to the method's parameter type.</summary>
        public void AddPersistentListener(Object target, string methodName, string argument = null) =>
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });

        protected void InvokeAll(Delegate[] runtime, object[] args)
        {
            foreach (var call in m_PersistentCalls.ToArray())
            {
                if (call.target == null) continue;
                var candidates = Methods(call.target.GetType(), call.methodName).ToList();
                int wanted = call.argument != null ? 1 : args.Length;
                var m = candidates.FirstOrDefault(x => x.GetParameters().Length == wanted) ?? candidates.FirstOrDefault(x => x.GetParameters().Length == 0);
                if (m == null) throw new MissingMethodException(call.target.GetType().Name, call.methodName);
                var p = m.GetParameters();
                object[] values = p.Length == 0 ? null
                    : call.argument != null ? new[] { Convert.ChangeType(call.argument, p[0].ParameterType, CultureInfo.InvariantCulture) }
                    : args;
                Call(m, call.target, values);
            }
            foreach (var d in runtime)
                if (!(d.Target is Object o) || o != null) Call(d.Method, d.Target, args.Length == 0 ? null : args);
        }

        static IEnumerable<MethodInfo> Methods(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name) yield return m;
        }

        static void Call(MethodInfo m, object target, object[] args)
        {
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public void Invoke() => InvokeAll(calls.ToArray(), new object[0]);
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
        public void Invoke(T0 arg0) => InvokeAll(calls.ToArray(), new object[] { arg0 });
    }
}

namespace UnityEngine.EventSystems
{
    using UnityEngine.Events;

    /// <summary>The namespace the game's files name; nothing here is called.</summary>
    public class EventSystem : MonoBehaviour { }

    /// <summary>
    /// Only two trigger types exist here; Unity's EventTriggerType has many more, such as
    /// PointerClick and Drag.
    /// </summary>
    public enum EventTriggerType { PointerEnter, PointerExit }

    /// <summary>Raises its entries when the mouse enters and leaves the object's collider (through the mouse messages).</summary>
    public class EventTrigger : MonoBehaviour
    {
        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID;
            /// <summary>
            /// A plain UnityEvent with no argument; Unity's Entry.callback is a TriggerEvent that
            /// passes BaseEventData to its listeners.
            /// </summary>
            public UnityEvent callback = new UnityEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        void OnMouseEnter() => Raise(EventTriggerType.PointerEnter);
        void OnMouseExit() => Raise(EventTriggerType.PointerExit);

        void Raise(EventTriggerType type)
        {
            foreach (var entry in triggers)
                if (entry.eventID == type) entry.callback.Invoke();
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    /// <summary>The host sets value the way a drag of the handle would.</summary>
    public class Slider : MonoBehaviour
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        [SerializeField] float m_Value;
        public float minValue;
        public float maxValue = 1;
        public bool wholeNumbers;
        public SliderEvent onValueChanged = new SliderEvent();

        public float value
        {
            get => m_Value;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Toggle : MonoBehaviour
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (value == m_IsOn) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Dropdown : MonoBehaviour
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public Sprite image;
            public OptionData() { }
            public OptionData(string text, Sprite image)
            {
                this.text = text;
                this.image = image;
            }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        public List<OptionData> options = new List<OptionData>();
        public Image captionImage;
        [SerializeField] int m_Value;
        public DropdownEvent onValueChanged = new DropdownEvent();

        /// <summary>Picking an entry: the caption shows its image and onValueChanged is raised when it changes.</summary>
        public int value
        {
            get => m_Value;
            set
            {
                if (value == m_Value || options.Count == 0) return;
                m_Value = Mathf.Clamp(value, 0, options.Count - 1);
                // Only the caption image is refreshed; Unity's Dropdown also sets its caption text
                // when the value changes.
                if (captionImage != null) captionImage.sprite = options[m_Value].image;
                onValueChanged.Invoke(m_Value);
            }
        }
    }

    /// <summary>Its velocity moves its content every frame.</summary>
    public class ScrollRect : MonoBehaviour
    {
        public Transform content;
        public Vector2 velocity;

        /// <summary>
        /// Moves content by the full velocity each frame with no deceleration and no bounds;
        /// Unity's ScrollRect slows the velocity through its inertia and holds content within its
        /// movement limits.
        /// </summary>
        void Update()
        {
            if (content != null) content.localPosition += (Vector3)(velocity * Time.deltaTime);
        }
    }
}

namespace TMPro
{
    using UnityEngine;

    public class TMP_Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class TextMeshProUGUI : TMP_Text { }
    public class TextMeshPro : TMP_Text { }
}
