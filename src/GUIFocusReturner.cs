/*
 * Keeps a UI item selected by remembering the last selection of the EventSystem on this object,
 * and selecting that item again whenever the selection becomes empty.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GUIFocusReturner : MonoBehaviour
{
    public EventSystem eventSystem;
    private GameObject defaultButton;

    void Awake()
    {
        eventSystem = GetComponent<EventSystem>();
    }

    void Update()
    {
        if (eventSystem.currentSelectedGameObject == null)
        {
            if (defaultButton == null)
            {
                return;
            }
            eventSystem.SetSelectedGameObject(defaultButton);
        }
        else
            defaultButton = eventSystem.currentSelectedGameObject;
    }
    
}
