/*
 * Runs the player's melee chains, magic casts, kicks and QTE attack, keeping combo state across
 * input calls and timing events. Melee takes button presses: the first one starts an attack at
 * once, and later ones are buffered in nextButNum for Update to launch once the shared state marks
 * the current attack as waiting. StartAttack appends one letter per button to combosRuleNow, and
 * when that string equals an entry of combosRules the attack may become a finisher, which
 * addComboHit spawns at the hit moment. stopCombo returns both this component and the shared
 * BehaviorState to idle.
 */
using System.Collections;
using System.Collections.Generic;
using BindingsExample;
using UnityEngine;

public class CharacterMelee : MonoBehaviour
{
	/// <summary>
	/// Default collider set; NowColliders starts here and is swapped for one of the attacks_*_lv1
	/// arrays whenever an attack starts.
	/// </summary>
	public GameObject[] SwordColliders;
	public GameObject[] Magic;
	private int[] MagicManaNeed;
	private float magicCooldownTimer;
	private GameObject[] NowColliders;
	private PlayerCotroller _controller;
	public GameObject kick;
	/// <summary>
	/// Attacks so far in the current chain. It is 0 when idle, StartAttack raises it and stopCombo
	/// clears it, and Update wraps 3 back to 0 before a buffered press.
	/// </summary>
	public int comboNum;
	/// <summary>
	/// 1 while a press is buffered in nextButNum, else 0. Melee buffers only when it is 0 or less,
	/// so at most one press is held per attack.
	/// </summary>
	private int whatComboNext;
	[Space(10)]
	public GameObject[] attacks_X_lv1;
	[Space(10)]
	public GameObject[] attacks_Y_lv1;
	[Space(10)]
	public GameObject[] attacks_B_lv1;
	public GameObject QteAttack;
	private int nextButNum;
	/// <summary>
	/// Index of the matched entry in combosRules, also used to index combos, so both arrays must
	/// line up entry for entry.
	/// </summary>
	private int comboHitNum;
	/// <summary>
	/// True while the current attack is a finisher. HitStartEvent then spawns through addComboHit
	/// instead of enabling colliders, and AddStep adds no impulse.
	/// </summary>
	private bool ifComboHit;
	/// <summary>
	/// Rule strings built from button letters X=0, Y=1, B=2, A=3; the entry at index i pairs with
	/// combos[i].
	/// </summary>
	public string[] combosRules;
	public string combosRuleNow;
	public GameObject[] combos;
	/// <summary>
	/// Random 0 or 1 chosen for each Y attack, picking which attacks_Y_lv1 entry is used, so that
	/// array needs at least two entries.
	/// </summary>
	private int numOfGreenWeaponSkin;
	private static Dictionary<string, int> kv;

	[Range(0f, 5f)]
	public float magicCooldownTime = 2f;

	/// <summary>
	/// Index into Magic of the spell being cast; addMagic reads it when spawning.
	/// </summary>
	public int magicNowNum { get; set; }

	/// <summary>
	/// Button of the current attack (0 to 3). StartAttack may overwrite it for finishers so another
	/// button's colliders and sounds are used.
	/// </summary>
	public int nowButNum { get; set; }

	/// <summary>
	/// disableAllZones runs before any attack so no hit collider starts live.
	/// </summary>
	private void Start()
	{
		_controller = GameManager.Instance.Player;
		disableAllZones();
		NowColliders = SwordColliders;
		GameManager.Instance.AddTargetCursor();
		SetAttacksFromLevels();
	}

	public void CastMagic(int someNum)
	{
		if (_controller.BehaviorState.IsDead)
		{
			return;
		}
		if (!_controller.BehaviorState.CanMoveFreely)
		{
			return;
		}
		// Casting resets the melee chain count and turns off every hit zone before the animator
		// trigger is set.
		if (_controller.BehaviorState.CanMagic)
		{
			magicNowNum = someNum;
			magicCooldownTimer = magicCooldownTime;
			comboNum = 0;
			disableAllZones();
			StartMagic();
		}
	}

