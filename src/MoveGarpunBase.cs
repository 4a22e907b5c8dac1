/*
 * A base for launchable objects. A colour-1 hit with a new attackNum, while the object isn't
 * moving, starts a 0.3 s aim phase. During it the camera follows the object, time is slowed, and a
 * cursor child turns toward GameManager's FreeTargetVector. When the phase ends, the cursor is
 * removed, ifMove is set, the subclass's StartMove runs and the camera goes back to the player.
 * Update then moves the object along TargetVector, speeding up to speedMax.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MoveGarpunBase : HitObject
{
    public float LastHitObject { get; set; }
    private Vector3 basePos;
    protected bool ifMove;
    protected bool ifTargeting;
    protected Vector3 TargetVector;
    private GameObject TargetCursorObj;
    public GameObject TargetCursor;
    float TargetAngle;
    public GameObject CatchEffect;
    public float speed = 3;
    float speedKoef = 0.9f;
    public float speedMax = 10;

    public void Start()
    {
        basePos = transform.position;
    }

    public virtual void Update()
    {

        if (ifTargeting)
        {
            MoveTargetCursor(GameManager.Instance.FreeTargetVector);
        }

        if (!ifMove)
            return;
        // TargetVector isn't normalized here. It is either Vector3.right or the flattened
        // FreeTargetVector, so its length scales the step.
        transform.position += TargetVector * speed * Time.deltaTime;
        // At 60 fps each frame multiplies speed by about 1.033, so 3 reaches the default cap of 10
        // in about 37 frames.
        speed = Mathf.Clamp(speed * (1 + 2 * Time.deltaTime), 0, speedMax);

    }

    public virtual void addForce(Vector3 some)
    {
        //do it in child class
    }

    public override bool TakeDamage(int damage, float attackNum, float _stanTime, int someIntColor, bool ifFrost = false)
    {
        //если он валится заносим его, если он накаянтировал удар.
        if (ifMove)
            return false;

        // The moving check comes first, so once launched the object ignores every hit.
        if (someIntColor != 1)
            return false;

        if (LastHitObject != attackNum)
            LastHitObject = attackNum;
        else
            return false;
        DoSomeWhenHit();

        return true;
    }

    public virtual void DoSomeWhenHit()
    {
        // While a cursor exists, further hits are accepted by TakeDamage but start no second aim
        // phase.
        if (TargetCursorObj != null)
            return;

        GameManager.Instance.Camera.RemoveAllCameraTargets();
        GameManager.Instance.Camera.AddCameraTarget(transform, 1, 1, 0, new Vector2(0, 0));
        //сдвигаем курсор к месту где объект
        //очищаем цели
        //включаем режим замедленного времени
        //включаем движение курсора
        //останавливаем на мгновение замедление времени
        ifTargeting = true;
        GameManager.Instance.StartTimeSlow(0.3f, 0.2f);
        StartCoroutine(EndSlowMo(0.3f));
        AddTargetCursor();
    }

    IEnumerator EndSlowMo(float someFloat)
    {
        yield return new WaitForSeconds(someFloat);
        ifTargeting = false;
        if (TargetCursorObj != null)
            Destroy(TargetCursorObj);
        // Movement starts only after the cursor is gone, and StartMove sees the last aimed
        // TargetVector.
        ifMove = true;
        StartMove();
        GameManager.Instance.Camera.RemoveCameraTarget(this.transform, 0.5f);
        GameManager.Instance.Camera.AddCameraTarget(GameManager.Instance.Player.transform, 1, 1, 0, new Vector2(0, 0));
    }

    public virtual void StartMove()
    {
        //do it in child
    }

    public virtual void AddTargetCursor()
    {
        //устанавливаем первый курсор в направлении выставки
        TargetVector = Vector3.right;
        // The cursor's spawn position is overwritten straight away by reparenting and a zero local
        // position, so it sits on the object.
        TargetCursorObj = Instantiate(TargetCursor, Vector3.right, new Quaternion(0, 0, 0, 0));
        TargetCursorObj.transform.parent = transform;
        TargetCursorObj.transform.localPosition = Vector3.zero;
        Instantiate(CatchEffect, transform.position, new Quaternion(0, 0, 0, 0));
    }
    public virtual void MoveTargetCursor(Vector3 someVec)
    {
        // Zero input keeps the previous direction, which starts as Vector3.right from
        // AddTargetCursor.
        if (someVec == Vector3.zero)
            return;

        TargetVector = someVec;
        TargetVector.y = 0;

        // Vector3.Angle is unsigned (0 to 180), and the z sign extends it to -180 to 180. For
        // example, (0,0,-1) gives 90, flipped to -90.
        TargetAngle = Vector3.Angle(new Vector3(1, 0, 0), TargetVector);

        if (TargetVector.z < 0)
            TargetAngle = -TargetAngle;

        TargetCursorObj.transform.rotation = new Quaternion(0, 0, 0, 0);
        TargetCursorObj.transform.Rotate(90, 0, TargetAngle);
    }

    public virtual void DestroyMe()
    {

    }

    public virtual void RotateBullet(GameObject someGO)
    {
        float Angle = Vector3.Angle(new Vector3(1, 0, 0), TargetVector);

        if (TargetVector.z < 0)
            Angle = -Angle;

        someGO.transform.rotation = new Quaternion(0, 0, 0, 0);
        // The 90-degree tilt lays the sprite flat. The extra 90 degrees turns the bullet art a
        // quarter turn beyond the cursor's angle.
        someGO.transform.Rotate(90, 0, Angle + 90);
    }
}
