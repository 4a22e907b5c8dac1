/*
 * An item carrying HP and MP amounts whose UseIt always returns true.
 */
using UnityEngine;

public class Bottle : Item {

	public int HpPower;
	public int MpPower;

	public override bool UseIt ()
	{
		return true;
	}

}
