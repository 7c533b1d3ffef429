/*
 * Tracks damage on a destructible target or turret. OnEnable restores full hp, the intact model,
 * the gauges and disabled smoke. OnDamage then lowers hp, flashes the material, updates whichever
 * gauge is present and increases the smoke. Once hp is at or below zero, the next hit destroys it:
 * objects tagged TURRET go through ItemTurret, and other targets swap in the broken model, spawn
 * an effect and notify StageMgr. The isDestroy flag lets destruction and its sound happen only
 * once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class AlienTarget : MonoBehaviour {
	public bool player;
	public float maxHp = 100;
	[HideInInspector]public float hp;
	public bool isDestroy;

	private ItemTurret turret;
	public GameObject unbreakModel, breakModel, destroyEff;
	public Renderer render;
	private Material mat;
	private Color originColor;
	public GameObject canvas;
	public Image hpgage;
	
	public ParticleSystem dmgParticle;
	private ParticleSystem.EmissionModule em;

	private StageMgr stageMgr;

	public AudioClip[] dmgSfxs;
	public AudioClip destroySfx;
	private AudioSource aSource;

	void OnEnable()
	{
		hp = maxHp;

		if(render)
		{
			// render.material gives this renderer its own material instance, so the red flash
			// colours only this target; originColor is the colour the flash restores.
			mat = render.material;
			originColor = mat.color;
		}
		
		if(transform.CompareTag("TURRET"))
		{
			turret = transform.GetComponent<ItemTurret>();
			turret.hpGage.fillAmount = 1.0f;
		}

		if(unbreakModel)
		{
			unbreakModel.SetActive(true);
			breakModel.SetActive(false);
		}

		if(hpgage)
		{
			hpgage.fillAmount = hp / maxHp;
		}
		
		if(dmgParticle)
		{
			em = dmgParticle.emission;
			em.enabled = false;
		}

		aSource = GetComponent<AudioSource>();
		stageMgr = FindObjectOfType<StageMgr>();
	}

	public void OnDamage(float pow)
	{
		// hp is checked before subtracting, so the hit that takes hp to zero only updates the
		// gauge; destruction happens on the following hit.
		if(hp > 0)
		{
			DamageSound();
			StartCoroutine(DmgEffect());

			hp -= pow;

			if(turret)
			{
				turret.hpGage.fillAmount = hp / maxHp;
				turret.UISwitch();
			}
			else if(hpgage)
			{
				hpgage.fillAmount = hp / maxHp;
			}

			// 80% 데미지를 입었을 경우 타겟에 Smoke 이펙트 발동
			if(dmgParticle && hp < (maxHp * 0.8f))
			{			
				DmgSmoke();
			}
		}
		else
		{	//  0도달 시 파괴
			if(turret)
			{	// 포탑일 경우 행동
				isDestroy = true;
				transform.GetComponent<ItemTurret>().Destroy();
			}
			else if(!isDestroy)
			{	// 포탑 이외의 타겟들 처리
				DestroySound();
				isDestroy = true;

				Destroy();

				if(dmgParticle)
				{
					dmgParticle.emissionRate = 2.0f;
					dmgParticle.startLifetime = 3.0f;
				}
			}
		}
	}

	void Destroy()
	{	// 공격당했을 경우 파괴 될 타겟들
		if(unbreakModel)
		{
			unbreakModel.SetActive(false);
			breakModel.SetActive(true);
		}

		if(destroyEff != null)
		{
			GameObject destroyEffect = Instantiate(destroyEff, transform.position, Quaternion.identity);
			Destroy(destroyEffect, 3.0f);
		}

		if(canvas != null)
		{
			canvas.SetActive(false);
		}
        
		stageMgr.AlienTargetCheck();
	}

	IEnumerator DmgEffect()
	{
		if(mat)	
		{
			mat.color = Color.red;
		}
		yield return new WaitForSeconds(0.1f);

		if(mat)
		{
			mat.color = originColor;
		}
	}

	void DmgSmoke()
	{
		if(em.enabled == false)
		{
			em.enabled = true;
		}

		// Between 80% and 50% emission only turns on; from 50% down to just above 30% it runs at
		// rate 3, and at or below 30% at rate 5. With maxHp 100 and hp 40, the first branch
		// applies.
		if(hp < (maxHp * 0.5f) && hp > (maxHp * 0.3f))
		{	// 50% 이하: 이펙트 강화
			dmgParticle.emissionRate = 3.0f;
			dmgParticle.startLifetime = 3.0f;
		}
		else if(hp <= (maxHp * 0.3f))
		{	// 30% 이하: 이펙트 최대 강화
			dmgParticle.emissionRate = 5.0f;
			dmgParticle.startLifetime = 7.0f;
		}
	}

	public void DamageSound()
	{
		if(aSource == null)
		{
			aSource = GetComponent<AudioSource>();
		}
		// With an empty dmgSfxs array, Random.Range(0, 0) returns 0, and the rnd < Length check
		// then skips playback.
		int rnd = Random.Range(0, dmgSfxs.Length);
		if(GameMgr.instance.soundOn && rnd < dmgSfxs.Length && !isDestroy)
		{
			aSource.PlayOneShot(dmgSfxs[rnd]);
		}
	}

	public void DestroySound()
	{
		if(aSource == null)
		{
			aSource = GetComponent<AudioSource>();
		}
		if(GameMgr.instance.soundOn && !isDestroy)
		{
			aSource.PlayOneShot(destroySfx);
		}
	}
}
