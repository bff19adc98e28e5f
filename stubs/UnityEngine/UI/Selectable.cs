// Stand-in for the engine's selectable UI controls (Button, Toggle, InputField, Scrollbar): they
// keep their values; a left click on an interactable, active control presses it, as a tap does.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;

        internal bool Pressable(PointerEventData eventData)
        {
            // Only the control's own flag counts here, while in Unity a parent CanvasGroup with
            // interactable off also blocks the press.
            return eventData.button == PointerEventData.InputButton.Left && interactable && enabled && gameObject.activeInHierarchy;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        internal ButtonClickedEvent clicked = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return clicked; } }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (Pressable(eventData)) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        internal bool state;

        public bool isOn
        {
            get { return state; }
            set
            {
                if (state == value) return;
                state = value;
                onValueChanged.Invoke(state);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (Pressable(eventData)) isOn = !isOn;
        }
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class Scrollbar : Selectable { }
}
