using UnityEngine;

public class MiniGameBase : MonoBehaviour
{
    public GameObject begunok;
    public GameObject SafeZone;

    /// <summary>
    /// As an auto-property, zone is not serialized by Unity and must be assigned from code: the
    /// CollideAndUseZone that shows the game sets it.
    /// </summary>
    public CollideAndUseZone zone { get; set; }

    /// <summary>
    /// The game is over: the panel its zone showed closes and the zone's action ends, so the
    /// player moves again.
    /// </summary>
    public void EndGame()
    {
        zone.ObjectToEnable.SetActive(false);
        GameManager.Instance.Player._melee.OnAnotherActionEnd(zone.ActionAnimaName);
    }
}
