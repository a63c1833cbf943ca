// Stand-in for Unity's UnityEngine.UI.Toggle and ToggleGroup: an on/off control flipped by a click while interactable; a group keeps at most one of its toggles on.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// A click flips isOn while the toggle is active and interactable. In an active group, turning one toggle
    /// on turns the others off; unless the group allows switch-off, the last one on stays on, as in Unity.
    /// </summary>
    public class Toggle : Selectable, IPointerClickHandler
    {
        [SerializeField] protected ToggleGroup m_Group;
        [SerializeField] protected bool m_IsOn;

        public ToggleGroup group
        {
            get => m_Group;
            set
            {
                if (m_Group != null) m_Group.m_Toggles.Remove(this);
                m_Group = value;
                if (IsActive()) Join();
            }
        }

        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (m_Group != null && m_Group.isActiveAndEnabled && IsActive() && (m_IsOn || !m_Group.allowSwitchOff && !m_Group.AnyTogglesOn()))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
            }
        }

        // Joins the group set in a prefab or kept while disabled.
        void OnEnable() => Join();

        void Join()
        {
            if (m_Group == null) return;
            if (!m_Group.m_Toggles.Contains(this)) m_Group.m_Toggles.Add(this);
            if (m_IsOn) m_Group.NotifyToggleOn(this);
        }

        void OnDisable() { if (m_Group != null) m_Group.m_Toggles.Remove(this); }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && interactable) isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] protected bool m_AllowSwitchOff;
        internal readonly List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff { get => m_AllowSwitchOff; set => m_AllowSwitchOff = value; }

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle t in m_Toggles.ToArray()) if (t != toggle && t != null) t.isOn = false;
        }

        internal bool AnyTogglesOn() => m_Toggles.Exists(t => t != null && t.isOn);

        // Without switch-off a group with toggles starts with exactly one on: the first on, else the first.
        void Start()
        {
            if (!m_AllowSwitchOff && m_Toggles.Count != 0 && !AnyTogglesOn()) m_Toggles[0].isOn = true;
            Toggle firstOn = m_Toggles.Find(t => t != null && t.isOn);
            foreach (Toggle t in m_Toggles.ToArray()) if (t != null && t != firstOn) t.isOn = false;
        }
    }
}
