/*
 * Drives the player character. InputController feeds it movement through Move and dash requests
 * through Dash, which it turns into Rigidbody velocity, sprite flipping, animator parameters and
 * coroutine-driven dashes. State is shared through CharacterBehaviorState flags that this class,
 * the melee code and the input code all read and write, so flags such as Dashing, CanMoveFreely,
 * IsClue and InDialogueZone gate most methods. Knockback lives in ImpulseForce, which setVelocity
 * adds to the walking velocity and LateUpdate decays every frame. A short raycast,
 * CheckWallInStep, stops steps, dashes and the run animation at walls.
 */
using System.Collections;
using UnityEngine;

public class PlayerCotroller : MonoBehaviour
{
    /// <summary>
    /// Reference frame length: clcTime = deltaTime / this is 1 for a frame this long and 2 for one
    /// twice as long, so per-frame factors stay about the same per second.
    /// </summary>
    const float flConstantForTimeDelta = 0.01656635f;

    public CapsuleCollider m_Capsule { get; set; }

    public RuntimeAnimatorController animatorDream;
    public RuntimeAnimatorController animatorRW;

    public GameObject dustParticles;
    public GameObject shadowRW;
    public GameObject shadowDream;
    public GameObject longlight;
    public SpriteRenderer spotLight;
    public GameObject dashEffectObj;
    public GameObject dashPointEffectObj;

    public LayerMask CollisionWallMask;
    public Rigidbody m_Rigidbody;
    public Animator m_Animator;
    public GameObject player_obj;
    public CharacterBehaviorState BehaviorState;
    public HealthPlayer _HealthPlayer;
    public CharacterBehaviorParameters BehaviorParameters;
    Vector3 m_GroundNormal;
    /// <summary>
    /// Share of ImpulseForce kept per reference frame in LateUpdate; for example 0.9 keeps 90
    /// percent.
    /// </summary>
    public float ImpulseForceKoef;
    /// <summary>
    /// Knockback or dash push, added to the walking velocity in setVelocity; its y part is never
    /// used for movement.
    /// </summary>
    Vector3 ImpulseForce = Vector3.zero;
    /// <summary>
    /// Stun clock: CantThinkTimer counts up while IsGettingDemage, and the hit ends when it passes
    /// CantThinkPowerTime, which addShock sets.
    /// </summary>
    float CantThinkTimer = 0;
    float CantThinkPowerTime = 1f;
    /// <summary>
    /// Time left to chain another dash before dashCounter resets; refilled to 0.5 s on every
    /// dashing frame.
    /// </summary>
    float betveenDashTimer = 0.5f;
    public Vector3 m_Move; //текущее нормализованное дв. персонажа. нужно для надежности дага если WSAD не угадает
    public CharacterMelee _melee;

    float AnimaLocalY;

    /// <summary>
    /// Dashes in the current chain; Boost compares it to GameManager.levelOf_Dash to decide on a
    /// cooldown.
    /// </summary>
    int dashCounter;

    /// <summary>
    /// Seconds of continuous walking since the last footstep sound.
    /// </summary>
    float runningTimer;

    #region post images

    /// <summary>
    /// Working slot for the after-image prefab chosen in AddPostImages; it keeps its last value
    /// when no direction matches.
    /// </summary>
    GameObject postImage;
    public GameObject postImage_r;
    public GameObject postImage_l;
    public GameObject postImage_up;
    public GameObject postImage_d;

    #endregion


    private void Awake()
    {
        // Registers itself as GameManager's player so InputController.Start can find it; this has
        // to happen in Awake.
        GameManager.Instance.Player = this;
        BehaviorState = GetComponent<CharacterBehaviorState>();
        _HealthPlayer = GetComponent<HealthPlayer>();
        BehaviorState.Initialize();
        m_Rigidbody = GetComponent<Rigidbody>();
        m_Capsule = GetComponent<CapsuleCollider>();
        AnimaLocalY = player_obj.transform.localPosition.y;
        // Height and all rotations are frozen, so the body only slides on the XZ plane; code that
        // moves the transform also forces y to 0.
        m_Rigidbody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;

        // Starts in the dream skin with the long light off.
        ChangeSkin(true);
        TurnLongLight(false);

    }

