using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// The left-arm thrower, flame (FT) or freeze (FzT). While it is fired and has gas it burns gas
/// and, at the rate rpm gives, sends OnDamageFire or OnDamageFreeze to every alien and egg inside
/// its range and spread.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class WPTypeThrower : WPSystem 
{
	public float        conduction;                 // 무기 전도율.        - 무기

	[HideInInspector] public float       maxGas;                // 최대 가스량 (가스탱크 용량).
	[HideInInspector] public float       currentGas;            // 현재 가스량.
	[HideInInspector] public bool        refuelSwitch;          // 가스 사용 여부. 보급 버튼 활성화에 사용.
	[HideInInspector] public AudioSource aSource;               // 방사 사운드.

	int                 layerMask;                  // 방사가 닿는 레이어.
	ParticleSystem[]    throwEffs;                  // 화염 / 냉기 이펙트.
	List<GameObject>    targets = new List<GameObject> ();  // 이번 방사에 닿은 대상.

	/// <summary>
	/// WPSystem's private Awake has already made its look-ups, so this class declares no Awake.
	/// The look-ups here run on enable, because the weapon controller may stop the thrower or its
	/// sound before Start.
	/// </summary>
	void OnEnable ()
	{
		aSource = GetComponent<AudioSource> ();
		pcMovCtrl = pc.GetComponent<PlayerMovCtrl> ();

		// Without a "PosFire" child the thrower fires from its own origin.
		if (firePos == null)
			firePos = transform;

		// The HUD gas gauge exists only in battle.
		if (GameObject.Find ("GasGage"))
			imgGage = GameObject.Find ("GasGage").GetComponent<Image> ();

		throwEffs = GetComponentsInChildren<ParticleSystem> ();

		layerMask = HitLayers ();
	}

	/// <summary>
	/// The tank is filled here, so UpgradeMgr must have set gasTankMaxVolume before.
	/// </summary>
	void Start ()
	{
		maxGas = pc.gasTankMaxVolume;
		currentGas = maxGas;
		secondsBetweenShots = 60.0f / rpm;

		StopLWeapon ();
		GageControl ();
	}

	/// <summary>
	/// Called every frame the aim stick is held on the left side. Gas goes at 100/efficiency a
	/// second, so efficiency is the seconds that 100 gas lasts.
	/// </summary>
	public override void Shoot ()
	{
		if (currentGas <= 0.0f)
		{
			StopLWeapon ();
			return;
		}

		// 첫 가스 사용시 보급 버튼 활성화. BattleUIMgr.GasUp이 가득 채우면 다시 false.
		if (!refuelSwitch)
		{
			BattleUIMgr.instance.RefuelSwitchOn ();
			refuelSwitch = true;
		}

		currentGas -= 100.0f / efficiency * Time.deltaTime;
		if (currentGas <= 0.0f)
		{
			currentGas = 0.0f;
			GageControl ();
			StopLWeapon ();
			Massage ("OUT OF GAS");
			return;
		}
		GageControl ();

		for (int i = 0; i < throwEffs.Length; i++)
		{
			ParticleSystem.EmissionModule em = throwEffs[i].emission;
			em.enabled = true;
		}

		if (!aSource.isPlaying && GameMgr.instance.soundOn)
			aSource.Play ();

		if (Time.time < nextPossibleShootTime)
			return;
		nextPossibleShootTime = Time.time + secondsBetweenShots;

		Throw ();
	}

	/// <summary>
	/// Every alien or egg with a collider inside the range (shootingRange scaled by 0.2 to world
	/// units, as AutoSystem does) and within half the spread of the aim takes one hit.
	/// </summary>
	void Throw ()
	{
		Vector3 aimDir = firePos.forward;
		if (pcMovCtrl && pcMovCtrl.fireDir != Vector3.zero)
			aimDir = pcMovCtrl.fireDir;
		aimDir.y = 0.0f;

		Collider[] colls = Physics.OverlapSphere (firePos.position, shootingRange * 0.2f, layerMask);

		targets.Clear ();
		for (int i = 0; i < colls.Length; i++)
		{
			GameObject target = Receiver (colls[i]);
			if (target == null || targets.Contains (target))
				continue;

			Vector3 targetDir = target.transform.position - firePos.position;
			targetDir.y = 0.0f;
			if (Vector3.Angle (aimDir, targetDir) > spread * 0.5f)
				continue;

			targets.Add (target);
		}

		for (int i = 0; i < targets.Count; i++)
		{
			// The fly takes its fire damage as an argument and has no freeze. The others read the
			// power from this weapon; sent by name, so an alien that hides the method still gets it.
			if (targets[i].GetComponent<AlienFly> ())
			{
				if (gunType == WpType.FT)
					targets[i].GetComponent<AlienFly> ().OnDamageFire (power * 0.1f);
			}
			else if (gunType == WpType.FT)
			{
				targets[i].SendMessage ("OnDamageFire", SendMessageOptions.DontRequireReceiver);
			}
			else if (gunType == WpType.FzT)
			{
				targets[i].SendMessage ("OnDamageFreeze", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// The object that carries the receiver of this collider, or null.
	/// </summary>
	GameObject Receiver (Collider coll)
	{
		if (coll.GetComponentInParent<AlienCtrl> ())
			return coll.GetComponentInParent<AlienCtrl> ().gameObject;
		if (coll.GetComponentInParent<AlienTadpole> ())
			return coll.GetComponentInParent<AlienTadpole> ().gameObject;
		if (coll.GetComponentInParent<AlienFly> ())
			return coll.GetComponentInParent<AlienFly> ().gameObject;
		if (coll.GetComponentInParent<AlienEgg> ())
			return coll.GetComponentInParent<AlienEgg> ().gameObject;
		return null;
	}

	/// <summary>
	/// Stops the flame and its sound: on release of the aim, on a weapon change, on death and on
	/// escape.
	/// </summary>
	public void StopLWeapon ()
	{
		for (int i = 0; i < throwEffs.Length; i++)
		{
			ParticleSystem.EmissionModule em = throwEffs[i].emission;
			em.enabled = false;
		}

		if (aSource.isPlaying)
			aSource.Stop ();
	}

	/// <summary>
	/// Draws the gas gauge. Like the HP gauge it does not clamp: BattleUIMgr.GasUp relies on gas
	/// going past maxGas to end a refuel.
	/// </summary>
	public void GageControl ()
	{
		if (imgGage && maxGas > 0.0f)
			imgGage.fillAmount = currentGas / maxGas;
	}

	/// <summary>
	/// InBattleUpgradeMgr has already added the new level's bonuses to power, range, spread,
	/// efficiency, conduction and rpm; Shoot reads them as they are, so only the damage rate
	/// is derived again. The thrower keeps no state per level.
	/// </summary>
	public void UpgradeWeapon (int level)
	{
		secondsBetweenShots = 60.0f / rpm;
	}
}
