/*
 * A destructible wall. TakeDamage filters hits by color and attack number, lowers health, switches
 * sprites by damage stage and, at zero, runs every ActionAfter on the object. Start records the
 * starting health that the stages and Reboot use.
 */
using UnityEngine;

[SelectionBase]
public class WallHP : MonoBehaviour
{
	public int CurrentHealth = 40;
	public SpriteRenderer inSprite;
	public Sprite[] ArtStates;

    public int colorToHit = -1; // 0 красный, 1 синий

    private ActionAfter[] AfterDeathActions;
	private int baseHealth;
	protected float LastHitObject;
	
	public virtual void Awake ()
	{
	}

	public virtual void Start ()
	{
		baseHealth = CurrentHealth;
	}

	public virtual bool TakeDamage(int damage, float attackNum, float _stanTime, int someIntColor)
	{
        if (CurrentHealth == 0) return false;       //чтобы не вызывался дестрой несколько раз

        // A colorToHit of -1 accepts any color; any other value accepts only matching attacks.
        if (colorToHit!=-1&&colorToHit != someIntColor) return false;

		// A hit repeating the previous attackNum is rejected, so each attack counts once.
		if (LastHitObject != attackNum)
		{
			LastHitObject = attackNum;
		}
		else
		{
			return false;
		}

		CurrentHealth -= damage;

		DoSomeWhenHit();

		if (ArtStates!=null&&ArtStates.Length>0) { 
			// Sprite stages use integer thirds; with a base of 40, 40/3 is 13 and 13*2 is 26, so
			// health below 26 shows ArtStates[1] and below 13 shows ArtStates[2].
			if (CurrentHealth < baseHealth/3) {
				inSprite.sprite = ArtStates [2];
			} else if (CurrentHealth < baseHealth/3*2) {
				inSprite.sprite = ArtStates [1];
			}	
		}

		if (CurrentHealth <= 0)
		{
			// A fourth sprite, when present, shows the destroyed state.
			if (ArtStates != null && ArtStates.Length > 3) {
				inSprite.sprite = ArtStates [3];
			}
			CurrentHealth = 0;
			DestroyMe();
			return true;
		}
		
		return true;
	}

	public virtual void DoSomeWhenHit()
	{

	}

	public virtual void DestroyMe()
    {
		CurrentHealth = 0;
		
		ActionAfterDeath();
		
		// With no art states the object is destroyed after 0.02 seconds; otherwise it stays in the
		// scene.
		if (ArtStates.Length == 0) {
			Destroy (gameObject, 0.02f);
		}
		
	}

    public void ActionAfterDeath()
    {
        // Actions are looked up again at each death and reboot, so they reflect the object's
        // current components.
        AfterDeathActions = GetComponents<ActionAfter>();

        foreach (ActionAfter ac in AfterDeathActions)
        {
            ac.DoIt();
        }
    }

    public virtual void Reboot()
    {
		inSprite.sprite = ArtStates [0];
        CurrentHealth = baseHealth;

        AfterDeathActions = GetComponents<ActionAfter>();

        foreach (ActionAfter ac in AfterDeathActions)
        {
            ac.Reboot();
        }
    }
}
