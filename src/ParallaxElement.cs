/*
 * Moves this object each frame by the camera's movement since the last frame, scaled by
 * HorizontalSpeed on x and VerticalSpeed on z, with y left unchanged. MoveInOppositeDirection
 * flips the sign. Start looks up the camera by name and sets the reference point, and it must run
 * before Update uses them.
 */
using UnityEngine;

public class ParallaxElement : MonoBehaviour {

	public float HorizontalSpeed;
	public float VerticalSpeed;
	public bool MoveInOppositeDirection;

    private Vector3 _previousCameraPosition;
    private Vector3 posOnStart;
    private Transform _cameraTransform;

    void Awake()
    {
        posOnStart = transform.position;
	}

	void Start ()
    {
        GameObject cam = GameObject.Find("Camera up");
        _cameraTransform = cam.transform;
		// 设置好先前位置以便计算
		if (GameManager.Instance == null) {
			_previousCameraPosition = _cameraTransform.position;
		} else {
            _previousCameraPosition = GetCamPos();
        } 


		float deltaMultiplier = this.MoveInOppositeDirection ? -1 : 1;

		// 初始移动
		foreach(Transform layer in transform)
        {
			// Shifts each child once by its distance from the reference point times the speeds,
			// against the per-frame direction; a child 10 units right with speed 0.5 moves 5 left
			// when not reversed.
			layer.position += Vector3.Scale(new Vector3(layer.position.x - _previousCameraPosition.x, 0, layer.position.z - _previousCameraPosition.z),
					new Vector3(this.HorizontalSpeed, 0, this.VerticalSpeed)) * -deltaMultiplier;
		}
	}
    Vector3 GetCamPos()
    {
        return new Vector3(_cameraTransform.position.x, _cameraTransform.position.z, _cameraTransform.position.z);
    }
	void Update () {
		// 防止编辑器调图时移动
		if(!Application.isPlaying)
			return;

		Vector3 deltaMovement = GetCamPos() - _previousCameraPosition;

		float deltaMultiplier = this.MoveInOppositeDirection ? -1 : 1;
		this.transform.position += Vector3.Scale(deltaMovement, new Vector3(this.HorizontalSpeed, 0, this.VerticalSpeed)) * deltaMultiplier;

		// 储存移动
		_previousCameraPosition = GetCamPos();
	}

}
