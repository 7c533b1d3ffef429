/*
 * Runs a pooled physics object. On each enable it registers in the ObjectPool's activeShells and
 * starts a lifetime timer. When it touches ground it may play one of two sounds, and its rigidbody
 * sleeps a second later. When the timer ends, or DeletNow is called, it deactivates, increments
 * usableShell and removes itself from activeShells.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class ShellCtrl : MonoBehaviour {

    int deletTime;
    public AudioClip shellSfx1;
    public AudioClip shellSfx2;
    AudioSource aSource;
    ObjectPool objPool;

    public Rigidbody rigidB;

    void Awake()
    {
        // Chosen once in Awake. The integer Random.Range excludes its maximum, so the value is 5
        // to 29 seconds, and a reused object keeps the same lifetime every time.
        deletTime = Random.Range(5, 30);
    }

    void OnEnable()
    {
        aSource = GetComponent<AudioSource>();

        if (gameObject.activeSelf)
        {
            StartCoroutine(DeletShell());
        }

        if(objPool == null)
        {
            // The pool is looked up once and stays cached across reuse.
            objPool = FindObjectOfType<ObjectPool>();
        }
        if(rigidB == null)
        {
            rigidB = transform.GetComponent<Rigidbody>();
        }
        // The object is added on every enable, and both return paths remove it again.
        objPool.activeShells.Add(this);
    }

    void OnTriggerEnter(Collider c)
    {
        if (c.tag == "GROUND")
        {
            // rand is 0 to 19, so each sound has a 1-in-20 chance and 18 of 20 landings are
            // silent.
            int rand = Random.Range(0, 20);
            if (GameMgr.instance.soundOn)
            {
                if (rand == 0)
                {
                    aSource.PlayOneShot(shellSfx1, 0.5f);
                }
                if (rand == 1)
                {
                    aSource.PlayOneShot(shellSfx2, 0.5f);
                }
            }
            // One second after touching ground, Rigidbody.Sleep stops simulating the body until
            // something wakes it.
            StartCoroutine(RiggidSleep());
        }
    }

    IEnumerator RiggidSleep()
    {
        yield return new WaitForSeconds(1f);
        rigidB.Sleep();
    }

    IEnumerator DeletShell()
    {
        yield return new WaitForSeconds(deletTime);
        gameObject.SetActive(false);
        objPool.usableShell++;
        objPool.activeShells.Remove(this);
        StopAllCoroutines();
    }

    /// <summary>
    /// Performs the same pool return as DeletShell, but immediately, without waiting for the
    /// lifetime.
    /// </summary>
    public void DeletNow()
    {
        gameObject.SetActive(false);
        objPool.usableShell++;
        objPool.activeShells.Remove(this);
        StopAllCoroutines();
    }

}