	private void StartMagic()
	{
		_controller.BehaviorState.CanMelee = false;
		_controller.BehaviorState.MeleeAttacking = false;
		_controller.BehaviorState.MagicAttacking = true;
		_controller.BehaviorState.isWaitingForNextAttack = false;
		_controller.BehaviorState.Kicking = false;
		_controller.m_Animator.SetTrigger("MagicTrigger");
	}

	public void addMagic()
	{
		// Spawned at the parent's X and Z on the ground plane (Y = 0); only indices 1 and 2 play a
		// sound, and velocity is set only if the prefab has a BaseMagic.
		GameObject magicObject = Object.Instantiate(Magic[magicNowNum], new Vector3(transform.parent.transform.position.x, 0f, transform.parent.transform.position.z), new Quaternion(0f, 0f, 0f, 0f));
		if (magicNowNum == 1)
		{
			SoundManager.Instance.PlaySoundByName("snd_XXA_stay", transform.position);
		}
		else if (magicNowNum == 2)
		{
			SoundManager.Instance.PlaySoundByName("snd_BBA_stay", transform.position);
		}
		BaseMagic baseMagic = magicObject.GetComponent<BaseMagic>();
		if (baseMagic != null)
		{
			baseMagic.setVelosity(GameManager.Instance.TargetVector);
		}
	}

	private void EndOfMagicAnima()
	{
		stopCombo();
		_controller.BehaviorState.canPressBut = true;
	}

	/// <summary>
	/// Spawns the finisher matched by combosRuleNow at the hit moment. XXB fires three claws aimed
	/// at 0, -30 and +30 degrees. BBA and XXA always dash, but spawn their projectile only if that
	/// finisher is enabled, pushed 2.5 units along the aim, so TargetVector (4,0,3) gives an offset
	/// of (2,0,1.5). YYA only dashes. Every other rule spawns one projectile that must carry a
	/// BaseMagic.
	/// </summary>
	private void addComboHit()
	{
		if (combosRuleNow == "XXB")
		{
			SoundManager.Instance.PlaySoundByName("snd_XXB", transform.position);
			GameObject claw = Object.Instantiate(combos[comboHitNum], new Vector3(transform.parent.transform.position.x, 0f, transform.parent.transform.position.z), new Quaternion(0f, 0f, 0f, 0f));
			claw.GetComponent<Ice_1>().SetVelosityAndRotate(GameManager.Instance.TargetVector, 0f);
			claw = Object.Instantiate(combos[comboHitNum], new Vector3(transform.parent.transform.position.x, 0f, transform.parent.transform.position.z), new Quaternion(0f, 0f, 0f, 0f));
			claw.GetComponent<Ice_1>().SetVelosityAndRotate(GameManager.Instance.TargetVector, -30f);
			claw = Object.Instantiate(combos[comboHitNum], new Vector3(transform.parent.transform.position.x, 0f, transform.parent.transform.position.z), new Quaternion(0f, 0f, 0f, 0f));
			claw.GetComponent<Ice_1>().SetVelosityAndRotate(GameManager.Instance.TargetVector, 30f);
		}
		else if (combosRuleNow == "BBA")
		{
			_controller.DashInCombo(GameManager.Instance.TargetVector);
			if (!GameManager.Instance.BBA)
			{
				return;
			}
			SoundManager.Instance.PlaySoundByName("snd_BBA", transform.position);
			GameObject finisher = Object.Instantiate(combos[comboHitNum], new Vector3(transform.parent.transform.position.x, 0f, transform.parent.transform.position.z), new Quaternion(0f, 0f, 0f, 0f));
			BaseMagic finisherMagic = finisher.GetComponent<BaseMagic>();
			finisherMagic.setVelosity(GameManager.Instance.TargetVector);
			finisher.transform.position += GameManager.Instance.TargetVector.normalized * 2.5f;
		}
		else if (combosRuleNow == "XXA")
		{
			_controller.DashInCombo(GameManager.Instance.TargetVector);
			if (!GameManager.Instance.XXA)
			{
				return;
			}
			SoundManager.Instance.PlaySoundByName("snd_XXA", transform.position);
			GameObject finisher = Object.Instantiate(combos[comboHitNum], new Vector3(transform.parent.transform.position.x, 0f, transform.parent.transform.position.z), new Quaternion(0f, 0f, 0f, 0f));
			BaseMagic finisherMagic = finisher.GetComponent<BaseMagic>();
			finisherMagic.setVelosity(GameManager.Instance.TargetVector);
			finisher.transform.position += GameManager.Instance.TargetVector.normalized * 2.5f;
		}
		else if (combosRuleNow == "YYA")
		{
			_controller.DashInCombo(GameManager.Instance.TargetVector);
		}
		else
		{
			if (combosRuleNow == "YXX")
			{
				SoundManager.Instance.PlaySoundByName("snd_ggCircleFrost", transform.position);
			}
			else if (combosRuleNow == "XXY")
			{
				SoundManager.Instance.PlaySoundByName("snd_ggFrostAttack", transform.position);
			}
			GameObject finisher = Object.Instantiate(combos[comboHitNum], new Vector3(transform.parent.transform.position.x, 0f, transform.parent.transform.position.z), new Quaternion(0f, 0f, 0f, 0f));
			BaseMagic finisherMagic = finisher.GetComponent<BaseMagic>();
			finisherMagic.setVelosity(GameManager.Instance.TargetVector);
		}
	}

