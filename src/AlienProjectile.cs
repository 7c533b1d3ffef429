/*
 * Flies a pooled alien projectile forward, and when it hits the player it deals damage and
 * triggers a directional hit reaction. When it hits a prop or the ground it wakes up nearby
 * rigidbodies. A hit, or four seconds of flight, starts a removal coroutine that swaps the
 * particles, freezes physics and deactivates the object after 0.7 seconds. It then returns one
 * slot to the pool counter for its type. The damage value is set only through SetValue.
 */
using UnityEngine;
using System.Collections;

public class AlienProjectile : MonoBehaviour {
    public enum ProjectileType
    {
        SALIVA,
        BLUE
    }

    public ProjectileType type;
    public float speed = 5f;
    private float power;

    private Rigidbody rb;
    private Transform pcTr;
    private Transform tr;
    private PlayerDmgCtrl pcDmg;
    private ObjectPool objPool;
    private Collider coll;
    private bool isMove;

    public GameObject projParticle;
    public GameObject exploParticle;


    void Awake() {
        rb = GetComponent<Rigidbody>();
        pcTr = GameObject.FindGameObjectWithTag("PLAYER").GetComponent<Transform>();
        tr = GetComponent<Transform>();
        pcDmg = pcTr.GetComponent<PlayerDmgCtrl>();
        objPool = GameObject.Find("ObjectPool").GetComponent<ObjectPool>();
        coll = transform.GetComponent<Collider>();
    }


    /// <summary>
    /// Runs on each reuse from the pool, restoring movement, physics, flight particles and collider
    /// that ProjectileRemove switched off.
    /// </summary>
    void OnEnable() {
        isMove = true;
        rb.isKinematic = false;
        projParticle.SetActive(true);
        exploParticle.SetActive(false);

        StartCoroutine(ProjectileMove());
        coll.enabled = true;
    }


    /// <summary>
    /// The parameter shadows the coll field, so inside this method coll is the object that was
    /// struck.
    /// </summary>
    void OnTriggerEnter(Collider coll) {
        if(coll.CompareTag("PLAYER"))
        {
            pcDmg.pcCtrl.GelEndSound();
            pcDmg.OnDamage(power);
            StartCoroutine(ProjectileRemove());
            DamageDir();
        }

        else if(coll.CompareTag("PROP") || coll.CompareTag("GROUND"))
        {
            pcDmg.pcCtrl.GelEndSound();
            StartCoroutine(ProjectileRemove());

            // Only when the struck object has its own Rigidbody, every Rigidbody within 0.3 units
            // of it becomes non-kinematic.
            if (coll.transform.GetComponent<Rigidbody>())
            {
                Collider[] colls = Physics.OverlapSphere(coll.transform.position, 0.3f);
                foreach (Collider col in colls)
                {
                    Rigidbody rb = col.GetComponent<Rigidbody>();
                    if (rb) { rb.isKinematic = false; }
                }
            }
        }
    }


    IEnumerator ProjectileRemove() {
        // Clearing isMove makes the ProjectileMove loop exit at its next check, so the projectile
        // stops while the explosion plays.
        isMove = false;

        projParticle.SetActive(false);
        exploParticle.SetActive(true);

        rb.isKinematic = true;
        // With the collider off, no further triggers fire during the 0.7-second explosion.
        coll.enabled = false;
        yield return new WaitForSeconds(0.7f);
        gameObject.SetActive(false);

        // Any type other than SALIVA is counted back as a blue spider projectile.
        if(type == ProjectileType.SALIVA){
            objPool.usableSalivaProjectile++;
        }
        else{
            objPool.usableSpiderBlueProjectile++;
        }

        StopAllCoroutines();
    }


    IEnumerator ProjectileMove() {
        float startTime = Time.time;
        while(isMove)
        {
            // Scaling by deltaTime makes speed units per second along the local forward axis.
            float moveDistance = speed * Time.deltaTime;
            transform.Translate(Vector3.forward * moveDistance);
            yield return null;

            // This runs after the yield, so age is measured one frame late; over four seconds,
            // removal starts and clears isMove.
            if(Time.time - startTime > 4f)
            {
                StartCoroutine(ProjectileRemove());
            }
        }
    }

    public void SetValue(float pow) {
        power = pow;
        float dist = Vector3.Distance(pcTr.position, tr.position);
        // For example, at distance 10 the drag is 2.5, and at 7.5 or less it is 0.
        if(dist > 7.5f)
        {
            rb.drag = dist - 7.5f;
        }
        else
        {
            rb.drag = 0f;
        }
    }

    /// <summary>
    /// Both yaws are mapped into (-180, 180] and their difference is wrapped into the same range.
    /// For example, player 350 becomes -10 and projectile 30 stays 30, so the difference is -40 and
    /// the player gets "back"; player 170 and projectile 190 differ by -20, "back" too.
    /// </summary>
    public virtual void DamageDir() {
        float targetAng = pcTr.eulerAngles.y;
        targetAng -= (targetAng > 180.0f) ? 360 : 0;
        float alienAng = gameObject.transform.eulerAngles.y;
        alienAng -= (alienAng > 180.0f) ? 360 : 0;
        
        float ang = Mathf.DeltaAngle(alienAng, targetAng);

        if(ang >= -45.0f && ang < 45.0f){
            pcTr.gameObject.SendMessage("DmgMotion", "back", SendMessageOptions.DontRequireReceiver);
        }
        else if(ang >= 45.0f && ang < 135.0f){
            pcTr.gameObject.SendMessage("DmgMotion", "right", SendMessageOptions.DontRequireReceiver);
        }
        else if(ang >= 135.0f || ang < -135.0f){
            pcTr.gameObject.SendMessage("DmgMotion", "front", SendMessageOptions.DontRequireReceiver);
        }
        else if(ang < -45.0f && ang >= -135.0f){
            pcTr.gameObject.SendMessage("DmgMotion", "left", SendMessageOptions.DontRequireReceiver);
        }
        
        // Every player hit sets pushedForce to 1, whichever direction was chosen.
        pcDmg.pushedForce = 1f;
        
    }
}
