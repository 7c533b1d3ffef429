/*
 * Drives one pooled pickup, either glistium or a gem, from spawn to collection. Each time it is
 * enabled it is kicked upward with random force and spin for a few frames. After hitting the
 * ground it sleeps after a random delay, is pulled toward the player inside magnet range, and
 * after 8 seconds blinks and returns itself to the pool. Touching the player adds one to the
 * RobotMgr counter, updates the battle UI and plays a sound before the same return. RemoveGlistium
 * resets the object and hands it back by incrementing the pool's free count.
 */
using UnityEngine;
using System.Collections;

public class ItemGlistium : MonoBehaviour {

    public enum GlistiumType { GLISTIUM, GEM }
    public GlistiumType type;

    Transform robotTr;
    Transform tr;
    Player robot;
    PlayerMovCtrl pcMovCtrl;
    Rigidbody rb;

    float lifeTime = 3f;
    float magnetPow;

    float startSpeedX;
    float startSpeedY;
    float startSpeedZ;
    float torqueSpeedX;
    float torqueSpeedY;
    float torqueSpeedZ;

    SkinnedMeshRenderer skinRenderer;
    MeshRenderer meshRenderer;    

    ObjectPool objPool;
    RobotMgr robotManager;
    BattleUIMgr uiCtrl;

    void Awake()
    {
        uiCtrl = GameObject.Find("UICanvas").GetComponent<BattleUIMgr>();
        rb = GetComponent<Rigidbody>();
        tr = GetComponent<Transform>();
        robot = uiCtrl.pc;
        objPool = uiCtrl.objPool;
        robotManager = uiCtrl.robotManager;
        robotTr = robot.GetComponent<Transform>();
        pcMovCtrl = robotTr.GetComponent<PlayerMovCtrl>();
        // Read once here, so later changes to the player's magnetPower don't reach an item that
        // already exists.
        magnetPow = robot.magnetPower;

        // type must already be set when Awake runs. Only the renderer for that type is cached, and
        // every later renderer toggle branches on type the same way.
        if (type == GlistiumType.GLISTIUM)
        {
            skinRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
        }
        else
        {
            meshRenderer = GetComponent<MeshRenderer>();
        }
    }
	void OnEnable () {

        if (type == GlistiumType.GLISTIUM)
        {
            skinRenderer.enabled = true;
        }
        else
        {
            meshRenderer.enabled = true;
        }

        // The upward force starts at 60–100 and drops by 10 each frame, which gives 6 to 10 frames
        // of push. Example: 75 is applied as 75, 65, …, 5 and then stops at -5.
        startSpeedX = Random.Range(-20f, 20f);
        startSpeedY = Random.Range(60f, 100f);
        startSpeedZ = Random.Range(-20f, 20f);
        torqueSpeedX = Random.Range(-10f, 10f);
        torqueSpeedY = Random.Range(-10f, 10f);
        torqueSpeedZ = Random.Range(-10f, 10f);

        rb.isKinematic = false;

        StartCoroutine(StartForce());
    }

    void OnCollisionEnter(Collision coll)
    {
        if (coll.gameObject.CompareTag("GROUND"))
        {
            // StartCoroutine needs an active object, so the coroutines only start while this one
            // is active.
            if(isActiveAndEnabled)
            {
                StartCoroutine(RiggidSleep());
                StartCoroutine(Magnet());
                StartCoroutine(Fade());
            }                        
        }

        // An item already collected in this step is inactive, so a second report of the touch
        // counts nothing.
        if (coll.gameObject.CompareTag("PLAYER") && isActiveAndEnabled)
        {
            if (type == GlistiumType.GLISTIUM)
            {
                robotManager.glistium++;
                uiCtrl.ChangeGlistiumTxt();
                pcMovCtrl.GetGlistiumSound();
            }
            else
            {
                robotManager.gem++;
                uiCtrl.ChangeGemTxt();
                pcMovCtrl.GetGemSound();
            }
            RemoveGlistium();
        }
    }

    public void RemoveGlistium()
    {
        tr.SetParent(null);
        StopAllCoroutines();

        // The renderer is re-enabled because Fade may be stopped mid-blink with it hidden. The
        // body is made kinematic so the pooled object stops simulating.
        if (type == GlistiumType.GLISTIUM)
        {
            skinRenderer.enabled = true;
        }
        else
        {
            meshRenderer.enabled = true;
        }

        rb.isKinematic = true;
        gameObject.SetActive(false);
        if (type == GlistiumType.GLISTIUM)
            objPool.usableGristium++;
        else
            objPool.usableGem++;
    }

    IEnumerator Magnet()
    {
        float magnetSpeed = 50f;
        while(true)
        {
            // The squared distance is compared with magnetPow, so magnetPow acts as a squared
            // radius: a value of 25 pulls from within 5 units. The pull grows with distance, and
            // magnetSpeed rises by 20 each frame in range without resetting.
            float dist = (robotTr.position - tr.position).sqrMagnitude;
            if(dist < magnetPow)
            {
                rb.AddForce((robotTr.position - tr.position) * Time.deltaTime * magnetSpeed);
                magnetSpeed += 20f;
            }
            yield return null;
        }        
    }

    IEnumerator StartForce()
    {
        while(true)
        {
            rb.AddForce(new Vector3(startSpeedX, startSpeedY, startSpeedZ));
            rb.AddTorque(new Vector3(torqueSpeedX, torqueSpeedY, torqueSpeedZ));
            startSpeedY -= 10;
            if(startSpeedY <= 0)
                break;
            yield return null;
        }
    }

    IEnumerator RiggidSleep()
    {
        yield return new WaitForSeconds(Random.Range(1f, 4f));
        rb.Sleep();
    }

    IEnumerator Fade()
    {
        float lifeTime = 1;
        float speed = 0.3f;
        yield return new WaitForSeconds(8);
        // Blinks off and on with a gap that shrinks by one frame's deltaTime per cycle, down to
        // 0.05 seconds. lifeTime also drops by deltaTime per cycle, so at 60 fps about 60 cycles
        // run before removal.
        while(lifeTime > 0)
        {
            if (type == GlistiumType.GLISTIUM)
            {
                skinRenderer.enabled = false;
            }
            else
            {
                meshRenderer.enabled = false;
            }

            yield return new WaitForSeconds(speed);

            if (type == GlistiumType.GLISTIUM)
            {
                skinRenderer.enabled = true;
            }
            else
            {
                meshRenderer.enabled = true;
            }

            yield return new WaitForSeconds(speed);
            if(speed > 0.05f)
            {
                speed -= Time.deltaTime;
            }
            else
            {
                speed = 0.05f;
            }
                
            lifeTime -= Time.deltaTime;
        }
        RemoveGlistium();
    }
}