	/// <summary>
	/// MagicTargeting and Kicking are set at once so repeated presses are ignored during the 0.1 s
	/// wait.
	/// </summary>
	public void PrepareKick()
	{
		if (_controller.BehaviorState.IsDead)
		{
			return;
		}
		if (!_controller.BehaviorState.CanMoveFreely)
		{
			return;
		}
		if (_controller.BehaviorState.CanMagic && !_controller.BehaviorState.MagicTargeting && !_controller.BehaviorState.Kicking)
		{
			_controller.BehaviorState.MagicTargeting = true;
			_controller.BehaviorState.Kicking = true;
			StartCoroutine(WaitForCastKick());
		}
	}

	/// <summary>
	/// After the delay CastKick rechecks death, free movement and the combo count, so the kick is
	/// dropped if any of these changed meanwhile.
	/// </summary>
	private IEnumerator WaitForCastKick()
	{
		yield return new WaitForSeconds(0.1f);
		_controller.BehaviorState.MagicTargeting = false;
		CastKick();
	}

	public void CastKick()
	{
		if (_controller.BehaviorState.IsDead)
		{
			return;
		}
		if (!_controller.BehaviorState.CanMoveFreely)
		{
			return;
		}
		// Kicks cannot cut into a melee chain; they start only when comboNum is 0.
		if (_controller.BehaviorState.CanMagic && comboNum == 0)
		{
			comboNum = 0;
			disableAllZones();
			StartKick();
		}
	}

	private void StartKick()
	{
		_controller.BehaviorState.MagicTargeting = false;
		_controller.BehaviorState.CanMelee = false;
		_controller.BehaviorState.MeleeAttacking = false;
		_controller.BehaviorState.MagicAttacking = false;
		_controller.BehaviorState.isWaitingForNextAttack = false;
		_controller.BehaviorState.Kicking = true;
	}

	private void addKick()
	{
		// Spawned at ground level under the parent; the prefab must carry a Kick component.
		GameObject kickObject = Object.Instantiate(kick, new Vector3(transform.parent.transform.position.x, 0f, transform.parent.transform.position.z), new Quaternion(0f, 0f, 0f, 0f));
		kickObject.GetComponent<Kick>().setVelosity(GameManager.Instance.TargetVector);
	}

	private void EndOfKickAnima()
	{
		stopCombo();
		_controller.BehaviorState.canPressBut = true;
	}

	/// <summary>
	/// Clears any chain, then flags a QTE attack so the next HitStartEvent enables QteAttack. The
	/// slash effect is placed one TargetVector ahead at Y = 0, and its child is turned 90 degrees
	/// about X and by the weapon's TargetAngle about Y.
	/// </summary>
	public void MeleeQte()
	{
		stopCombo();
		_controller.BehaviorState.MeleeAttacking = true;
		_controller.BehaviorState.IsQteAttack = true;
		_controller.m_Animator.SetTrigger("DoQte");
		LorlabexWeapon qteWeapon = QteAttack.GetComponent<LorlabexWeapon>();
		qteWeapon.RotateBullet(GameManager.Instance.TargetVector);
		Vector3 slashPosition = transform.parent.transform.position + GameManager.Instance.TargetVector;
		slashPosition.y = 0f;
		GameObject slash = Object.Instantiate(qteWeapon.SlashEffect, slashPosition, new Quaternion(0f, 0f, 0f, 0f));
		ChildRotator slashRotator = slash.GetComponent<ChildRotator>();
		slashRotator.childToRotate.transform.rotation = new Quaternion(0f, 0f, 0f, 0f);
		slashRotator.childToRotate.transform.Rotate(90f, qteWeapon.TargetAngle, 0f);
	}

