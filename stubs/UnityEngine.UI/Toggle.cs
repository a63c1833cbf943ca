// Stand-in for Unity's UnityEngine.UI.Toggle and ToggleGroup: an on/off control flipped by a click while interactable; a group keeps at most one of its toggles on.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// A left click flips isOn while the toggle is active and interactable. In an active group,
    /// turning one toggle on turns the group's others off; unless the group allows switch-off, the
    /// last toggle on stays on (a click or isOn = false on it is undone), as in Unity.
    /// </summary>
    public class Toggle : Selectable, IPointerClickHandler
    {
        [SerializeField] protected ToggleGroup m_Group;
        [SerializeField] protected bool m_IsOn;

        public ToggleGroup group
        {
            get => m_Group;
            set => SetToggleGroup(value, true);
        }

        public bool isOn
        {
            get => m_IsOn;
            set => Set(value);
        }

        public void SetIsOnWithoutNotify(bool value) { Set(value); }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Registers with the group loaded from a prefab or kept while disabled.
            if (m_Group != null)
            {
                m_Group.RegisterToggle(this);
                if (m_IsOn) m_Group.NotifyToggleOn(this);
            }
        }

        protected override void OnDisable()
        {
            if (m_Group != null) m_Group.UnregisterToggle(this);
            base.OnDisable();
        }

        protected override void OnDestroy()
        {
            if (m_Group != null) m_Group.UnregisterToggle(this);
            base.OnDestroy();
        }

        private void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
        {
            if (m_Group != null) m_Group.UnregisterToggle(this);
            if (setMemberValue) m_Group = newGroup;
            if (newGroup != null && IsActive())
            {
                newGroup.RegisterToggle(this);
                if (m_IsOn) newGroup.NotifyToggleOn(this);
            }
        }

        private void Set(bool value)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && m_Group.isActiveAndEnabled && IsActive())
            {
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] protected bool m_AllowSwitchOff;

        private readonly List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff { get => m_AllowSwitchOff; set => m_AllowSwitchOff = value; }

        protected override void Start()
        {
            base.Start();
            EnsureValidState();
        }

        public void RegisterToggle(Toggle toggle)
        {
            if (toggle != null && !m_Toggles.Contains(toggle)) m_Toggles.Add(toggle);
        }

        public void UnregisterToggle(Toggle toggle)
        {
            m_Toggles.Remove(toggle);
        }

        /// <summary>Turns every other registered toggle off.</summary>
        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle t in m_Toggles.ToArray())
            {
                if (t == toggle || t == null) continue;
                t.isOn = false;
            }
        }

        public bool AnyTogglesOn()
        {
            foreach (Toggle t in m_Toggles)
                if (t != null && t.isOn) return true;
            return false;
        }

        public IEnumerable<Toggle> ActiveToggles()
        {
            var on = new List<Toggle>();
            foreach (Toggle t in m_Toggles)
                if (t != null && t.isOn) on.Add(t);
            return on;
        }

        public void SetAllTogglesOff()
        {
            bool old = m_AllowSwitchOff;
            m_AllowSwitchOff = true;
            try
            {
                foreach (Toggle t in m_Toggles.ToArray())
                    if (t != null) t.isOn = false;
            }
            finally
            {
                m_AllowSwitchOff = old;
            }
        }

        /// <summary>Without switch-off, a group with toggles has exactly one on: the first when none is.</summary>
        public void EnsureValidState()
        {
            if (!m_AllowSwitchOff && !AnyTogglesOn() && m_Toggles.Count != 0)
            {
                m_Toggles[0].isOn = true;
                NotifyToggleOn(m_Toggles[0]);
            }

            Toggle firstOn = null;
            foreach (Toggle t in m_Toggles.ToArray())
            {
                if (t == null || !t.isOn) continue;
                if (firstOn == null) firstOn = t;
                else t.isOn = false;
            }
        }
    }
}
