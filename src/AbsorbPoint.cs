/*
 * Empty marker whose position can receive an absorber.
 */
using UnityEngine;

public class AbsorbPoint : MonoBehaviour {

}
