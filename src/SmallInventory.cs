/*
 * Empty component holding no data or behaviour beyond MonoBehaviour.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;

public class SmallInventory : MonoBehaviour
{
    
}
