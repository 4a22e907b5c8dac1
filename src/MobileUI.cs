/*
 * Switches a name-choice menu between a row of name buttons and a scroll view, keeping the event
 * system's selection on whichever is shown. GoBack steps from the scroller back to the names, or
 * closes all GUI when the names are already showing.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;

public class MobileUI : MonoBehaviour
{
    public GameObject FirstBut;
    public GameObject[] namesBut;
    public GameObject scrollObj;
    public GameObject scrollContent;

    bool ifInScroller = false;
    void Awake()
    {
        // Replaces any inspector value with the first name button, so namesBut must not be empty.
        FirstBut = namesBut[0];
    }

    // Start is called before the first frame update
    void Start()
    {
        scrollObj.SetActive(false);
    }

    public void SelectName()
    {
        foreach (var item in namesBut)
        {
            item.SetActive(false);
        }

        scrollObj.SetActive(true);
        GUIManager.Instance.eventSystem.SetSelectedGameObject(scrollObj);

        ifInScroller = true;
    }
    public void GoBackToNames()
    {
        foreach (var item in namesBut)
        {
            item.SetActive(true);
        }
        GUIManager.Instance.eventSystem.SetSelectedGameObject(FirstBut);
        scrollObj.SetActive(false);

        ifInScroller = false;
    }

    public void GoBack()
    {
        if (ifInScroller)
        {
            GoBackToNames();
        }
        else
        {
            GUIManager.Instance.CloseAll();
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
