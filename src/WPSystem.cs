using UnityEngine;
using UnityEngine.UI;

public class WPSystem : MonoBehaviour 
{
	public string       name;
	public int          id;                         // 로봇 해금 순서.
	public int          unlockLevel;                // 로봇 해금 기준.
	public bool         getting;                    // 획득 여부 판단.

	public Sprite       wpUpgradeImg;               // Icon 이미지.
	public WpType       gunType;

	public WpPos        wpPos;			            // 무기 장착 위치.      - 팩토리
	public int          shopCost;                   // 무기 shop Cost.     - 팩토리
	public float        cooling;                    // 무기 냉각 속도.		- 무기
	public float        rpm = 100.0f;               // 분당 발사 횟수      - 무기
	public float        power = 1.0f;               // 무기 파괴력.        - 무기
	public float        shootingRange = 5.0f;       // 무기 사정거리.      - 무기
	public float        efficiency;                 // 무기 가스 효율.	  - 무기
	[Range(0.0f, 360.0f)] public float spread;      // 탄 퍼짐 정도.		

	[HideInInspector] public Transform   firePos;               // 총구
	protected Animator                   robotAnim;              // 로봇 모션 관리자.

	public bool         shootStreak = true;         // 스페이스를 누르고 있을 때 연속 발사 체크.

	[HideInInspector] public float       secondsBetweenShots;
	protected float                      nextPossibleShootTime;
	protected Animator                   weaponAnim;

	protected Animator                   cameraShakeAnim;

	[HideInInspector] public Text        massageText;
	public                   Animator    massageAnim;

	public UnityEngine.UI.Image         imgGage;

	protected ObjectPool                objPool;
	protected PlayerMovCtrl             pcMovCtrl;
	protected Player                    pc;

	void Awake () 
	{
		// Transform.Find with a plain name only searches direct children.
		firePos      = transform.Find ("PosFire");

		// The PLAYER-tagged object must carry an Animator, Player and PlayerWPCtrl, or Awake
		// throws.
		robotAnim    = GameObject.FindGameObjectWithTag ("PLAYER").GetComponent<Animator> ();
		// GetComponentInChildren also checks this object itself first.
		weaponAnim   = gameObject.GetComponentInChildren<Animator> ();
		pc           = robotAnim.gameObject.GetComponent<Player>();

		// Both the pool and the camera shake stay null when their objects are absent, so users of
		// them must check.
		if(GameObject.Find("ObjectPool"))
			objPool = GameObject.Find ("ObjectPool").GetComponent<ObjectPool>();

		if (GameObject.Find ("Camera_ShakeWP"))
			cameraShakeAnim = GameObject.Find ("Camera_ShakeWP").GetComponent<Animator> ();

		massageText = pc.transform.GetComponent<PlayerWPCtrl>().massageText;
		massageAnim = pc.transform.GetComponent<PlayerWPCtrl>().massageAnim;
	}

	/// <summary>
	/// The base weapon does nothing; each weapon type supplies its own firing.
	/// </summary>
	public virtual void Shoot() {}

	/// <summary>
	/// Layers a shot or a flame reaches: not the robot, shells, items or ragdoll bones.
	/// </summary>
	protected static int HitLayers ()
	{
		return ~((1 << LayerMask.NameToLayer ("PLAYER")) | (1 << LayerMask.NameToLayer ("SHELL"))
		       | (1 << LayerMask.NameToLayer ("ITEM")) | (1 << LayerMask.NameToLayer ("RAGDOLL")));
	}

	/// <summary>
	/// Shows a weapon message (overheat, out of gas) on the robot's message text.
	/// </summary>
	protected void Massage (string text)
	{
		if (massageText)
			massageText.text = text;
		if (massageAnim)
			massageAnim.SetTrigger ("triMassage");
	}
}