	/// <summary>
	/// someNum must be 0 or the press is ignored. While held (IsClue) the player may still attack
	/// without free movement, and a press during a QTE ends that QTE first.
	/// </summary>
	public void Melee(int someButNum, int someNum)
	{
		if (GameManager.Instance.IfRealWorld)
		{
			return;
		}
		if (_controller.BehaviorState.IsDead)
		{
			return;
		}
		if (!_controller.BehaviorState.CanMoveFreely && !_controller.BehaviorState.IsClue)
		{
			return;
		}
		if (_controller.BehaviorState.IsQteAttack)
		{
			stopCombo();
			_controller.BehaviorState.IsQteAttack = false;
		}
		if (!_controller.BehaviorState.CanMelee || someNum != 0)
		{
			return;
		}
		// With no chain running, the press starts the first attack at once from an empty rule
		// string.
		if (comboNum == 0)
		{
			comboNum = 0;
			disableAllZones();
			combosRuleNow = string.Empty;
			StartAttack(someButNum);
			return;
		}
		// A as the third button after XX or BB with that finisher disabled, or after YY, starts at
		// once instead of being buffered, so StartAttack can turn it into a finisher or a dash.
		if (comboNum == 2 && someButNum == 3)
		{
			if (combosRuleNow == "XX" && !GameManager.Instance.XXA)
			{
				StartAttack(someButNum);
				return;
			}
			if (combosRuleNow == "BB" && !GameManager.Instance.BBA)
			{
				StartAttack(someButNum);
				return;
			}
			if (combosRuleNow == "YY")
			{
				StartAttack(someButNum);
				return;
			}
		}
		// Otherwise the press is buffered only while the chain is short enough, input is open and
		// nothing is already buffered.
		if (comboNum <= 3 && _controller.BehaviorState.canPressBut && whatComboNext <= 0)
		{
			nextButNum = someButNum;
			whatComboNext = 1;
		}
	}

	/// <summary>
	/// Clears only the rule and count; BehaviorState flags are left as they are.
	/// </summary>
	public void ResetComboAfterDash()
	{
		combosRuleNow = string.Empty;
		comboNum = 0;
	}

	/// <summary>
	/// Maps chain step to collider index: comboNum 1 gives 0, 2 gives 1, 3 gives 2; values at or
	/// below 1 give 0 and above 3 give 2.
	/// </summary>
	private int ComboStyleNum()
	{
		return Mathf.Clamp(comboNum - 1, 0, 2);
	}

	public void AddStepNum(int someNum)
	{
		_controller.addImpulse(someNum);
	}

	/// <summary>
	/// Pushes the player forward by the current weapon's RushFrontForce. Y attacks use the random
	/// skin index, and finishers push nothing.
	/// </summary>
	private void AddStep()
	{
		if (!ifComboHit)
		{
			if (nowButNum == 1)
			{
				_controller.addImpulse(NowColliders[numOfGreenWeaponSkin].GetComponent<LorlabexWeapon>().RushFrontForce);
			}
			else
			{
				_controller.addImpulse(NowColliders[ComboStyleNum()].GetComponent<LorlabexWeapon>().RushFrontForce);
			}
		}
	}

