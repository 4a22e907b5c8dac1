/*
 * Contract for objects that can be triggered to act and be reset.
 */
using UnityEngine;


public interface ActionAfter
{
	void DoIt();
	void Reboot();
}
