// Stand-in for UnityEngine.UI.Slider: a value clamped to 0..1 that invokes onValueChanged when it changes.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        private float m_Value;

        public float value
        {
            get { return m_Value; }
            set
            {
                value = Mathf.Clamp01(value);
                if (m_Value == value) return;
                m_Value = value;
                onValueChanged.Invoke(value);
            }
        }

        public UnityEvent<float> onValueChanged { get; set; } = new UnityEvent<float>();
    }
}