	/// <summary>
	/// A finisher spawns via addComboHit and a QTE enables QteAttack. With comboNum 0 no attack is
	/// running, so nothing happens. Otherwise the step sound for X, Y or B plays and the matching
	/// collider is enabled.
	/// </summary>
	private void HitStartEvent()
	{
		if (ifComboHit)
		{
			addComboHit();
			return;
		}
		if (_controller.BehaviorState.IsQteAttack)
		{
			QteAttack.SetActive(true);
			QteAttack.GetComponent<LorlabexWeapon>().RotateBullet(GameManager.Instance.TargetVector);
		}
		else
		{
			if (comboNum == 0)
			{
				return;
			}
			if (nowButNum == 0)
			{
				if (ComboStyleNum() == 0)
				{
					SoundManager.Instance.PlaySoundByName("snd_ggAttack1", transform.position);
				}
				if (ComboStyleNum() == 1)
				{
					SoundManager.Instance.PlaySoundByName("snd_ggAttack2", transform.position);
				}
				if (ComboStyleNum() == 2)
				{
					SoundManager.Instance.PlaySoundByName("snd_ggAttack3", transform.position);
				}
			}
			else if (nowButNum == 1)
			{
				if (ComboStyleNum() == 0)
				{
					SoundManager.Instance.PlaySoundByName("snd_ggAttack1_green", transform.position);
				}
				if (ComboStyleNum() == 1)
				{
					SoundManager.Instance.PlaySoundByName("snd_ggAttack2_green", transform.position);
				}
				if (ComboStyleNum() == 2)
				{
					SoundManager.Instance.PlaySoundByName("snd_ggAttack3_green", transform.position);
				}
			}
			else if (nowButNum == 2)
			{
				if (ComboStyleNum() == 0)
				{
					SoundManager.Instance.PlaySoundByName("snd_ggAttack1_red", transform.position);
				}
				if (ComboStyleNum() == 1)
				{
					SoundManager.Instance.PlaySoundByName("snd_ggAttack2_red", transform.position);
				}
				if (ComboStyleNum() == 2)
				{
					SoundManager.Instance.PlaySoundByName("snd_ggAttack3_red", transform.position);
				}
			}
			if (nowButNum == 1)
			{
				NowColliders[numOfGreenWeaponSkin].SetActive(true);
			}
			else
			{
				NowColliders[ComboStyleNum()].SetActive(true);
			}
		}
	}

	/// <summary>
	/// Reopens input and turns off every hit collider when the swing's active window closes.
	/// </summary>
	private void HitEndEvent()
	{
		_controller.BehaviorState.canPressBut = true;
		disableAllZones();
	}

	private void AddShakeEvent()
	{
		GameManager.Instance.Camera.AddShakeWeapon(nowButNum);
	}

	/// <summary>
	/// Before the third step this marks the attack as waiting so Update can launch a buffered
	/// press. At three or more steps only a finisher ends the chain here.
	/// </summary>
	private void EndOfAttack()
	{
		if (comboNum >= 3)
		{
			if (ifComboHit)
			{
				stopCombo();
				_controller.BehaviorState.canPressBut = true;
			}
		}
		else
		{
			_controller.BehaviorState.isWaitingForNextAttack = true;
		}
	}

	/// <summary>
	/// An end event ends the chain only if it carries the current step; step 1's end arriving after
	/// step 2 began (comboNum 2) does nothing.
	/// </summary>
	private void EndOfAnima(int someCombo)
	{
		if (someCombo == comboNum)
		{
			stopCombo();
			_controller.BehaviorState.canPressBut = true;
		}
	}

	/// <summary>
	/// Launches the buffered press once the current attack is waiting. A buffered press after step
	/// 3 wraps comboNum to 0, so StartAttack counts it as step 1.
	/// </summary>
	private void Update()
	{
		if (GameManager.Instance.IfRealWorld)
		{
			return;
		}
		if (_controller.BehaviorState.MeleeAttacking)
		{
			if (_controller.BehaviorState.isWaitingForNextAttack && whatComboNext > 0)
			{
				if (comboNum == 3)
				{
					comboNum = 0;
				}
				_controller.BehaviorState.canPressBut = false;
				StartAttack(nextButNum);
			}
		}
	}

