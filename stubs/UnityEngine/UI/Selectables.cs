// Stand-in for Unity UI's controls (not the real ones): Selectable, Button, Toggle, ToggleGroup, InputField, with Unity's rules for when they act.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        /// <summary>Interactable, and no enabled CanvasGroup on it or above says otherwise.</summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (var t = transform; t != null; t = t.parent)
                foreach (var g in t.GetComponents<CanvasGroup>()) if (g.enabled && !g.interactable) return false;
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] ToggleGroup m_Group;
        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group { get { return m_Group; } set { SetToggleGroup(value, true); } }

        /// <summary>Setting a new value fires onValueChanged; in a group, turning on turns the others off, and the last one
        /// on stays on unless the group allows switching off.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (m_Group != null && IsActive() && (m_IsOn || !m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
                onValueChanged.Invoke(m_IsOn);
            }
        }

        void OnEnable() { SetToggleGroup(m_Group, false); }
        void OnDisable() { SetToggleGroup(null, false); }

        void SetToggleGroup(ToggleGroup newGroup, bool setMember)
        {
            var old = m_Group;
            if (m_Group != null) m_Group.Unregister(this);
            if (setMember) m_Group = newGroup;
            if (newGroup != null && IsActive())
            {
                newGroup.Register(this);
                if (newGroup != old && m_IsOn) newGroup.NotifyToggleOn(this);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        [NonSerialized] List<Toggle> m_Toggles = new List<Toggle>();

        internal void Register(Toggle t) { if (!m_Toggles.Contains(t)) m_Toggles.Add(t); }
        internal void Unregister(Toggle t) { m_Toggles.Remove(t); }
        public bool AnyTogglesOn() { return m_Toggles.Exists(t => t.isOn); }
        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (var t in m_Toggles.ToArray()) if (t != toggle) t.isOn = false;
        }
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";
        [SerializeField] int m_CharacterLimit;
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();

        /// <summary>0 = no limit. Applies to text set afterwards (the current text is kept, as in Unity).</summary>
        public int characterLimit { get { return m_CharacterLimit; } set { m_CharacterLimit = Math.Max(0, value); } }

        /// <summary>A new value is cut to characterLimit and fires onValueChanged.</summary>
        public string text
        {
            get { return m_Text; }
            set
            {
                if (m_Text == value) return;
                value = (value ?? "").Replace("\0", "").Replace("\n", "").Replace("\t", "");
                m_Text = m_CharacterLimit > 0 && value.Length > m_CharacterLimit ? value.Substring(0, m_CharacterLimit) : value;
                onValueChanged.Invoke(m_Text);
            }
        }

        /// <summary>Host: the player types `value` into the field and closes the keyboard. False when the field can't be edited.</summary>
        internal bool HostType(string value)
        {
            if (!IsActive() || !IsInteractable()) return false;
            text = value;
            onEndEdit.Invoke(m_Text);
            return true;
        }
    }
}
