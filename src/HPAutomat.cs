/*
 * Adds no members; all its behaviour comes from CollideAndUseZone.
 */
using UnityEngine;

public class HPAutomat : CollideAndUseZone
{

}