	/// <summary>
	/// Example X, X, A: "X" gives step 1 and "XX" step 2; "XXA" matches a rule, so it becomes a
	/// finisher with X colliders, comboNum becomes 3, and the method returns before drawing slash
	/// effects. Only the first matching rule is used.
	/// </summary>
	private void StartAttack(int someButNum)
	{
		ifComboHit = false;
		bool keepsSlashEffects = false;
		nowButNum = someButNum;
		if (nowButNum == 0)
		{
			combosRuleNow += "X";
		}
		else if (nowButNum == 1)
		{
			combosRuleNow += "Y";
		}
		else if (nowButNum == 2)
		{
			combosRuleNow += "B";
		}
		else if (nowButNum == 3)
		{
			combosRuleNow += "A";
		}
		for (int i = 0; i < combosRules.Length; i++)
		{
			if (!(combosRuleNow == combosRules[i]))
			{
				continue;
			}
			comboHitNum = i;
			switch (combosRuleNow)
			{
			case "XXA":
				ifComboHit = true;
				nowButNum = 0;
				break;
			case "XXB":
				if (GameManager.Instance.XXB)
				{
					ifComboHit = true;
				}
				break;
			case "BBA":
				ifComboHit = true;
				if (GameManager.Instance.BBA)
				{
					nowButNum = 2;
				}
				else
				{
					nowButNum = 0;
				}
				break;
			case "BBX":
				if (GameManager.Instance.BBX)
				{
					ifComboHit = true;
				}
				break;
			case "YYA":
				ifComboHit = true;
				nowButNum = 0;
				break;
			case "XXY":
				if (GameManager.Instance.XXY)
				{
					ifComboHit = true;
				}
				break;
			case "YXX":
				if (GameManager.Instance.YXX)
				{
					ifComboHit = true;
				}
				break;
			case "BBY":
				if (GameManager.Instance.BBY)
				{
					ifComboHit = true;
				}
				break;
			case "YBB":
				if (GameManager.Instance.YBB)
				{
					// keepsSlashEffects marks finishers that still draw the normal slash effects below.
					keepsSlashEffects = true;
					ifComboHit = true;
				}
				break;
			case "XXX":
				if (GameManager.Instance.XXX)
				{
					keepsSlashEffects = true;
					ifComboHit = true;
				}
				break;
			case "BBB":
				if (GameManager.Instance.BBB)
				{
					keepsSlashEffects = true;
					ifComboHit = true;
				}
				break;
			}
			break;
		}
		// A as third button with no finisher ends the chain with a dash instead of an attack;
		// comboNum is not raised.
		if (nowButNum == 3 && comboNum == 2 && !ifComboHit)
		{
			stopCombo();
			_controller.DashInCombo(GameManager.Instance.TargetVector);
			return;
		}
		comboNum++;
		_controller.BehaviorState.isStartNewAttack = true;
		_controller.BehaviorState.MagicAttacking = false;
		_controller.BehaviorState.Kicking = false;
		_controller.BehaviorState.MeleeAttacking = true;
		_controller.BehaviorState.isWaitingForNextAttack = false;
		whatComboNext = 0;
		// Copied into BehaviorState so other components can read the step.
		_controller.BehaviorState.ComboNum = comboNum;
		if (nowButNum == 0)
		{
			NowColliders = attacks_X_lv1;
		}
		else if (nowButNum == 1)
		{
			NowColliders = attacks_Y_lv1;
		}
		else if (nowButNum == 2)
		{
			NowColliders = attacks_B_lv1;
		}
		// Finishers without keepsSlashEffects skip the slash effects. Their visuals come from addComboHit.
		if (ifComboHit && !keepsSlashEffects)
		{
			return;
		}
		LorlabexWeapon weapon;
		// Y picks a random skin; the other buttons use the collider for the current step.
		if (nowButNum == 1)
		{
			numOfGreenWeaponSkin = Random.Range(0, 2);
			weapon = NowColliders[numOfGreenWeaponSkin].GetComponent<LorlabexWeapon>();
		}
		else
		{
			weapon = NowColliders[ComboStyleNum()].GetComponent<LorlabexWeapon>();
		}
		weapon.RotateBullet(GameManager.Instance.TargetVector);
		Vector3 slashPosition = transform.parent.transform.position + GameManager.Instance.TargetVector;
		slashPosition.y = 0f;
		if (nowButNum == 1)
		{
			// For Y this takes the slash back to 0.6 units along world forward from the parent's
			// ground position, regardless of aim (when TargetVector has no Y part).
			slashPosition -= GameManager.Instance.TargetVector - Vector3.forward * 0.6f;
		}
		if (nowButNum == 2)
		{
			// B also spawns a pre-slash effect half a unit forward of the parent.
			Object.Instantiate(weapon.PreSlashEffect, transform.parent.transform.position + Vector3.forward * 0.5f, new Quaternion(0f, 1f, 0f, Random.Range(0f, 3.14f) - 1.6f));
		}
		GameObject slash = Object.Instantiate(weapon.SlashEffect, slashPosition, new Quaternion(0f, 0f, 0f, 0f));
		ChildRotator rotator = slash.GetComponent<ChildRotator>();
		rotator.childToRotate.transform.rotation = new Quaternion(0f, 0f, 0f, 0f);
		rotator.childToRotate.transform.Rotate(90f, weapon.TargetAngle, 0f);
		// A Y slash aimed between -90 and 90 degrees is mirrored by flipping its local Y scale.
		if (nowButNum == 1 && weapon.TargetAngle < 90f && weapon.TargetAngle > -90f)
		{
			rotator.childToRotate.transform.localScale = new Vector3(1f, -1f, 1f);
		}
		if (weapon.SparcleEffect != null)
		{
			GameObject sparkle = Object.Instantiate(weapon.SparcleEffect, slashPosition, new Quaternion(0f, 0f, 0f, 0f));
			rotator = sparkle.GetComponent<ChildRotator>();
			rotator.childToRotate.transform.rotation = new Quaternion(0f, 0f, 0f, 0f);
			rotator.childToRotate.transform.Rotate(90f, weapon.TargetAngle, 0f);
		}
	}