    public void DoDeath()
    {
        // Guards against a second death call, so the sound and GameManager.DoDeath run once.
        if (BehaviorState.IsDead)
        {
            return;
        }

        SoundManager.Instance.PlaySoundByName("snd_ggDeath", transform.position);
        _melee.resetAttackState();
        // Physics is switched off so nothing moves the body; Reboot reverses these three settings.
        m_Rigidbody.useGravity = false;
        m_Rigidbody.velocity = Vector3.zero;
        m_Rigidbody.isKinematic = true;
        // Initialize runs before IsDead is set, so the death flag survives the reset.
        BehaviorState.Initialize();
        BehaviorState.IsDead = true;
        GameManager.Instance.DoDeath();

        m_Animator.SetTrigger("DoDeath");


    }

    private void Update()
    {
    }

    private void LateUpdate()
    {
        if (BehaviorState.IsDead)
        {
            return;
        }

        // Dialogue freezes the body and drops knockback every frame.
        if (BehaviorState.InDialogueZone)
        {
            ImpulseForce = Vector3.zero;
            m_Rigidbody.velocity = Vector3.zero;
        }



        // While a dash runs, the chain window is refilled to 0.5 s; after it ends the window
        // counts down, and once below zero dashCounter returns to 0. For example, a second dash
        // 0.3 s after the first ends continues the chain, while one after 0.6 s starts a new
        // chain.
        if (!BehaviorState.Dashing)
        {
            if (dashCounter > 0)
            {
                if (betveenDashTimer < 0)
                {
                    dashCounter = 0;
                }
                else
                {
                    betveenDashTimer -= Time.deltaTime;
                }


            }

        }
        else
        {

            betveenDashTimer = 0.5f;
        }

        // After CantThinkPowerTime of being hurt, damage and shock clear and movement returns.
        // CantThinkPowerTime is then set to 0, so a later hit without addShock ends on the first
        // frame the timer is above 0.
        if (BehaviorState.IsGettingDemage)
        {

            CantThinkTimer += Time.deltaTime;
            if (CantThinkTimer > CantThinkPowerTime)
            {
                BehaviorState.IsGettingDemage = false;
                BehaviorState.IsShocked = false;
                BehaviorState.CanMoveFreely = true;
                CantThinkTimer = 0;
                CantThinkPowerTime = 0f;
            }

        }


        // Impulse decays by (1 - k) per reference frame, scaled by clcTime. With ImpulseForceKoef
        // 0.9, a frame with clcTime 1 keeps 90 percent and one with clcTime 2 keeps 80 percent.
        float clcTime = Time.deltaTime / flConstantForTimeDelta;
        //ч-ть этого выражения должна быть равна 1 при Time.deltaTime равном 1/60f
        ImpulseForce.x *= (1f - (1f - ImpulseForceKoef) * clcTime);
        ImpulseForce.z *= (1f - (1f - ImpulseForceKoef) * clcTime);
        // The animator is updated before the clue handling, so that block's early return does not
        // skip it.
        UpdateAnimator();

        //обработка ситуации, когда герой на нужном расстоянии от цели.
        //тогда он глянет куда мы указываем и после задержки продолжит движение
        if (BehaviorState.IsClue)
        {
            // Clue pause: clueTimer counts down while the body is held still; when it runs out,
            // movement resumes unless the hero is shocked.
            BehaviorState.clueTimer -= Time.deltaTime;
            
            if (BehaviorState.clueTimer <= 0)
            {
                BehaviorState.IsClue = false;
                if (!BehaviorState.IsShocked)
                {
                    BehaviorState.CanMoveFreely = true;
                }

                return;
            }
            ImpulseForce = Vector3.zero;
            m_Rigidbody.velocity = Vector3.zero;
        }


    }


