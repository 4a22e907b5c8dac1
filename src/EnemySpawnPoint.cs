/*
 * Empty marker whose position is used for spawning and reviving enemies.
 */
using UnityEngine;

public class EnemySpawnPoint : MonoBehaviour {

}
