using UnityEngine;
using DataInfo;

/// <summary>
/// This class only holds settings. No behaviour is defined here.
/// </summary>
public class ElecShockerCtrl : MonoBehaviour
{
	public int id;
	public int shopCost;
	public int unlockLevel;
	public bool getting;

	public int power;		//충전 최대 도달 값
	public int autoEmit;	//자동 생성 값

	public ParticleSystem elecEffect;
}