    private void UpdateAnimator()
    {

        if (BehaviorState.IsDead)
        {
            return;
        }

        // Uses the world-space direction stored by the last Move call, not the Rigidbody velocity.
        float m_MoveX = Mathf.Abs(m_Move.x);
        float m_MoveZ = m_Move.z;
        //forward/backwards

        if (m_MoveX < Mathf.Abs(m_MoveZ))
        {
            // VerticalMove is ±1 only when the z part dominates; for example (0.3, 0, -0.9) gives
            // -1 and (0.7, 0, 0.7) gives 0. z cannot be zero in this branch, so Mathf.Sign never
            // sees 0.
            BehaviorState.VerticalMove = Mathf.FloorToInt(Mathf.Sign(m_MoveZ));
        }
        else
        {
            BehaviorState.VerticalMove = 0;
        }

        BehaviorState.stayNoMove = false;

        // A wall within the short probe (at least 0.3 units, since m_Move * 0.21 is shorter) keeps
        // the idle animation.
        if (CheckWallInStep(m_Move * 0.21f) != Vector3.zero)
        {
            BehaviorState.stayNoMove = true;
        }

        if (BehaviorState.IsClue)
        {
            BehaviorState.stayNoMove = true;
        }

        if (!BehaviorState.stayNoMove)
        {
            // Speed uses only the x velocity, so pure z movement reports 0 speed.
            m_Animator.SetFloat("Speed", Mathf.Abs(m_Rigidbody.velocity.x));
            m_Animator.SetBool("Running", BehaviorState.Running);
        }
        else
        {
            m_Animator.SetFloat("Speed", 0);
            m_Animator.SetBool("Running", false);
        }
        m_Animator.SetBool("Dashing", BehaviorState.Dashing);
        m_Animator.SetBool("IsShocked", BehaviorState.IsShocked);
        m_Animator.SetBool("MeleeAttacking", BehaviorState.MeleeAttacking);
        m_Animator.SetBool("MagicAttacking", BehaviorState.MagicAttacking);
        m_Animator.SetBool("MagicTargeting", BehaviorState.MagicTargeting);
        m_Animator.SetBool("Kicking", BehaviorState.Kicking);
        m_Animator.SetInteger("ComboNum", BehaviorState.ComboNum);
        // ButNum comes from the melee component rather than from the behavior state.
        m_Animator.SetInteger("ButNum", _melee.nowButNum);
        m_Animator.SetBool("IsGettingDemage", BehaviorState.IsGettingDemage);

        // During an attack, VerticalMove is sent only on the frame a new attack starts, so the
        // attack keeps its up or down variant until the next one.
        if (!BehaviorState.MeleeAttacking)
        {
            m_Animator.SetInteger("VerticalMove", BehaviorState.VerticalMove);
        }
        else
        {
            if (BehaviorState.isStartNewAttack)
            {
                BehaviorState.isStartNewAttack = false;
                m_Animator.SetInteger("VerticalMove", BehaviorState.VerticalMove);
            }
        }



    }

