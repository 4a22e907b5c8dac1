/*
 * A timing mini-game: the marker slides horizontally and reverses at the red zone's edges. Each
 * CalcSafeZone call counts a try and scores it if the marker lies strictly inside the safe zone.
 * The try count and success percentage are redrawn on every counted press, and EndGame runs once
 * tries reach maxTryes.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;

using UnityStandardAssets.CrossPlatformInput;
using UnityEngine.UI;

public class MiniGameLine : MiniGameBase
{
    public GameObject RedZone;
    Vector3 speed = new Vector3(0, 0, 0);
    public float speedX = 2f;

    public GameObject buttonOK;

    public Text tryesText;

    float xMin;
    float xMax;
    float xMinRed;
    float xMaxRed;

    public int tryes;
    public float maxTryes = 3;
    public float goodTryes;

    /// <summary>
    /// Set on each counted press and cleared by Update only once the marker is outside the safe
    /// zone, so one pass through the zone scores at most once.
    /// </summary>
    bool ifStillInZone = false;
    // Start is called before the first frame update
    void Start()
    {
        speed = new Vector3(speedX, 0, 0);
        // The percentage is goodTryes over maxTryes, not over tries made, so 2 hits out of 3
        // allowed shows 66.66667%.
        tryesText.text = tryes + "/" + maxTryes + "    " + (goodTryes / maxTryes) * 100f + "%";
        xMin = SafeZone.GetComponent<RectTransform>().rect.xMin;
        xMax = SafeZone.GetComponent<RectTransform>().rect.xMax;
        xMinRed = RedZone.GetComponent<RectTransform>().rect.xMin;
        xMaxRed = RedZone.GetComponent<RectTransform>().rect.xMax;

        GUIManager.Instance.eventSystem.SetSelectedGameObject(buttonOK);
    }

    public void CalcSafeZone()
    {
        if (ifStillInZone)
        {
            return;
        }
        ifStillInZone = true;
        tryes++;
        if (begunok.transform.localPosition.x > xMin)
        {
            if (begunok.transform.localPosition.x < xMax)
            {
                goodTryes++;
            }
        }
        tryesText.text = tryes + "/" + maxTryes + "    " + (goodTryes / maxTryes ) * 100f + "%";
        if (tryes >=maxTryes)
        {
            EndGame();
        }
    }

    // Update is called once per frame
    void Update()
    {
        begunok.transform.position += speed;
        // Bounce: crossing either red-zone edge flips the direction of travel.
        if (begunok.transform.localPosition.x > xMaxRed)
        {
            speed = new Vector3(-speedX, 0, 0);
        }
        if (begunok.transform.localPosition.x < xMinRed)
        {
            speed = new Vector3(speedX, 0, 0);
        }



        if (ifStillInZone)
        {
            if ((begunok.transform.localPosition.x < xMin) || (begunok.transform.localPosition.x > xMax))
            {
                ifStillInZone = false;
            }
        }
    }
}
