/*
 * Runs a colour-sequence column that is solved by hits of the matching colour. A random allowed
 * colour marker is shown at colorPoints[nowStep]. A hit with that colour advances to the next
 * point and a new marker. A wrong colour, or waiting longer than hitTime between hits, resets the
 * column behind a one-second lockout. A matching hit on the last point runs DoIt on every
 * ActionAfter component of the object. Every accepted hit also gives the column a short horizontal
 * shake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class SkillKolonna : HitObject, CanTakeDamage
{
    public GameObject[] treeColors;
    public Transform[] colorPoints;
    public float hitTime = 0.5f;
    public bool ifUseRed = true;
    public bool ifUseGreen = true;
    public bool ifUseBlue = true;

    GameObject colorObject;
    int totalColors;
    int nowColor;
    int nowStep = 0;
    float hitTimer = 0;
    ActionAfter[] AfterDeathActions;
    float ShakeX = 0;
    float ShakeYSpeed = 0.4f;
    Vector3 basePos;
    /// <summary>
    /// Holds the allowed colour codes (0 red, 1 green, 2 blue), which are used as indices into
    /// treeColors.
    /// </summary>
    System.Collections.ArrayList colonColors;
    void Start()
    {
        basePos = transform.position;
        totalColors = colorPoints.Length;
        colonColors = new System.Collections.ArrayList();
        if (ifUseRed)
        {
            colonColors.Add(0);
        }
        if (ifUseGreen)
        {
            colonColors.Add(1);
        }
        if (ifUseBlue)
        {
            colonColors.Add(2);
        }
        // The first marker does not start hitTimer, so the player can take any time for the first
        // hit.
        ShowOneColor(false);
    }

    public override bool TakeDamage(int damage, float attackNum, float _stanTime, int someIntColor, bool ifFrost = false)
    {
        if (!ifUsable)
        {
            return false;
        }
        DoSomeWhenHit();
        if (someIntColor != nowColor)
        {
            RestartKolonna();
        }
        else
        {
            nowStep++;
            // For example, with three colorPoints the first and second matching hits show new
            // markers at points 1 and 2, and the third matching hit ends the puzzle.
            if (nowStep == totalColors)
            {
                SetEnd();
                return true;
            }
                ShowOneColor();
        }
        return true;
    }

    public override bool TakeDamageBg(int damage, float attackNum, bool ifShowNumber = false)
    {
        return false;
    }

    void Update()
    {
        if (ifUsable)
        {
            if (nowStep > 0)
            {
                // The timeout runs only after the first correct hit, and each new marker refills
                // hitTimer with hitTime.
                if (hitTimer < 0)
                {
                    RestartKolonna();
                    return;
                }
                else
                {
                    hitTimer -= Time.deltaTime;
                }
            }
            // The offset flips sign every frame and shrinks by ShakeYSpeed on each negative step:
            // 0.2, -0.2, 0.08, -0.08, 0.032, and so on, until it drops under 0.01. Each pair
            // cancels, so the column ends where it started.
            if (ShakeX != 0)
            {
                Vector2 vecMove = new Vector2(ShakeX, 0);
                if (ShakeX < 0)
                {
                    ShakeX *= ShakeYSpeed;
                }
                ShakeX = -ShakeX;

                transform.Translate(vecMove, Space.Self);
                if(ShakeX < 0.01f && ShakeX > -0.01f)
                {
                    ShakeX = 0;
                }
            }
        }
    }

    void RestartKolonna()
    {
        nowStep = 0;
        Destroy(colorObject);
        hitTimer = 0;
        StartCoroutine(WaitForRestart());
    }

    /// <summary>
    /// While ifUsable is false, TakeDamage ignores all hits. After one second a fresh first marker
    /// appears with no timer running.
    /// </summary>
    IEnumerator WaitForRestart()
    {
        ifUsable = false;
        yield return new WaitForSeconds(1);
        ifUsable = true;
        ShowOneColor(false);
        yield return 0;
    }

    void ShowOneColor(bool someBool = true)
    {
        Destroy(colorObject);

        if (someBool)
        {
            hitTimer = hitTime;
        }
        // A pick equal to nowColor moves to the next list position, wrapping around. With all
        // three colours enabled, list positions equal colour codes, so the same colour never shows
        // twice in a row.
        int colorIndex = UnityEngine.Random.Range(0, colonColors.Count);
        if (nowColor == colorIndex)
        {
            colorIndex++;
            if(colorIndex == colonColors.Count)
            {
                colorIndex = 0;
            }
        }
        nowColor = (int)colonColors[colorIndex];
        GameObject colorPrefab = treeColors[nowColor];

        colorObject = Instantiate(colorPrefab, colorPoints[nowStep].position, colorPrefab.transform.rotation);
        // The marker is parented to the column, so it moves with the shake.
        colorObject.transform.SetParent(this.transform); ;

    }

    void SetEnd()
    {
        ifUsable = false;
        this.ActionAfterDeath();
    }

    public void ActionAfterDeath()
    {
        AfterDeathActions = GetComponents<ActionAfter>();
        foreach (ActionAfter action in AfterDeathActions)
        {
            action.DoIt();
        }
    }

    public void DoSomeWhenHit()
    {
        transform.position = basePos;
        ShakeX = 0.2f;
    }
}