    public void Move(Vector3 move)
    {

        if (BehaviorState.IsDead)
        {
            return;
        }



        // A dash with locked movement ignores input, since Boost is moving the body.
        if (BehaviorState.Dashing && !BehaviorState.CanMoveFreely)
        {
            return;
        }

        float clcTime = Time.deltaTime / flConstantForTimeDelta;
        //ч-ть этого выражения должна быть равна 1 при Time.deltaTime равном 1/60f


        move.Normalize();

        // Input is dropped in dialogue, while hurt and while shocked. Knockback is cleared in
        // those states except while hurt, so a hit still pushes the hero.
        if (BehaviorState.InDialogueZone || BehaviorState.IsGettingDemage || BehaviorState.IsShocked)
        {
            if (!BehaviorState.IsGettingDemage)
            {
                ImpulseForce = Vector3.zero;
            }

            move = Vector3.zero;

        }

        // m_Move keeps the normalized world direction for addImpulse and UpdateAnimator before
        // move is turned into local space.
        m_Move = move;
        move = transform.InverseTransformDirection(move);


        // Locked movement or a clue zeroes velocity, but setVelocity then adds ImpulseForce back,
        // so knockback still moves the body. During a clue the sprite still turns to face the
        // input.
        if (!BehaviorState.CanMoveFreely || BehaviorState.IsClue)
        {
            m_Rigidbody.velocity = new Vector3(0f, 0f, 0f);
            setVelocity(Vector3.zero);
            if (BehaviorState.IsClue)
            {
                Flip(move.x);
            }
            return;
        }

        // Running is forced true while dashing; when walking, setVelocity sets it again from the
        // actual velocity.
        if (BehaviorState.Dashing)
        {
            BehaviorState.Running = true;
        }
        else
        {
            BehaviorState.Running = false;
        }

        // Attacks, kicks and wall contact stop walking and leave only the impulse; during a dash
        // no velocity is set here.
        if (!(BehaviorState.MeleeAttacking || BehaviorState.MagicAttacking || BehaviorState.Kicking) && !BehaviorState.stayNoMove)
        {
            if (!BehaviorState.Dashing)
            {

                setVelocity(move);
            }


        }
        else
        {
            setVelocity(Vector3.zero);
        }



    }

    public void addImpulseFromEnemy(Vector3 someVec , float attackNum = 0)
    {
        // Replaces the current impulse instead of adding to it; LateUpdate then decays it.
        ImpulseForce = someVec;
       
    }

    public void addImpulse(float someFloat)
    {
        // With no input, the push goes toward GameManager.TargetVector, and m_Move is overwritten
        // with it. For example, m_Move (1,0,0) and 5 give an impulse of (5,0,0).
        if (m_Move == Vector3.zero)
        {
            m_Move = GameManager.Instance.TargetVector;
        }
        ImpulseForce = m_Move * someFloat;
    }

    public void addShock(float _stanTime)
    {
        // Cancels the current attack and sets the stun length that LateUpdate counts against.
        _melee.resetAttackState();
        BehaviorState.IsGettingDemage = true;
        BehaviorState.IsShocked = true;
        CantThinkPowerTime = _stanTime;


    }

    /// <summary>
    /// The step's x is mirrored by this object's x scale. Only x is applied, and y is forced to 0.
    /// A wall hit snaps the hero to the hit point, on the ground (the ray is cast 0.2 up).
    /// </summary>
    public void AddStep(Vector3 someVec)
    {
        someVec.x *= Mathf.Sign(transform.localScale.x);
        Vector3 HitVector = CheckWallInStep(someVec);
        if (HitVector != Vector3.zero)
        {
            gameObject.transform.position = new Vector3(HitVector.x, 0, HitVector.z);
        }
        else
        {
            gameObject.transform.position = new Vector3(gameObject.transform.position.x + someVec.x, 0, gameObject.transform.position.z);
        }

    }

    private Vector3 CheckWallInStep(Vector3 someVec)
    {
       
            RaycastHit hitInfo;
        // The probe is as long as the step but never shorter than 0.3; a 0.1 step probes 0.3
        // units, a 0.5 step probes 0.5.
        float someReach = 0.3f;
        if (someVec.magnitude > someReach)
        {
            someReach = someVec.magnitude;
        }

        Debug.DrawLine(transform.position + Vector3.up * 0.2f, transform.position + Vector3.up * 0.2f + someVec.normalized * someReach);
        // The ray starts 0.2 above the position and only hits layers in CollisionWallMask; the hit
        // point is returned, and Vector3.zero means no wall.
        if (Physics.Raycast(transform.position + Vector3.up * 0.2f, someVec, out hitInfo, someReach, CollisionWallMask.value))
        {
            return hitInfo.point;
        }

        return Vector3.zero;
       

    }

