using UnityEngine;

public class MiniGameBase : MonoBehaviour
{
    public GameObject begunok;
    public GameObject SafeZone;

    /// <summary>
    /// As an auto-property, zone is not serialized by Unity and must be assigned from code.
    /// </summary>
    public CollideAndUseZone zone { get; set; }
}
