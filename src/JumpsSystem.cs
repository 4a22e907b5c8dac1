/*
 * Returns the doors in jumpsObj in order, advancing nowJumpNum once per call.
 */
using UnityEngine;

public class JumpsSystem : MonoBehaviour {
	public int nowJumpNum;
	public Door[] jumpsObj;

	public Door GetNewDoor ()
	{
		nowJumpNum ++;
		return jumpsObj [nowJumpNum - 1];
	}

	void Update ()
	{
		
	}
}