    //Вызывается из FixedUpdate для перемещения перса
    public void setVelocity(Vector3 move)
    {
        if (BehaviorState.IsDead)
        {
            return;
        }

        // Skipped when no time passes, such as at timeScale 0, so the velocity is left unchanged.
        if (Time.deltaTime >0)
        {

            // Walking velocity is speed times frame time; for example move (1,0,0), MovementSpeed
            // 210 and deltaTime 0.02 give 4.2 on x. The z part is then scaled by vertSpeedKoef.
            Vector3 PreVelocity = move * BehaviorParameters.MovementSpeed * Time.deltaTime;
            // Facing uses input plus knockback, so a strong push can turn the sprite.
            Flip(move.x + ImpulseForce.x);
            PreVelocity.y = 0;
            PreVelocity.z *= BehaviorParameters.vertSpeedKoef;
            if (PreVelocity.x != 0 || PreVelocity.z != 0)
            {
                BehaviorState.Running = true;
                // A footstep sound plays after each 0.35 s of continuous walking; stopping resets
                // the count.
                if (runningTimer >= 0.35f)
                {
                    SoundManager.Instance.PlaySoundByName("snd_ggRun", transform.position);
                    runningTimer = 0;
                }
                runningTimer += Time.deltaTime;
            }
            else
            {
                runningTimer = 0;
            }

            PreVelocity.x += ImpulseForce.x;
            PreVelocity.z += ImpulseForce.z;
            ImpulseForce.y = 0;


            // Velocity is assigned, not added, so each call replaces whatever velocity the
            // Rigidbody had.
            m_Rigidbody.velocity = PreVelocity;
        }
    }

    //Суть в том, что мы не можем присвоить Scale.x напрмую, но можем расчитать новый Scale.x
    //вот он и расчитывает.
    private void Flip(float someN)
    {
        // Values within 0.1 of zero keep the current facing, so a near-centred input does not flip
        // the sprite back and forth. Only the sign of the x scale changes; its size is kept.
        if (Mathf.Abs(someN) > 0.1f)
        {
            player_obj.transform.localScale = new Vector3(Mathf.Sign(someN) * Mathf.Abs(player_obj.transform.localScale.x),
                                                          player_obj.transform.localScale.y,
                                                          player_obj.transform.localScale.z);
        }

    }

 
    public void DashInCombo(Vector3 someMove)
    {
        // Combo dash: pushes by DashForce through addImpulse as well as the Boost steps, and skips
        // the CanDash, wall and state checks that Dash makes.
        SoundManager.Instance.PlaySoundByName("snd_ggDash", transform.position);
        BehaviorState.Dashing = true;
        addImpulse(BehaviorParameters.DashForce);
        StartCoroutine(Boost(BehaviorParameters.DashDuration, someMove.normalized, "dash"));
    }

    public void Dash(Vector3 someMove)
    {
        if (BehaviorState.IsDead)
        {
            return;
        }

        // Blocked only when movement is locked and the hero is not being hurt, so a dash can break
        // out of a hit.
        if (!BehaviorState.CanMoveFreely & !BehaviorState.IsGettingDemage)
        {
            return;
        }

        if (!BehaviorState.canPressBut)
        {
            return;
        }

        if (BehaviorState.IsClue)
        {
            return;
        }

        if (BehaviorState.CanDash)
        {
            // Refuses to start facing a wall within 1 unit, since the normalized direction sets
            // the probe length to 1.
            Vector3 HitVector = CheckWallInStep(someMove.normalized);
            if (HitVector != Vector3.zero)
            {
                return;
            }
            // Starting a dash cancels the current attack; CanDash stays false until Boost
            // finishes.
            _melee.resetAttackState();
            SoundManager.Instance.PlaySoundByName("snd_ggDash", transform.position);
            BehaviorState.Dashing = true;
            BehaviorState.CanDash = false;
            Instantiate(dashPointEffectObj, transform.position, Quaternion.identity);

            StartCoroutine(Boost(BehaviorParameters.DashDuration, someMove.normalized, "dash"));
        }
    }


