using UnityEngine;

/// <summary>
/// Marks where the player enters an abyss room: AbbysManager puts the player and the camera on it.
/// </summary>
public class DoorAbbys : MonoBehaviour
{
}
