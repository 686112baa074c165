// Stand-in for Unity's UI components and events (UnityEngine.UI, UnityEngine.Events): not Unity.
// Nothing is drawn; each keeps the state the game's scripts and the example host read back.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke() => calls.ForEach(call => call());
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => calls.Add(call);

        public void Invoke(T0 arg0) => calls.ForEach(call => call(arg0));
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Image : Behaviour
    {
        public Sprite sprite;

        public float fillAmount = 1f;
    }

    public class Text : Behaviour
    {
        public string text = "";

        public int fontSize = 14;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    /// <summary>Setting the value from code does not run onValueChanged; the host runs it for a user's change.</summary>
    public class Toggle : Selectable
    {
        public bool isOn;

        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
    }

    /// <summary>Its value stays in Unity's default range, 0 to 1.</summary>
    public class Slider : Selectable
    {
        private float sliderValue;

        public float value
        {
            get
            {
                return sliderValue;
            }
            set
            {
                sliderValue = Mathf.Clamp(value, 0f, 1f);
            }
        }

        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
    }

    public class Dropdown : Selectable
    {
        public int value;

        public UnityEvent<int> onValueChanged = new UnityEvent<int>();
    }

    public class ScrollRect : Behaviour
    {
        public float horizontalNormalizedPosition;
    }
}