    IEnumerator Boost(float boostDuration, Vector3 someVec, string name)
    {
        float time = 0.0f;

        int postImNum = 0;
        // After-images are spaced by a third of the dash; with boostDuration 0.3, one appears on
        // the first frame and others after 0.1 s and 0.2 s.
        float postImInterval = boostDuration / 3;

        // If Dashing is already false, no movement happens, but the end-of-dash bookkeeping below
        // still runs.
        if (BehaviorState.Dashing)
        {
            while (boostDuration > time)
            {
                time += Time.deltaTime;

                // Each frame moves DashForce units per reference frame, scaled by deltaTime over
                // flConstantForTimeDelta, so distance per second stays about the same at any frame
                // rate.
                Vector3 someNewStep = someVec * (BehaviorParameters.DashForce * Time.deltaTime / flConstantForTimeDelta);

                gameObject.transform.position = new Vector3(gameObject.transform.position.x, 0, gameObject.transform.position.z);

                if (time > postImInterval * postImNum)
                {

                    AddPostImages(postImNum, someVec);
                    postImNum++;
                }


                // A wall ahead ends the dash; during the XXA or BBA combo it also triggers magic 1
                // or 2.
                Vector3 HitVector = CheckWallInStep(someNewStep);
                if (HitVector != Vector3.zero)
                {
                    if (_melee.combosRuleNow == "XXA")
                    {
                        _melee.magicNowNum = 1;
                        _melee.addMagic();
                    }
                    else if (_melee.combosRuleNow == "BBA")
                    {
                        _melee.magicNowNum = 2;
                        _melee.addMagic();
                    }
                    BehaviorState.Dashing = false;
                    boostDuration = 0;
                }
                else
                {
                    gameObject.transform.position += someNewStep;
                }
                // Waits one frame before the next step.
                yield return 0;
            }
        }
        // Only boosts named "dash" update the chain and movement flags.
        if (name == "dash")
        {
            dashCounter++;
           
            m_Rigidbody.velocity = Vector3.zero;
            BehaviorState.CanMoveFreely = false;
            BehaviorState.Dashing = false;
            // The cooldown comes once the chain reaches levelOf_Dash. With levelOf_Dash 2, the
            // first dash gives CanDash back at once and the second waits DashCooldown; LateUpdate
            // resets the count after 0.5 s without dashing.
            if (dashCounter == GameManager.Instance.levelOf_Dash)
            {
                BehaviorState.CanMoveFreely = true;
                dashCounter = 0;
                yield return new WaitForSeconds(BehaviorParameters.DashCooldown);
                BehaviorState.CanDash = true;
            }
            else
            {
                BehaviorState.CanMoveFreely = true;
                BehaviorState.CanDash = true;
            }


        }
    }

    void AddPostImages(int someImgNum, Vector3 someWay)
    {
        // Exact forward or back picks the vertical images; any other direction picks by the sign
        // of x, so diagonals use left or right. A zero x with no exact match keeps the previous
        // prefab.
        if (someWay.normalized == Vector3.forward)
        {
            postImage = postImage_up;
        }
        else if (someWay.normalized == Vector3.back)
        {
            postImage = postImage_d;
        }

        else if (someWay.x > 0)
        {

            postImage = postImage_r;
        }
        else if (someWay.x < 0)
        {

            postImage = postImage_l;
        }

        GameObject newPostIm = Instantiate(postImage, transform.position, postImage.transform.localRotation);
        // Alpha rises from 0.5 by 0.1 per image, with the index capped at 6; image 0 gets 0.5 and
        // image 2 gets 0.7.
        if (someImgNum > 5)
        {
            someImgNum = 6;
        }
        newPostIm.GetComponent<PostImage>().SetAlpha(0.5f + 0.1f * someImgNum);
    }



