/*
 * Empty marker whose position can receive a bomb.
 */
using UnityEngine;

public class BombPoint : MonoBehaviour {

}
