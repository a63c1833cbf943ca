// Stand-in for Unity's UnityEngine.UI.Selectable and Slider: the interactable flag, and a value kept inside its range.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] protected bool m_Interactable = true;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
    }

    /// <summary>value stays inside [minValue, maxValue], clamped again when the range changes.</summary>
    public class Slider : Selectable
    {
        [SerializeField] protected float m_MinValue = 0f;
        [SerializeField] protected float m_MaxValue = 1f;
        [SerializeField] protected float m_Value;

        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value); } }
        public float value { get => m_Value; set => Set(value); }

        // A value loaded from a prefab has not been through the setter yet.
        void OnEnable() => Set(m_Value);

        void Set(float input)
        {
            m_Value = Mathf.Clamp(input, m_MinValue, m_MaxValue);
        }
    }
}