    #region emotions
    public void HideDust(bool someBool)
    {
        dustParticles.SetActive(!someBool);
    }

    public void HideAll(bool someBool)
    {
        // Hiding turns off dust and both shadows; showing again only reactivates the animator
        // object, leaving dust and shadows off until ChangeSkin runs.
        if (someBool)
        {
            dustParticles.SetActive(false);
            shadowRW.SetActive(false);
            shadowDream.SetActive(false);
        }
        m_Animator.gameObject.SetActive(!someBool);

        
    }

    public void ChangeSkin(bool someBool)
    {
        Vector3 chPos = m_Animator.gameObject.transform.localPosition;
        // true selects the dream skin (its sprite offset, animator, dust and shadow) at speed 210;
        // false selects the real-world skin at speed 115. The speed is written into the shared
        // BehaviorParameters, which setVelocity reads.
        if (someBool)
        {
            m_Animator.gameObject.SetActive(true);
            chPos.z = -1.17f;
            m_Animator.gameObject.transform.localPosition = chPos;
            m_Animator.runtimeAnimatorController = animatorDream;
            dustParticles.SetActive(true);
            shadowRW.SetActive(false);
            shadowDream.SetActive(true);
            BehaviorParameters.MovementSpeed = 210f;
        }
        else
        {
            chPos.z = -0.57f;
            m_Animator.gameObject.transform.localPosition = chPos;
            m_Animator.runtimeAnimatorController = animatorRW;
            dustParticles.SetActive(false);
            shadowRW.SetActive(true);
            shadowDream.SetActive(false);
            BehaviorParameters.MovementSpeed = 115f;
        }
    }

    public void OnConversationStart(Transform actor)
    {
        // InDialogueZone stops Move and makes InputController return before combat.
        BehaviorState.InDialogueZone = true;
    }

    public void OnConversationEnd(Transform actor = null)
    {
        BehaviorState.InDialogueZone = false;
    }

    public void RebootStates()
    {
        BehaviorState.Initialize();

    }

    public void Reboot()
    {
        BehaviorState.Initialize();
        _HealthPlayer.Reboot();
        // Undoes the physics changes DoDeath made.
        m_Rigidbody.useGravity = true;
        m_Rigidbody.velocity = Vector3.zero;
        m_Rigidbody.isKinematic = false;
        m_Animator.SetTrigger("Reboot");

    }

    public void TurnLongLight(bool someBool)
    {
        longlight.SetActive(someBool);
        // With the long light off, the spotlight drops to 0.4 alpha.
        if (someBool)
        {
            spotLight.color = Color.white;
        }
        else
        {
            spotLight.color = new Color(1f, 1f, 1f, 0.4f);
        }
    }

    public void StartUpgradeGetAnima(bool someBool, bool someIfGetEnd = false)
    {

        // false with someIfGetEnd plays the fly animation and frees the hero after 3.4 s; false
        // alone frees at once; true starts the get animation. Freeing clears InDialogueZone, which
        // gives control back.
        if (someBool == false)
        {
            if (someIfGetEnd)
            {
                m_Animator.SetBool("UpgradeGetFly", true);
                StartCoroutine(EndUpgradeGetAnima());
            }
            else
            {
                BehaviorState.InDialogueZone = false;
                m_Animator.SetBool("UpgradeGet", false);
                m_Animator.SetBool("UpgradeGetFly", false);
            }
           
        }
        else
        {
            m_Animator.SetBool("UpgradeGet", someBool);
            m_Animator.SetBool("UpgradeGetFly", false);
        }
      
        
    }

    IEnumerator EndUpgradeGetAnima()
    {
        yield return new WaitForSeconds(3.4f);
        BehaviorState.InDialogueZone = false;
        m_Animator.SetBool("UpgradeGet", false);
        m_Animator.SetBool("UpgradeGetFly", false);

    }

    #endregion
}
