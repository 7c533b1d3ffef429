/*
 * Drives the arena floor's timed hazards: it rotates the ground, raises and lowers a cylinder that
 * can spray fire, and switches groups of lightning bolts on and off. Start caches the particle
 * systems, colliders and audio sources that every later call uses, so no public method should run
 * before it. Each public entry point only starts a coroutine that waits its delay and then
 * animates, so several effects can overlap. Fire and lightning are split into fixed patterns
 * picked by an int type, and each hazard's collider is enabled exactly while its particles play.
 */
using System.Collections;
using UnityEngine;

public class ArenaStageCtrl : MonoBehaviour {

    #region 변수
    public Transform groundTr;
    /// <summary>
    /// Loops the machine clip set in Start while the ground turns; TurnTable starts it only when
    /// sound is on.
    /// </summary>
    AudioSource groundAudio;

    public Animator cylinderAnim;
    /// <summary>
    /// Shared by the cylinder's rise and fall one-shots and the looping fire sound; PlayOneShot
    /// ignores the clip that FireOn assigns, so both can use this source.
    /// </summary>
    AudioSource cylinderAudio;

    public ArenaCylinderTouch areCylTouch;
    /// <summary>
    /// Gate for the rotation loop; TurnTable clears it briefly so any earlier turn still running
    /// sees false and exits.
    /// </summary>
    public bool turnAble;

    public GameObject fire1;
    public GameObject fire2;
    public GameObject fire3;
    public GameObject fire4;
    public GameObject fire5;
    public GameObject fire6;
    ParticleSystem fire1Particle;
    ParticleSystem fire2Particle;
    ParticleSystem fire3Particle;
    ParticleSystem fire4Particle;
    ParticleSystem fire5Particle;
    ParticleSystem fire6Particle;

    Collider fire1Coll;
    Collider fire2Coll;
    Collider fire3Coll;
    Collider fire4Coll;
    Collider fire5Coll;
    Collider fire6Coll;

    public GameObject lightning1;
    public GameObject lightning2;
    public GameObject lightning3;
    public GameObject lightning4;
    public GameObject lightning5;
    public GameObject lightning6;
    public GameObject lightning7;
    public GameObject lightning8;
    ParticleSystem[] light1Particles;
    ParticleSystem[] light2Particles;
    ParticleSystem[] light3Particles;
    ParticleSystem[] light4Particles;
    ParticleSystem[] light5Particles;
    ParticleSystem[] light6Particles;
    ParticleSystem[] light7Particles;
    ParticleSystem[] light8Particles;

    Collider light1Coll;
    Collider light2Coll;
    Collider light3Coll;
    Collider light4Coll;
    Collider light5Coll;
    Collider light6Coll;
    Collider light7Coll;
    Collider light8Coll;

    #endregion

    /// <summary>
    /// Fire and lightning must be set up first so every hazard starts stopped with its collider
    /// off.
    /// </summary>
    void Start() {
        InitFire();
        InitLightning();
        groundAudio = groundTr.GetComponent<AudioSource>();
        groundAudio.loop = true;
        groundAudio.clip = MainSoundManager.instance.machineLoopSfx;
        cylinderAudio = cylinderAnim.transform.GetComponent<AudioSource>();
    }

    public void TurnGround(int dir, float turnTime, float turnSpeed, float delay) {
        StartCoroutine(TurnTable(dir, turnTime, turnSpeed, delay));
    }

    public void UpDownGround(float upTime, float delay, bool fireOn, int fireType) {
        StartCoroutine(CylinderUp(upTime, delay,fireOn,fireType));
    }

    public void LightningOn(float onTime,float delay, int lightType) {
        StartCoroutine(IELightningOn(onTime, delay, lightType));

    }

    /// <summary>
    /// Lights one pattern after delay and stops it delay + onTime seconds later; with delay 1 and
    /// onTime 2 the bolts appear at 1 s and stop at 4 s. Any lightType other than 0 or 1 fires all
    /// eight.
    /// </summary>
    public IEnumerator IELightningOn(float onTime,float delay, int lightType) {
        yield return new WaitForSeconds(delay);
        MainSoundManager.instance.ElecShockerSound();

        if (lightType == 0) {
            LightType0();
        }
        else if(lightType == 1)
        {
            LightType1();
        }
        else
        {
            LightType2();
        }
        yield return new WaitForSeconds(delay+onTime);
        StopLight();
        // Ends whatever the shared sound manager's aSource is playing, not only this effect's
        // sound.
        MainSoundManager.instance.aSource.loop = false;
        MainSoundManager.instance.aSource.Stop();
    }

    /// <summary>
    /// Turns the ground around its local z axis at turnSpeed degrees per second, signed by dir, for
    /// turnTime seconds. With dir -1, turnSpeed 30 and turnTime 2 it turns about 60 degrees the
    /// other way.
    /// </summary>
    public IEnumerator TurnTable(int dir,float turnTime,float turnSpeed,float delay) {
        yield return new WaitForSeconds(delay);

        // Clearing the flag for 0.1 s lets a rotation already in progress see false on its next
        // frame, stop its audio and end, so the newest call is the only one turning.
        turnAble = false;
        groundAudio.Stop();
        yield return new WaitForSeconds(0.1f);
        turnAble = true;
        if (GameMgr.instance.soundOn)
        {
            groundAudio.Play();
        }

        float overTime = Time.time + turnTime;
        // Stops early if another TurnTable call clears turnAble.
        while (overTime > Time.time && turnAble) {
            groundTr.transform.Rotate(Vector3.forward * Time.deltaTime * turnSpeed * dir);
            yield return null;
        }
        groundAudio.Stop();
    }

