/*
 * Holds the player's hit points and applies damage, healing and the hold state to the
 * BehaviorState of the PlayerCotroller on the same object. Both damage methods ignore a repeated
 * attackNum and hits taken while dashing or shocked, flash the sprite red and trigger death at
 * zero. Only TakeDamage halves damage in the demo and stuns the player.
 */
using UnityEngine;
using System.Collections;

public class HealthPlayer : MonoBehaviour, CanTakeDamage
{
	public int CurrentHealth;
	public int PointsWhenDestroyed;
	public GameObject HurtEffect;
	public GameObject DestroyEffect;
	private PlayerCotroller _controller;
	/// <summary>
	/// attackNum of the last accepted or dodged hit; the same value twice in a row is ignored, so
	/// one attack that touches several times counts once.
	/// </summary>
	private float LastHitObject;
	
	public int MaxHealth {get; set;}

	private void Awake()
	{
		_controller = GetComponent<PlayerCotroller>();
	}

	/// <summary>
	/// Taken from the animator's object in Start; Flicker tints its first material.
	/// </summary>
	private SpriteRenderer spriteRenderer;
	private void Start()
	{
		UpdateHp();
		spriteRenderer = _controller.m_Animator.gameObject.GetComponent<SpriteRenderer>();
	}


	/// <summary>
	/// Max health is GameManager's base plus the HP-upgrade bonus, and health refills to it: at the
	/// start, on an HP upgrade and on a restart (Reboot).
	/// </summary>
	public void UpdateHp()
	{
		MaxHealth = GameManager.Instance.GetMaxHeath();
		CurrentHealth = MaxHealth;
	}
	
	void Update() {
	
	}

	public bool TakeDamage(int damage, float attackNum, float _stanTime, int someIntColor, bool ifFrost = false)
	{
		// The id is stored before the dash and shock checks, so a hit that was dodged also blocks
		// a later repeat of the same id.
		if (LastHitObject != attackNum)
		{
			LastHitObject = attackNum;
		}
		else
		{
			return false;
		}
		if (_controller.BehaviorState.Dashing)
		{
			return false;
		}
		if (_controller.BehaviorState.IsShocked)
		{
			return false;
		}
		if (GameManager.Instance.ifDemoVersion)
		{
			// Demo damage is halved and rounded up: 7 becomes 4.
			damage = (int)Mathf.Ceil(damage * 0.5f);
		}
		CurrentHealth -= damage;
		StartCoroutine(Flicker(Color.white, new Color32(255, 20, 20, 255), 0.05f));
		SoundManager.Instance.PlaySoundByName("snd_ggGetDamage", transform.position);
		if (CurrentHealth <= 0)
		{
			CurrentHealth = 0;
			_controller.DoDeath();
			return true;
		}
		// A hit the player survives stuns them for _stanTime through addShock.
		_controller.BehaviorState.IsGettingDemage = true;
		_controller.BehaviorState.CanMoveFreely = false;
		_controller.addShock(_stanTime);
		return true;
	}

	/// <summary>
	/// Same checks as TakeDamage but with no demo halving and no stun.
	/// </summary>
	public bool TakeDamageBg(int damage, float attackNum, bool ifShowNumber = false)
	{
		if (LastHitObject != attackNum)
		{
			LastHitObject = attackNum;
		}
		else
		{
			return false;
		}
		if (_controller.BehaviorState.Dashing)
		{
			return false;
		}
		if (_controller.BehaviorState.IsShocked)
		{
			return false;
		}
		CurrentHealth -= damage;
		StartCoroutine(Flicker(Color.white, new Color32(255, 20, 20, 255), 0.05f));
		SoundManager.Instance.PlaySoundByName("snd_ggGetDamage", transform.position);
		if (CurrentHealth <= 0)
		{
			CurrentHealth = 0;
			_controller.DoDeath();
			return true;
		}
		return true;

	}

	/// <summary>
	/// Ignored during a dash; otherwise the player is held for someTime.
	/// </summary>
	public void ClueMe(float someTime)
	{
		if (_controller.BehaviorState.Dashing)
		{
			return;
		}
		_controller.BehaviorState.IsClue = true;
		_controller.BehaviorState.CanMoveFreely = false;
		_controller.BehaviorState.clueTimer = someTime;
	}

	public void AddAllHP()
	{
		StartCoroutine(AddingHp());
	}
	/// <summary>
	/// Refills 2 HP per frame up to MaxHealth; from 40 of 100 this takes 30 frames.
	/// </summary>
	private IEnumerator AddingHp()
	{
		while (CurrentHealth < MaxHealth)
		{
			CurrentHealth = Mathf.Min(CurrentHealth + 2, MaxHealth);
            yield return null;
		}
	}
	/// <summary>
	/// The large default works as a full refill, since the result is capped at MaxHealth.
	/// </summary>
	public void AddHP(int someHP = 10000)
	{
		CurrentHealth += someHP;
		if (CurrentHealth > MaxHealth)
		{
			CurrentHealth = MaxHealth;
		}
	}
	/// <summary>
	/// Two flashes of 0.05 s per color, 0.2 s in all, ending on initialColor.
	/// </summary>
	private IEnumerator Flicker(Color initialColor, Color flickerColor, float flickerSpeed)
	{
		for (int n = 0; n < 2; n++)
		{
			spriteRenderer.materials[0].color = flickerColor;
			yield return new WaitForSeconds(flickerSpeed);
			spriteRenderer.materials[0].color = initialColor; yield return new WaitForSeconds(flickerSpeed);
	   }
	}
	private void DestroyObject()
	{
		// Destroys the parent object, not just this one.
		Destroy(gameObject.transform.parent.gameObject);
	}
	public void Reboot()
	{
		UpdateHp();
	}

}
