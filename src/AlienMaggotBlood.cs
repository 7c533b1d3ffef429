using UnityEngine;
using System.Collections;

/// <summary>
/// Pooled puddle that damages the player while touching and is returned to the pool by an animation
/// event.
/// </summary>
public class AlienMaggotBlood: MonoBehaviour
{
	//-------------------------------------------------
	
	// The robot touches this puddle.
	bool onDamage = false;

	// Counts the damage loops started: only the newest goes on, so one still waiting when the
	// robot steps into a puddle again does not double the damage.
	static int damageLoops = 0;
	
	public float power = 2.0f;
	
	float dmgInterval = 0.5f;

	Animator anim;
	
	Transform pcTr;
	PlayerDmgCtrl pcDmgCtrl;
	ObjectPool objPool;
	
	//--- 스킨 바꾸기(임시)
	public Material mat;
	
	//-------------------------------------------------

	void OnCollisionEnter(Collision coll)
	{
		if(coll.rigidbody.CompareTag("PLAYER"))
		{
			// skinDmg counts overlapping puddles; only the first contact starts the damage loop so
			// overlaps do not stack damage. The robot runs the loop, so it outlasts this puddle.
			pcDmgCtrl.skinDmg += 1;
			onDamage = true;
			
			if(pcDmgCtrl.skinDmg == 1)
			{
				pcDmgCtrl.StartCoroutine(DamageOn());
			}
		}
	}

	//-------------------------------------------------
	
	void OnCollisionExit(Collision coll)
	{
		if(coll.rigidbody.CompareTag("PLAYER"))
		{
			// The damage loop goes on while another puddle still touches.
			onDamage = false;
			pcDmgCtrl.skinDmg -= 1;
		}
	}
	
	//-------------------------------------------------
	
	void OnEnable() 
	{
		//--- 오염된 피부
		mat = GetComponentInChildren<Renderer>().material;
		
		if(anim == null) {
			anim = transform.GetComponent<Animator>();	
		}
		
		// The trigger replays the appear animation each time the pooled object is re-enabled.
		anim.SetTrigger("triOut");
		
		StartCoroutine(SkinEff());
	}
	
	//--------------------------------------------------------------------
	
	void Start()
	{
		pcTr = GameObject.FindGameObjectWithTag("PLAYER").GetComponent<Transform>();
		pcDmgCtrl = pcTr.gameObject.GetComponent<PlayerDmgCtrl>();
		objPool = GameObject.Find("ObjectPool").GetComponent<ObjectPool>();
	}
	
	//--- 애니메이터에서 이벤트로 호출
	public void DeletObj()
	{
		StopAllCoroutines();
		
		// A puddle switched off sends no exit, so the robot's contact with it ends here.
		if(onDamage)
		{
			onDamage = false;
			pcDmgCtrl.skinDmg -= 1;
		}
		
		gameObject.SetActive(false);
		// The pool counter is raised only here, so a puddle disabled some other way is not counted
		// as free.
		objPool.usableAlienMaggotBlood++;
	}
	
	IEnumerator DamageOn()
	{
		int loop = ++damageLoops;
		while(pcDmgCtrl.skinDmg > 0 && loop == damageLoops)
		{
			pcDmgCtrl.OnDamage(power);
			// With power 2 and interval 0.5 the player loses 4 per second of contact.
			yield return new WaitForSeconds(dmgInterval);
		}
	}
	
	IEnumerator SkinEff()
	{
		while(true)
		{
			mat.SetColor("_EmissionColor", Color.gray);
			yield return new WaitForSeconds(0.2f);
			mat.SetColor("_EmissionColor", Color.yellow);
			yield return new WaitForSeconds(0.2f);
		}
	}
}
