/*
 * Drives a robot part's look and its attachment points: it caches the part's material and swaps
 * its "_MatCap" texture for emergency flicker, damage flash and garage select or equip tints, and,
 * when the part sits under a Player, hands that player the named holder transforms it owns. Unity
 * runs OnEnable before Start, and HolderSetting relies on that for the ItemPartsInfo cached there.
 * All texture swaps write to the same cached material, and each flash ends by restoring originTex.
 */
using UnityEngine;
using System.Collections;

public class PartsBody : MonoBehaviour
{
	public GameObject skin;
	public Material mat;
	public Texture originTex;
	public Texture redTex;
	public Texture whiteTex;
	public Texture grayTex;
	private ItemPartsInfo partsInfo;

	void OnEnable()
	{
		if(skin != null)
		{
			// skin takes priority; reading a renderer's material gives that renderer its own
			// material instance, so later texture swaps stay on this part.
			mat = skin.GetComponent<Renderer>().material;
		}
		if(mat == null)
		{
			// Falls back to the first Renderer on this object or its children when no skin is set
			// and no material was assigned.
			mat = GetComponentInChildren<Renderer>().material;
		}
		partsInfo = transform.GetComponent<ItemPartsInfo>();
	}



	void Start()
	{
		// Parts without ItemPartsInfo skip holder setup.
		if(partsInfo)
		{
			HolderSetting();
		}
	}

	public void DashReset()
	{
	}

	public void Emergency()
	{
		StartCoroutine(EmergencyRed());
	}

	public void OnDamageEff()
	{
		StartCoroutine(DamageWhite());
	}

	public void FootStep()
	{
	}

	public void MachineSound()
	{

	}

	/// <summary>
	/// Alternates red and original every flickerSpeed seconds while Player.isEmergency holds,
	/// cutting the interval by 0.002 per cycle until it is no longer above 0.01: from 0.2 that
	/// takes about 95 cycles. Once the player is out of battle it stops after the current cycle,
	/// with originTex showing.
	/// </summary>
	IEnumerator EmergencyRed()
	{
		float flickerSpeed = 0.2f;
		while(Player.isEmergency)
		{
			mat.SetTexture("_MatCap", redTex);
			yield return new WaitForSeconds(flickerSpeed);
			mat.SetTexture("_MatCap", originTex);
			yield return new WaitForSeconds(flickerSpeed);

			if(flickerSpeed > 0.01f) flickerSpeed -= 0.002f;
			if(!Player.inBattle) yield break;
		}
	}

	/// <summary>
	/// One 0.1 second white flash, ending on originTex.
	/// </summary>
	IEnumerator DamageWhite()
	{
		mat.SetTexture("_MatCap", whiteTex);
		yield return new WaitForSeconds(0.1f);
		mat.SetTexture("_MatCap", originTex);
	}

	public void SelectColor()
	{
		mat.SetTexture("_MatCap", grayTex);
	}

	public void EquipColor()
	{
		mat.SetTexture("_MatCap", originTex);
	}

	/// <summary>
	/// Finds holder transforms by exact child name and writes them onto the parent's Player. BODY
	/// parts then spawn the gas tank, drone and elec shocker chosen by RobotMgr's indices, and ARM
	/// parts the right and left weapons. Nothing happens without a parent.
	/// </summary>
	void HolderSetting()
	{
		Transform gasTank1 = transform;
		Transform gasTank2 = transform;
		Transform drone1 = transform;
		Transform drone2 = transform;
		Transform wpR = transform;
		Transform wpL = transform;
		Transform elecSpiner = transform;

		// The result includes this transform itself, so a part whose own name matches a holder
		// name registers itself.
		Transform[] children = transform.GetComponentsInChildren<Transform>();

		if(transform.parent)
		{
			Player player = transform.parent.GetComponent<Player>();

			if(partsInfo.partsType == ItemPartsInfo.PartsType.BODY)
			{
				for(int i=0; i<children.Length; i++)
				{
					if(children[i].name == "GasTankHolder1")
					{
						gasTank1 = children[i];
						
						if(player != null){
							player.gasTankHolder1 = gasTank1;
						}
					}
					if(children[i].name == "GasTankHolder2")
					{
						gasTank2 = children[i];

						if(player != null)
						{
							player.gasTankHolder2 = gasTank2;
						}
					}
					if(children[i].name == "DroneHolder1")
					{
						drone1 =children[i];

						if(player != null)
						{
							player.droneHolder1 = drone1;
						}
					}
					if(children[i].name == "DroneHolder2")
					{
						drone2 = children[i];

						if(player != null)
						{
							player.droneHolder2 = drone2;
						}
					}
					if(children[i].name == "b_Spine1")
					{
						elecSpiner = children[i];

						if(player != null)
						{
							player.elecShockerHolder = elecSpiner;
						}
					}
				}

				if(gasTank1 != null && gasTank2 != null && player != null)
				{
					player.MakeGasTank(RobotMgr.instance.gasTankIdx);
				}

				if(drone1 != null && drone2 != null && player != null)
				{
					player.MakeDrone(RobotMgr.instance.droneIdx);
				}

				if(elecSpiner != null && player != null)
				{
					player.MakeElecShocker(RobotMgr.instance.elecShockerIdx);
				}
			}

			if(partsInfo.partsType == ItemPartsInfo.PartsType.ARM)
			{
				for(int i=0; i<children.Length; i++)
				{
					if(children[i].name == "RHolder")
					{
						wpR = children[i];

						if(player != null)
						{
							player.wpRHolder = wpR;
						}
					}
					if(children[i].name == "LHolder")
					{
						wpL = children[i];

						if(player != null)
						{
							player.wpLHolder = wpL;
						}
					}
				}

				if(wpR != null && player != null)
				{
					player.MakeRWp(RobotMgr.instance.rWpIdx);
				}

				if(wpL != null && player != null)
				{
					player.MakeLWp(RobotMgr.instance.lWpIdx);
				}
			}
		}
	}
}
