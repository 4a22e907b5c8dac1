/*
 * Empty marker whose position can receive one trap.
 */
using UnityEngine;

public class TrapPoint : MonoBehaviour {

}
