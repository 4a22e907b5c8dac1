// Stand-in for UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events and UnityEngine.Assertions: plain holders; Button.onClick is a working event and EventSystem keeps the selection.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        /// <summary>A call set in the inspector: Instantiate points it at the copy's component.</summary>
        [Serializable]
        class PersistentCall
        {
            public Component target;
            public string methodName;
            public object argument;
            public bool hasArgument;
        }

        List<PersistentCall> persistentCalls = new List<PersistentCall>();

        /// <summary>Stand-in only: what the inspector sets, a method by name on a component.</summary>
        public void AddPersistentListener(Component target, string methodName) =>
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName });

        /// <summary>Stand-in only: the same with the argument the inspector gives the call.</summary>
        public void AddPersistentListener(Component target, string methodName, object argument) =>
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument, hasArgument = true });

        public void Invoke()
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
                if (call.target != null) Engine.Message(call.target, call.methodName, call.argument, call.hasArgument);
        }
    }
}

namespace UnityEngine.Assertions
{
    /// <summary>Two of the game's files import this namespace and call nothing in it.</summary>
    public static class Assert { }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public interface IEventSystemHandler { }

    public interface ISelectHandler : IEventSystemHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        public GameObject firstSelectedGameObject;

        public GameObject currentSelectedGameObject { get; private set; }

        void OnEnable()
        {
            current = this;
        }

        void Start()
        {
            if (currentSelectedGameObject == null && firstSelectedGameObject != null) SetSelectedGameObject(firstSelectedGameObject);
        }

        /// <summary>Selecting an object sends OnSelect to its ISelectHandler components.</summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelectedGameObject = selected;
            if (selected == null) return;
            var data = new BaseEventData();
            foreach (ISelectHandler h in selected.GetComponents<ISelectHandler>()) h.OnSelect(data);
        }
    }

    public class StandaloneInputModule : UIBehaviour
    {
        public string horizontalAxis = "Horizontal";
        public string verticalAxis = "Vertical";
        public string submitButton = "Submit";

        /// <summary>The submit button clicks the selected button.</summary>
        void Update()
        {
            EventSystem system = GetComponent<EventSystem>();
            if (system == null || !Input.GetButtonDown(submitButton)) return;
            GameObject selected = system.currentSelectedGameObject;
            if (selected != null) selected.GetComponent<UnityEngine.UI.Button>()?.Press();
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;

        public void Select() => EventSystem.current?.SetSelectedGameObject(gameObject);
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();

        internal void Press()
        {
            if (interactable && isActiveAndEnabled) onClick.Invoke();
        }
    }
}