    /// <summary>
    /// The cylinder rises at most once per call, and only after areCylTouch.upAble turns true
    /// within upTime. When the time ends it drops if it rose, whatever upAble is then.
    /// </summary>
    IEnumerator CylinderUp(float upTime, float delay,bool fireOn,int fireType) {
        // Records whether the cylinder went up, so it is sent down only if it rose.
        bool toogle = false;
        yield return new WaitForSeconds(delay);
        // The deadline is fixed here, so the 1-second fire wait below uses up part of upTime.
        float overTime = Time.time + upTime;
        while (overTime > Time.time)
        {
            //cylinderUp
            if (areCylTouch.upAble && !toogle)
            {
                cylinderAnim.SetTrigger("triUp");

                toogle = true;
                if (GameMgr.instance.soundOn)
                {
                    cylinderAudio.PlayOneShot(MainSoundManager.instance.arenaCylinderSfx, 1);
                }
                if (fireOn)
                {
                    yield return new WaitForSeconds(1); //올라가면서 불나오는거 타이밍 동기화시킴
                    // Runs even if upTime ran out during the wait; the loop then ends and OffFire
                    // puts the fire out at once.
                    FireOn(fireType);
                }
            }
            yield return null;
        }
        if (toogle)
        {
            if (fireOn)
            {
                OffFire();
            }
            //cylinderDown
            if(GameMgr.instance.soundOn)
            {
                cylinderAudio.PlayOneShot(MainSoundManager.instance.arenaCylinderSfx, 1);
            }
            cylinderAnim.SetTrigger("triDown");
        }        
    }

    /// <summary>
    /// Starts the looping fire sound whatever the type, but only types 0, 1 and 2 light any jets.
    /// </summary>
    void FireOn(int type) {
        cylinderAudio.loop = true;
        cylinderAudio.clip = MainSoundManager.instance.fireSfx;
        if (GameMgr.instance.soundOn)
        {
            cylinderAudio.Play();
        }
        if (type == 0) {
           FireType0();
        }

        if (type == 1) {
            FireType1();
        }
        if (type == 2) {
            FireType2();
        }
    }

    /// <summary>
    /// Jets 1 and 4.
    /// </summary>
    void FireType0() {
        fire1Particle.Play();
        fire1Coll.enabled = true;
        fire4Particle.Play();
        fire4Coll.enabled = true;
    }

    /// <summary>
    /// Jets 1, 3 and 5.
    /// </summary>
    void FireType1() {
        fire1Particle.Play();
        fire1Coll.enabled = true;
        fire3Particle.Play();
        fire3Coll.enabled = true;
        fire5Particle.Play();
        fire5Coll.enabled = true;
    }

    /// <summary>
    /// All six jets.
    /// </summary>
    void FireType2() {
        fire1Particle.Play();
        fire1Coll.enabled = true;
        fire2Particle.Play();
        fire2Coll.enabled = true;
        fire3Particle.Play();
        fire3Coll.enabled = true;
        fire4Particle.Play();
        fire4Coll.enabled = true;
        fire5Particle.Play();
        fire5Coll.enabled = true;
        fire6Particle.Play();
        fire6Coll.enabled = true;
    }

    /// <summary>
    /// Stops every jet and the fire loop whichever pattern was lit, so one call undoes any
    /// FireType.
    /// </summary>
    void OffFire() {
        cylinderAudio.loop = false;
        cylinderAudio.Stop();

        fire1Particle.Stop();
        fire1Coll.enabled =false;
        fire2Particle.Stop();
        fire2Coll.enabled = false;
        fire3Particle.Stop();
        fire3Coll.enabled = false;
        fire4Particle.Stop();
        fire4Coll.enabled = false;
        fire5Particle.Stop();
        fire5Coll.enabled = false;
        fire6Particle.Stop();
        fire6Coll.enabled = false;
    }

   
    /// <summary>
    /// GetComponentInChildren also searches the object itself, so each fire object needs a
    /// ParticleSystem and a Collider on itself or below it.
    /// </summary>
    void InitFire() {
        fire1Particle = fire1.GetComponentInChildren<ParticleSystem>();
        fire2Particle = fire2.GetComponentInChildren<ParticleSystem>();
        fire3Particle = fire3.GetComponentInChildren<ParticleSystem>();
        fire4Particle = fire4.GetComponentInChildren<ParticleSystem>();
        fire5Particle = fire5.GetComponentInChildren<ParticleSystem>();
        fire6Particle = fire6.GetComponentInChildren<ParticleSystem>();

        fire1Coll = fire1.GetComponentInChildren<Collider>();
        fire2Coll = fire2.GetComponentInChildren<Collider>();
        fire3Coll = fire3.GetComponentInChildren<Collider>();
        fire4Coll = fire4.GetComponentInChildren<Collider>();
        fire5Coll = fire5.GetComponentInChildren<Collider>();
        fire6Coll = fire6.GetComponentInChildren<Collider>();

        fire1Particle.Stop();
        fire2Particle.Stop();
        fire3Particle.Stop();
        fire4Particle.Stop();
        fire5Particle.Stop();
        fire6Particle.Stop();

        fire1Coll.enabled = false;
        fire2Coll.enabled = false;
        fire3Coll.enabled = false;
        fire4Coll.enabled = false;
        fire5Coll.enabled = false;
        fire6Coll.enabled = false;
    }

