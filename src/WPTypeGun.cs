using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// The right-arm gun (AR, MG, SG). Every shot heats the barrel toward the robot's rWpMaxTemp and
/// hits the first collider along the aim within totalRange; an overheated gun stays silent until
/// CoolDown has brought the temperature back to 0.
/// </summary>
public class WPTypeGun : WPSystem 
{
	public float        recoil;                     // 반동. 발사시 카메라 흔들림 세기.  - 무기

	[HideInInspector] public float       currentTemp;           // 현재 총열 온도.
	[HideInInspector] public float       totalRange;            // 무기 사정거리 + 팔 사정거리.

	bool                overHeat;                   // 과열 상태.
	bool                triggerLock;                // 단발 무기: 조준을 놓기 전까지 재발사 금지.
	int                 layerMask;                  // 탄이 맞는 레이어.
	Transform           shellPos;                   // 탄피 배출구.
	ParticleSystem[]    trailEffs;                  // 탄 궤적 이펙트.
	List<GameObject>    hitObjs = new List<GameObject> ();  // 이번 발사에 맞은 대상.

	const int           SG_PELLETS = 5;             // 산탄 한 발의 탄알 수.

	/// <summary>
	/// WPSystem's private Awake has already made its look-ups, so this class declares no Awake.
	/// The look-ups here run on enable, because the movement controller may switch the trail off
	/// before Start.
	/// </summary>
	void OnEnable ()
	{
		pcMovCtrl = pc.GetComponent<PlayerMovCtrl> ();

		// Without a "PosFire" child the gun fires from its own origin; without "PosShell" the
		// shells leave from the muzzle.
		if (firePos == null)
			firePos = transform;
		shellPos = transform.Find ("PosShell");
		if (shellPos == null)
			shellPos = firePos;

		// The HUD temperature gauge exists only in battle.
		if (GameObject.Find ("TempGage"))
			imgGage = GameObject.Find ("TempGage").GetComponent<Image> ();

		trailEffs = GetComponentsInChildren<ParticleSystem> ();

		layerMask = HitLayers ();
	}

	void Start ()
	{
		TrailEffOff ();
		UpgradeWeapon ();
	}

	/// <summary>
	/// Called every frame the aim stick is held. A gun without shootStreak fires once per hold.
	/// </summary>
	public override void Shoot ()
	{
		if (overHeat || triggerLock || Time.time < nextPossibleShootTime)
			return;

		nextPossibleShootTime = Time.time + secondsBetweenShots;
		if (!shootStreak)
			triggerLock = true;

		// 발사 1회당 1도씩 온도 상승.
		currentTemp += 1.0f;
		if (currentTemp >= pc.rWpMaxTemp)
		{
			currentTemp = pc.rWpMaxTemp;
			overHeat = true;
			Massage ("OVERHEAT");
		}
		GageControl ();

		Vector3 aimDir = AimDirection ();
		hitObjs.Clear ();
		if (gunType == WpType.SG)
		{
			// The pellets fan out evenly over the whole spread, so a wider spread covers more.
			for (int i = 0; i < SG_PELLETS; i++)
			{
				float angle = -spread * 0.5f + spread * i / (SG_PELLETS - 1);
				Fire (Quaternion.Euler (0.0f, angle, 0.0f) * aimDir);
			}
		}
		else
		{
			float angle = Random.Range (-spread * 0.5f, spread * 0.5f);
			Fire (Quaternion.Euler (0.0f, angle, 0.0f) * aimDir);
		}

		// 총구 화염, 탄피, 반동, 탄 궤적.
		if (objPool)
		{
			objPool.EffOnMuzzleFlare1 (firePos.position);
			objPool.ShellEjection (shellPos, objPool.shellPrefab);
		}

		if (cameraShakeAnim)
		{
			cameraShakeAnim.SetFloat ("valRecoil", recoil);
			cameraShakeAnim.SetTrigger ("triRecoil");
		}

		for (int i = 0; i < trailEffs.Length; i++)
		{
			ParticleSystem.EmissionModule em = trailEffs[i].emission;
			em.enabled = true;
		}
	}

	/// <summary>
	/// Yaw comes from the aim stick (or the auto aim), which the upper-body blend only
	/// approximates; pitch comes from the muzzle.
	/// </summary>
	Vector3 AimDirection ()
	{
		if (pcMovCtrl == null || pcMovCtrl.fireDir == Vector3.zero)
			return firePos.forward;

		Vector3 stickDir = pcMovCtrl.fireDir.normalized;
		return new Vector3 (stickDir.x, firePos.forward.y, stickDir.z).normalized;
	}