	public void resetAttackState()
	{
		disableAllZones();
		stopCombo();
		_controller.BehaviorState.canPressBut = true;
		_controller.BehaviorState.CanMelee = true;
		_controller.BehaviorState.CanMagic = true;
	}

	/// <summary>
	/// Null entries in the three arrays are skipped, but QteAttack is not checked, so it must be
	/// assigned.
	/// </summary>
	private void disableAllZones()
	{
		foreach (GameObject attack in attacks_X_lv1)
		{
			if (attack != null)
			{
				attack.SetActive(false);
			}
		}
		foreach (GameObject attack in attacks_Y_lv1)
		{
			if (attack != null)
			{
				attack.SetActive(false);
			}
		}
		foreach (GameObject attack in attacks_B_lv1)
		{
			if (attack != null)
			{
				attack.SetActive(false);
			}
		}
		QteAttack.SetActive(false);
	}

	/// <summary>
	/// isWaitingForNextAttack is set while MeleeAttacking is cleared; Update acts only during
	/// MeleeAttacking, so no buffered press fires after this.
	/// </summary>
	public void stopCombo()
	{
		combosRuleNow = string.Empty;
		ifComboHit = false;
		_controller.BehaviorState.magicFireCountLeft = 0;
		whatComboNext = 0;
		comboNum = 0;
		disableAllZones();
		_controller.BehaviorState.isStartNewAttack = false;
		_controller.BehaviorState.isWaitingForNextAttack = true;
		_controller.BehaviorState.MeleeAttacking = false;
		_controller.BehaviorState.MagicAttacking = false;
		_controller.BehaviorState.Kicking = false;
		_controller.BehaviorState.ComboNum = 0;
		_controller.BehaviorState.CanMelee = true;
		_controller.BehaviorState.CanMagic = true;
		_controller.BehaviorState.IsQteAttack = false;
	}

	/// <summary>
	/// Clears the named animator bool and the dialog flag, then reports the conversation as ended
	/// with no argument.
	/// </summary>
	public void OnAnotherActionEnd(string someStr)
	{
		_controller.m_Animator.SetBool(someStr, false);
		_controller.m_Animator.SetBool("InDialog", false);
		_controller.OnConversationEnd(null);
	}

	private void CanMoveFreely()
	{
		_controller.BehaviorState.CanMoveFreely = true;
	}

	public void SetAttacksFromLevels()
	{
	}

	public void HideMagicIsReadyIcon()
	{
	}

	private void PlayStepSound()
	{
	}
}
