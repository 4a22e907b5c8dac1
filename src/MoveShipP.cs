/*
 * Empty marker whose position can receive a moving ship.
 */
using UnityEngine;

public class MoveShipP : MonoBehaviour {

}
