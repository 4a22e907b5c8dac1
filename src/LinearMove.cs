/*
 * Moves an object back and forth between its starting position and endPoint at a fixed distance
 * per frame.
 */
using UnityEngine;

public class LinearMove : MonoBehaviour {

    public Transform endPoint;
    Vector3 startPoint;
    public float speed = 0.5f;
    bool ifMove = false;
    int direction = 1;

    Vector3 moveVec;
    float way;

    void Awake()
    {
        // The start point and path are captured once, so moving endPoint later changes only the
        // return check.
        startPoint = transform.position;
        Vector3 path = endPoint.position - startPoint;
        way = path.magnitude;
        moveVec = path.normalized;
    }
    
    public void StartMove()
    {
        ifMove = true;
    }

    public void Reboot()
    {
        transform.position = startPoint;
        direction = 1;
        ifMove = true;
    }

    // Update is called once per frame
    void Update () {
		if(ifMove)
        {
            // Speed is per frame, not scaled by deltaTime, and the object turns only after passing
            // an end; with way 2 and speed 0.5 it turns at 2.5.
            transform.position += moveVec * (speed * direction);

            if (direction == 1)
            {
                if (way < (transform.position - startPoint).magnitude)
                {
                    direction = -1;
                }

            } else
            {
                if (way < (transform.position - endPoint.position).magnitude)
                {
                    direction = 1;
                }
            }
        }
	}
}
