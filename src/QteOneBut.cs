/*
 * One-button quick-time event. Each PushButton adds 4 to a bar that drains at 4 per second.
 * Reaching barNumMax ends the QTE and sends EndQte(true) to backScript.
 */
using UnityEngine;
using UnityEngine.UI;

public class QteOneBut : Qte
{

    public Transform ForegroundSprite;
    public float barNum;
    public int barNumMax = 50;
    float speed = 4;

    private void Awake()
    {
        butToHit = "Submit";
    }


    // Use this for initialization
    public override void Start()
    {
        GameManager.Instance.StartQte(this);
    }


    public override void PushButton()
    {
        barNum += 4;

        if (barNum >= barNumMax)
        {
            GameManager.Instance.EndQte();
            backScript.SendMessage("EndQte", true);
        }
    }

    public override void Update()
    {
        barNum -= speed * Time.deltaTime;
        barNum = Mathf.Clamp(barNum, 0, barNumMax);
        // barPerc runs from 0 to 1 and scales the foreground sprite on x, so 25 of 50 gives half
        // width.
        float barPerc = barNum / barNumMax;
        ForegroundSprite.localScale = new Vector3(barPerc, 1, 1);
    }
}
