/*
 * Keeps a ring of action buttons in two parallel lists, the buttons and their ring positions,
 * which stay index-aligned through adds and removals. Adding or removing a button recomputes every
 * position evenly around a circle and selects the last button in the event system. Hiding and
 * showing the buttons also switches the UI input axes between the dialog set and the normal set.
 */
using System;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class MindCarousel : MonoBehaviour
{
    /// <summary>
    /// Parallel to buttonS_pos: entry i of each list belongs to the same button.
    /// </summary>
    public List<GameObject> buttonS;
    public List<Vector3> buttonS_pos;
    float baseRot;

    void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {

    }

    public void HideAllButtons()
    {
        for (int i = 0; i < buttonS.Count; i++)
        {
            buttonS[i].SetActive(false);
        }

        var input = GUIManager.Instance.eventSystem.gameObject.GetComponent<StandaloneInputModule>();
        input.horizontalAxis = "UIHorisontalInDialog";
        input.verticalAxis = "UIVerticalInDialog";
    }

    public void ShowAllButtons()
    {
        for (int i = 0; i < buttonS.Count; i++)
        {
            buttonS[i].SetActive(true);
        }

        var input = GUIManager.Instance.eventSystem.gameObject.GetComponent<StandaloneInputModule>();
        input.horizontalAxis = "UIHorisontal";
        input.verticalAxis = "UIVertical";
    }

    /// <summary>
    /// Finds the first button whose butName matches, printing each name it compares. With no match
    /// nothing changes; otherwise the button is destroyed and dropped from both lists at the same
    /// index.
    /// </summary>
    public void removeButton(GameObject someBut2, String butName)
    {
        GameObject buttonToRemove = null;
        int index = 0;
        for (int i = 0; i < buttonS.Count; i++)
        {
            print(butName + "  " + buttonS[i].GetComponent<ActionButRW>().butName);
            if (buttonS[i].GetComponent<ActionButRW>().butName == butName)
            {
                buttonToRemove = buttonS[i];
                index = i;
                break;
            }
        }

        if (buttonToRemove == null)
        {
            return;
        }
        Destroy(buttonToRemove);
        buttonS.RemoveAt(index);
        buttonS_pos.RemoveAt(index);
        SetStartButPositions();
    }
    public void addButton(GameObject someBut, CollideAndUseZone someObj, string butText, string butName)
    {
        // Fixed at 1, so a new button is inserted second once the list has two or more entries and
        // appended otherwise.
        int index = 1;
        // If a button with the same butName is already present, the call does nothing.
        foreach (var item in buttonS)
        {
            if(item.GetComponent<ActionButRW>().butName == butName)
            {
                return;
            }
        }

        GameObject newButton = Instantiate(someBut, Vector3.zero, transform.rotation);
        newButton.transform.SetParent(transform, false);
        newButton.transform.localScale = Vector3.one;
        newButton.transform.rotation = transform.rotation;
        ActionButRW someButTmp = newButton.GetComponent<ActionButRW>();
        someButTmp.butText = butText;
        someButTmp.butName = butName;
        someButTmp.setText();
        someButTmp.ZoneObj = someObj;

        if (index >= buttonS.Count)
        {
            buttonS.Add(newButton);
            buttonS_pos.Add(Vector3.zero);
        }
        else
        {
            buttonS.Insert(index, newButton);
            buttonS_pos.Insert(index, Vector3.zero);
        }

        SetStartButPositions();
    }

    private void SetStartButPositions()
    {
        if (buttonS.Count == 0)
        {
            return;
        }

        // Each button sits 300 units from the centre, spaced by 360/count degrees and offset by
        // baseRot; with 4 buttons the angles before that offset are 0, 90, 180 and 270.
        float dAngle = 360f / buttonS.Count;
        for (int i = 0; i < buttonS.Count; i++)
        {
            buttonS_pos[i] = Quaternion.Euler(0, 0, dAngle * i - baseRot) * new Vector3(300, 0, 0);
        }

        GUIManager.Instance.eventSystem.SetSelectedGameObject(buttonS[buttonS.Count - 1].GetComponent<ActionButRW>().button);
    }

    void Update()
    {
    }
}