	/// <summary>
	/// One ray. Its receiver gets the damage in the form its OnDamage takes; a receiver is hit
	/// once per shot however many pellets reach it.
	/// </summary>
	void Fire (Vector3 dir)
	{
		RaycastHit hit;
		if (!Physics.Raycast (firePos.position, dir, out hit, totalRange, layerMask))
			return;

		Component receiver = Receiver (hit.collider);
		if (receiver == null || hitObjs.Contains (receiver.gameObject))
			return;
		hitObjs.Add (receiver.gameObject);

		float damage = power + pc.armPower;

		if (receiver is AlienCtrl)
		{
			AlienCtrl alien = (AlienCtrl)receiver;
			if (gunType == WpType.SG)
				damage *= alien.shotgunDmg;
			alien.OnDamage (new object[] { hit.point, damage, dir });
		}
		else if (receiver is AlienTadpole)
		{
			((AlienTadpole)receiver).OnDamage (new object[] { hit.point, damage, dir });
		}
		else if (receiver is AlienFly)
		{
			((AlienFly)receiver).OnDamage (new object[] { hit.point, damage, dir });
		}
		else if (receiver is AlienEgg)
		{
			((AlienEgg)receiver).OnDamage (damage);
		}
		else if (receiver is ShootingTarget)
		{
			ShootingTarget shootingTarget = (ShootingTarget)receiver;
			shootingTarget.OnDamage (damage);
			if (gunType == WpType.SG)
				shootingTarget.ShotGunDown ();
		}
		else if (receiver is AlienTarget)
		{
			((AlienTarget)receiver).OnDamage (damage);
		}
		else
		{
			((DestructionCtrl)receiver).OnDamage ();
		}

		// 맞은 대상의 높이에 맞춰 팔을 위아래로 조준.
		if (pcMovCtrl)
		{
			pcMovCtrl.VerticalOffset (receiver.gameObject);
			pcMovCtrl.armVdist = pcMovCtrl.valVOffset;
		}
	}

	/// <summary>
	/// The component that takes a hit on this collider, or null. The robot's own target is never
	/// one.
	/// </summary>
	Component Receiver (Collider coll)
	{
		if (coll.GetComponentInParent<AlienCtrl> ())
			return coll.GetComponentInParent<AlienCtrl> ();
		if (coll.GetComponentInParent<AlienTadpole> ())
			return coll.GetComponentInParent<AlienTadpole> ();
		if (coll.GetComponentInParent<AlienFly> ())
			return coll.GetComponentInParent<AlienFly> ();
		if (coll.GetComponentInParent<AlienEgg> ())
			return coll.GetComponentInParent<AlienEgg> ();
		if (coll.GetComponentInParent<ShootingTarget> ())
			return coll.GetComponentInParent<ShootingTarget> ();
		if (coll.GetComponentInParent<AlienTarget> () && !coll.GetComponentInParent<AlienTarget> ().player)
			return coll.GetComponentInParent<AlienTarget> ();
		if (coll.GetComponentInParent<DestructionCtrl> ())
			return coll.GetComponentInParent<DestructionCtrl> ();
		return null;
	}

	/// <summary>
	/// Called while the gun is not fired. It cools at cooling/10 degrees a second, and an
	/// overheated gun fires again only once it is back to 0.
	/// </summary>
	public void CoolDown ()
	{
		currentTemp -= cooling * 0.1f * Time.deltaTime;
		if (currentTemp <= 0.0f)
		{
			currentTemp = 0.0f;
			overHeat = false;
		}
		GageControl ();
	}

	/// <summary>
	/// Called every frame the aim stick is released (and on death): the trail stops and a
	/// single-shot gun may fire again.
	/// </summary>
	public void TrailEffOff ()
	{
		triggerLock = false;
		for (int i = 0; i < trailEffs.Length; i++)
		{
			ParticleSystem.EmissionModule em = trailEffs[i].emission;
			em.enabled = false;
		}
	}

	/// <summary>
	/// Refreshes what is derived from rpm and range, after InBattleUpgradeMgr has added its
	/// bonuses (and once at Start). Ranges are in the same units as the thrower's, which
	/// AutoSystem scales by 0.2 to world units.
	/// </summary>
	public void UpgradeWeapon ()
	{
		secondsBetweenShots = 60.0f / rpm;
		totalRange = (shootingRange + pc.armRange) * 0.2f;
	}

	void GageControl ()
	{
		if (imgGage && pc.rWpMaxTemp > 0.0f)
			imgGage.fillAmount = currentTemp / pc.rWpMaxTemp;
	}
}
