/*
 * Moves one boss hand through idle drift, a slam toward the player, a sweeping line attack, a
 * landing and a return home, and reports to BossController. BossController calls the public
 * actions. Each action sets one state flag, records start and target, and splits the xz distance
 * into stepVec per unit of stepsAll. Update then moves stepVec times steps each frame and spends
 * steps from stepsAll, so the way steps grows sets the speed curve. Animation events through
 * DoSomeAnimaEvent open the damage window, start the slash, spawn effects and end attacks, after
 * which the hand heads home.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Hand : MonoBehaviour
{
    public BossController baseBoss;
    public Animator anima;

    /// <summary>
    /// 1 or -1. It sets the sweep direction along x, is copied to the hit box, and tells
    /// BossController which side the hand is on.
    /// </summary>
    public int toRight=1;

    /// <summary>
    /// True from DoOneHit until the next action clears it; GetDamage uses it to pick the hand for
    /// the QTE.
    /// </summary>
    public bool ifOneHit { get; set; }
    private Vector3 idlePos;
    private Vector3 basePos;
    private Vector3 posToHit;
    private Vector3 baseDistanse;
    private Vector3 stepVec;
    /// <summary>
    /// Remaining movement budget; a move ends when Update brings it to 0.
    /// </summary>
    public float stepsAll = 200;
    /// <summary>
    /// Budget spent per frame, multiplied by stepVec to give the distance moved.
    /// </summary>
    public float steps = 1;
    private bool ifToIdle;
    private bool ifNowIdle;
    private bool ifToOnGround;
    private bool ifLineHit;
    private bool ifLineHitHorisontal;
    public Transform lineMovePos;
    public HitBox hitBox;
    public GameObject Bomb;

    public bool isDead { get; set; }

    /// <summary>
    /// Damage collider, enabled only between the StartHandOneHitIdle and EndHandOneHitIdle events.
    /// </summary>
    private BoxCollider hpCollider;
    private Vector3 newPos;
    private Vector3 startPos;

    public GameObject hitHorVfx;
    private GameObject hitHorVfx_obj;
    public Transform p_horHit;
    public GameObject hitHorMoveVfx;
    private GameObject hitHorMoveVfx_obj;
    public Transform p_hor;

    private float smoothTime = 1f;
    private float maxSpeed = 30f;
    private Vector3 velocity = Vector3.zero;

    void Start()
    {
        isDead = false;
        ifOneHit = false;
        hpCollider = GetComponent<BoxCollider>();
        hpCollider.enabled = false;
        // World-space home that GoToIdle returns to; idle drift instead works around startPos in
        // local space.
        idlePos = transform.position;
        hitBox.toRight=toRight;
        startPos = transform.localPosition;
        ifNowIdle = true;
        SetNewDriftPosition();
    }

    public void DoOneHit()
    {
        if (isDead)
            return;
        steps = 1;
        stepsAll = 200;
        statesToFalse();
        ifNowIdle = false;
        ifOneHit = true;
        basePos = transform.position;
        // Aims 0.8 units past the player along z, with up to 0.1 of random x offset.
        posToHit = GameManager.Instance.Player.transform.position+Vector3.forward*0.8f+Vector3.right*Random.Range(-0.1f,0.1f);
        baseDistanse = posToHit - basePos;
        // y is dropped, so moves stay in the horizontal plane. Example: 10 units of x over a
        // budget of 200 gives 0.05 per budget unit.
        stepVec = new Vector3(baseDistanse.x / stepsAll, 0, baseDistanse.z / stepsAll);
        anima.SetTrigger("HandOneHit");
    }

    public void DoLineHit()
    {
        if (isDead)
            return;
        steps = 1;
        stepsAll = 300;
        statesToFalse();
        ifNowIdle = false;
        ifLineHit = true;
        basePos = transform.position;
        // Lines up on the player's row, taking x from lineMovePos and z from the player.
        posToHit = new Vector3(lineMovePos.position.x,
                                 0, GameManager.Instance.Player.transform.position.z);
        baseDistanse = posToHit - basePos;
        stepVec = new Vector3(baseDistanse.x / stepsAll, 0, baseDistanse.z / stepsAll);
        anima.SetTrigger("HandHorHit");
    }

    private void DoLineHitHorisontal()
    {
        if (isDead)
            return;
        steps = 1;
        stepsAll = 200;
        statesToFalse();
        ifNowIdle = false;
        ifLineHit = true;
        ifLineHitHorisontal = true;
        basePos = transform.position;
        // Sweeps 15.5 units along x in the toRight direction; started by the StartSlashLine event.
        posToHit = basePos + Vector3.right * 15.5f * toRight;
        baseDistanse = posToHit - basePos;
        stepVec = new Vector3(baseDistanse.x / stepsAll, 0, baseDistanse.z / stepsAll);
    }

    public void GoToIdle()
    {
        if (isDead)
            return;
        // A constant 2 per frame means the 200-budget return takes 100 frames.
        steps = 2;
        stepsAll = 200;
        statesToFalse();
        ifToIdle = true;
        ifNowIdle = true;
        basePos = transform.position;
        posToHit = idlePos;
        baseDistanse = posToHit - basePos;
        stepVec = new Vector3(baseDistanse.x / stepsAll, 0, baseDistanse.z / stepsAll);
    }

    public void GoToOnGround()
    {
        steps = 1;
        stepsAll = 200;
        statesToFalse();
        ifNowIdle = false;
        ifToOnGround = true;
        basePos = transform.position;
        posToHit = GameManager.Instance.Player.transform.position;
        baseDistanse = posToHit - basePos;
        stepVec = new Vector3(baseDistanse.x / stepsAll, 0, baseDistanse.z / stepsAll);
        anima.SetTrigger("HandOneHit");
    }

    /// <summary>
    /// Clears every movement flag except ifNowIdle, so only the flag set afterwards drives Update.
    /// </summary>
    void statesToFalse()
    {
        ifLineHit = false;
        ifLineHitHorisontal = false;
        ifOneHit = false;
        ifToIdle = false;
        ifToOnGround = false;
    }

    void Update()
    {
        if (isDead)
            return;

        // Drifts toward a random nearby local point and picks a new one within 0.2 of it. This
        // also runs during the return home, since GoToIdle keeps ifNowIdle set.
        if (ifNowIdle)
        {
            if ((transform.localPosition - newPos).magnitude < 0.2f)
                SetNewDriftPosition();
            transform.localPosition = Vector3.SmoothDamp(transform.localPosition, newPos, ref velocity, smoothTime, maxSpeed);
        }

        // Moves a fixed amount per frame rather than per second. On arrival, EndOfIdle lets the
        // boss pick the next attack.
        if (ifToIdle)
        {
            if (steps <= 1)
                steps = 1;
            transform.position += stepVec * steps;
            stepsAll -= steps;
            if (stepsAll <= 0)
            {
                statesToFalse();
                baseBoss.EndOfIdle();
            }
        }
        else
        if (ifOneHit)
        {
            if (stepsAll > 0)
            {
                // Trims the last step to what is left, so the hand lands exactly on target.
                // Example: with 200 and steps rising 1, 2, 3, 10 remain after 19 frames, so frame
                // 20 moves 10 instead of 20.
                if ((stepsAll - steps) < 0)
                    steps = steps + (stepsAll - steps);
                transform.position += stepVec * steps;
                stepsAll -= steps;
                steps += 1;
            }
        }
        else
        if (ifToOnGround)
        {
            if (stepsAll > 0)
            {
                if ((stepsAll - steps) < 0)
                    steps = steps + (stepsAll - steps);
                transform.position += stepVec * steps;
                stepsAll -= steps;
                steps += 1;
            }
        }
        else
        if (ifLineHit)
        {
            // Line moves accelerate geometrically: steps grows by ×1.4 per frame for the sweep and
            // ×1.2 for the approach to the player's row.
            if ((stepsAll - steps) < 0)
                steps = steps + (stepsAll - steps);
            if (ifLineHitHorisontal)
            {
                if (stepsAll > 0)
                {
                    transform.position += stepVec * steps;
                    stepsAll -= steps;
                    steps *= 1.4f;
                }
            }
            else
            {
                if (stepsAll > 0)
                {
                    transform.position += stepVec * steps;
                    stepsAll -= steps;
                    steps *= 1.2f;
                }
            }
        }
    }

    public void DoDeath()
    {
        hpCollider.enabled = false;
        isDead = true;
        anima.SetBool("DoDeath", true);
    }

    public void DisableHpColliders()
    {
        hpCollider.enabled = false;
    }

    /// <summary>
    /// Called by animation events by name; unknown names do nothing.
    /// </summary>
    public void DoSomeAnimaEvent(string someAnimaEvent)
    {
        switch (someAnimaEvent)
        {
            case "StartHandOneHitIdle":
                hpCollider.enabled = true;
                break;
            case "EndHandOneHitIdle":
                hpCollider.enabled = false;
                break;
            // Ends the slam: closes the damage window, reports to the boss, then heads home, which
            // also clears ifOneHit.
            case "EndOneHitAll":
                hpCollider.enabled = false;
                baseBoss.EndOneHitAll(toRight==1);
                GoToIdle();
                break;
            // Lets the boss run its glitch and phase QTE, then hides this hand.
            case "AfterDeath":
                baseBoss.DoGlichAfterHandDeath();
                gameObject.SetActive(false);
                break;
            case "AddHitHor":
                AddParticleHitHorDust();
                break;
            case "RemoveMoveDust":
                RemoveParticleMoveDust();
                break;
            case "StartSlashLine":
                DoLineHitHorisontal();
                AddParticleMoveDust();
                break;
            case "EndSlashLine":
                baseBoss.EndOfLine(toRight == 1);
                RemoveParticleMoveDust();
                GoToIdle();
                break;
            case "HitBoxStart":
                hitBox.StartHit();
                break;
            case "HitBoxEnd":
                hitBox.EndHit();
                break;
            case "HitBoxOneStart":
                // Drops the Bomb at the hand's position on the ground plane, at y 0.
                Vector3 pos = transform.position;
                pos.y = 0;
                Instantiate(Bomb, pos, new Quaternion(0, 0, 0, 0));
                break;
            case "AddShake":
                GameManager.Instance.Camera.addShake("redHit");
                break;
        }
    }

    private void AddParticleHitHorDust()
    {
        hitHorVfx_obj = Instantiate(hitHorVfx, p_horHit.position, hitHorVfx.transform.rotation);
    }

    private void AddParticleMoveDust()
    {
        hitHorMoveVfx_obj = Instantiate(hitHorMoveVfx, p_hor.position, hitHorMoveVfx.transform.rotation);
        hitHorMoveVfx_obj.transform.SetParent(transform);
    }

    /// <summary>
    /// Detaches the dust so it no longer follows the hand, then destroys it 1.7 seconds later.
    /// </summary>
    private void RemoveParticleMoveDust()
    {
        hitHorMoveVfx_obj.transform.SetParent(GameManager.Instance.transform.parent);
        StartCoroutine(WaitForRemoveParticle(hitHorMoveVfx_obj));
    }

    IEnumerator WaitForRemoveParticle(GameObject dust)
    {
        yield return new WaitForSeconds(1.7f);
        Destroy(dust);
    }

    private void SetNewDriftPosition()
    {
        // Picks a new drift target 0.1 to 0.7 units from startPos in a random xz direction, with a
        // random smoothing time and speed cap.
        smoothTime = Random.Range(0.1f, 0.3f);
        maxSpeed = Random.Range(1f, 2f);
        float randDir = Random.Range(0, 360);
        newPos = (Quaternion.Euler(0, randDir, 0) * new Vector3(Random.Range(0.1f, 0.7f), 0, 0));
        newPos += startPos;
    }
}
