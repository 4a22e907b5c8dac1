using UnityEngine;

/// <summary>
/// SKELETON: the rook piece of the Tura boss, to be written.
/// </summary>
public class ControllerTuraPattern : ShahmatController
{
	public Transform[] waypoints;
}