    /// <summary>
    /// Every lightning object must hold at least two ParticleSystems among itself and its children;
    /// StopLight and the LightType methods index [0] and [1].
    /// </summary>
    void InitLightning() {
        light1Particles = lightning1.GetComponentsInChildren<ParticleSystem>();
        light2Particles = lightning2.GetComponentsInChildren<ParticleSystem>();
        light3Particles = lightning3.GetComponentsInChildren<ParticleSystem>();
        light4Particles = lightning4.GetComponentsInChildren<ParticleSystem>();
        light5Particles = lightning5.GetComponentsInChildren<ParticleSystem>();
        light6Particles = lightning6.GetComponentsInChildren<ParticleSystem>();
        light7Particles = lightning7.GetComponentsInChildren<ParticleSystem>();
        light8Particles = lightning8.GetComponentsInChildren<ParticleSystem>();

        light1Coll = lightning1.GetComponentInChildren<Collider>();
        light2Coll = lightning2.GetComponentInChildren<Collider>();
        light3Coll = lightning3.GetComponentInChildren<Collider>();
        light4Coll = lightning4.GetComponentInChildren<Collider>();
        light5Coll = lightning5.GetComponentInChildren<Collider>();
        light6Coll = lightning6.GetComponentInChildren<Collider>();
        light7Coll = lightning7.GetComponentInChildren<Collider>();
        light8Coll = lightning8.GetComponentInChildren<Collider>();

        StopLight();
    }

    /// <summary>
    /// Only the first two particle systems of each bolt are stopped; any others found are left as
    /// they are.
    /// </summary>
    void StopLight() {
        light1Particles[0].Stop();
        light1Particles[1].Stop();
        light2Particles[0].Stop();
        light2Particles[1].Stop();
        light3Particles[0].Stop();
        light3Particles[1].Stop();
        light4Particles[0].Stop();
        light4Particles[1].Stop();
        light5Particles[0].Stop();
        light5Particles[1].Stop();
        light6Particles[0].Stop();
        light6Particles[1].Stop();
        light7Particles[0].Stop();
        light7Particles[1].Stop();
        light8Particles[0].Stop();
        light8Particles[1].Stop();

        light1Coll.enabled = false;
        light2Coll.enabled = false;
        light3Coll.enabled = false;
        light4Coll.enabled = false;
        light5Coll.enabled = false;
        light6Coll.enabled = false;
        light7Coll.enabled = false;
        light8Coll.enabled = false;
    }

    /// <summary>
    /// Bolts 1 to 4.
    /// </summary>
    void LightType0() {
        light1Particles[0].Play();
        light1Particles[1].Play();
        light2Particles[0].Play();
        light2Particles[1].Play();
        light3Particles[0].Play();
        light3Particles[1].Play();
        light4Particles[0].Play();
        light4Particles[1].Play();

        light1Coll.enabled = true;
        light2Coll.enabled = true;
        light3Coll.enabled = true;
        light4Coll.enabled = true;
    }

    /// <summary>
    /// Bolts 5 to 8.
    /// </summary>
    void LightType1() {
        light5Particles[0].Play();
        light5Particles[1].Play();
        light6Particles[0].Play();
        light6Particles[1].Play();
        light7Particles[0].Play();
        light7Particles[1].Play();
        light8Particles[0].Play();
        light8Particles[1].Play();

        light5Coll.enabled = true;
        light6Coll.enabled = true;
        light7Coll.enabled = true;
        light8Coll.enabled = true;
    }
    /// <summary>
    /// All eight bolts.
    /// </summary>
    void LightType2() {
        light1Particles[0].Play();
        light1Particles[1].Play();
        light2Particles[0].Play();
        light2Particles[1].Play();
        light3Particles[0].Play();
        light3Particles[1].Play();
        light4Particles[0].Play();
        light4Particles[1].Play();
        light5Particles[0].Play();
        light5Particles[1].Play();
        light6Particles[0].Play();
        light6Particles[1].Play();
        light7Particles[0].Play();
        light7Particles[1].Play();
        light8Particles[0].Play();
        light8Particles[1].Play();

        light1Coll.enabled = true;
        light2Coll.enabled = true;
        light3Coll.enabled = true;
        light4Coll.enabled = true;
        light5Coll.enabled = true;
        light6Coll.enabled = true;
        light7Coll.enabled = true;
        light8Coll.enabled = true;
    }
}
