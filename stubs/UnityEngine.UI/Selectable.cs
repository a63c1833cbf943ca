// Stand-in for Unity's UnityEngine.UI.Selectable and Slider: the interactable flag, and a value kept inside its range.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] protected bool m_Interactable = true;

        public bool interactable
        {
            get => m_Interactable;
            set => m_Interactable = value;
        }

        /// <summary>Whether the control takes input (there are no canvas groups here to block it).</summary>
        public virtual bool IsInteractable() => m_Interactable;
    }

    /// <summary>
    /// value is always inside [minValue, maxValue] (rounded with wholeNumbers): it is clamped when
    /// set and again when the range or wholeNumbers changes, so set the range before the value.
    /// </summary>
    public class Slider : Selectable
    {
        [SerializeField] protected float m_MinValue = 0f;
        [SerializeField] protected float m_MaxValue = 1f;
        [SerializeField] protected bool m_WholeNumbers;
        [SerializeField] protected float m_Value;

        public float minValue
        {
            get => m_MinValue;
            set
            {
                if (m_MinValue == value) return;
                m_MinValue = value;
                Set(m_Value);
            }
        }

        public float maxValue
        {
            get => m_MaxValue;
            set
            {
                if (m_MaxValue == value) return;
                m_MaxValue = value;
                Set(m_Value);
            }
        }

        public bool wholeNumbers
        {
            get => m_WholeNumbers;
            set
            {
                if (m_WholeNumbers == value) return;
                m_WholeNumbers = value;
                Set(m_Value);
            }
        }

        public virtual float value
        {
            get => m_WholeNumbers ? Mathf.Round(m_Value) : m_Value;
            set => Set(value);
        }

        public float normalizedValue
        {
            get => Mathf.Approximately(minValue, maxValue) ? 0f : Mathf.InverseLerp(minValue, maxValue, value);
            set => this.value = Mathf.Lerp(minValue, maxValue, value);
        }

        public virtual void SetValueWithoutNotify(float input) { Set(input); }

        protected override void OnEnable()
        {
            base.OnEnable();
            // A value loaded from a prefab has not been through the setter yet.
            Set(m_Value);
        }

        private float ClampValue(float input)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers) v = Mathf.Round(v);
            return v;
        }

        protected virtual void Set(float input)
        {
            m_Value = ClampValue(input);
        }
    }
}
