/*
 * Auto-aims the player at a nearby alien. A trigger sphere of radius autoRange detects an alien,
 * then turns itself off while a coroutine steers the player's aim through PlayerMovCtrl's autoX
 * and autoY each frame. Aiming stops when the target dies, leaves the range, hangs, or auto-aim is
 * turned off; the aim is then zeroed and, if auto-aim is still on, the sensor is re-armed. One
 * target is tracked at a time.
 */
using System.Collections;
using UnityEngine;

public class AutoSystem : MonoBehaviour {
    public SphereCollider autoCollider;
    Player pc;
    PlayerMovCtrl pcMovCtrl;
    PlayerWPCtrl pcWPCtrl;

    public float autoRange;
    bool sencer;
    /// <summary>
    /// Starts false, so a trigger hit before OnOffAutoSystem(true) makes TurretOn exit at once,
    /// zero the aim and leave the sensor off.
    /// </summary>
    bool autoOn;

    void OnEnable() {
        sencer = true;
        pc = transform.GetComponent<Player>();
        pcMovCtrl = transform.GetComponent<PlayerMovCtrl>();
        pcWPCtrl = transform.GetComponent<PlayerWPCtrl>();
    }
    
    void OnTriggerEnter(Collider coll) {
        if (sencer && coll.tag == "ALIEN") {
            // Disabling the sphere and the flag together keeps new targets from starting a second
            // coroutine while one runs.
            autoCollider.enabled = false;
            sencer = false;
            StartCoroutine(TurretOn(coll.gameObject));
        }
    }

    IEnumerator TurretOn(GameObject target) {
        bool rangeOver = false;
        if (target.transform.GetComponent<AlienCtrl>() != null)
        {
            var alienCtrl = target.transform.GetComponent<AlienCtrl>();
            // The loop keeps running only while auto-aim is on, so turning it off ends tracking on
            // the next frame.
            while (!alienCtrl.isDie && !rangeOver && autoOn)
            {
                var targetPos = target.transform.position;
                var playerPos = transform.position;
                Vector3 temp = targetPos - playerPos;

                // Squared lengths are compared, so no square root is taken; an autoRange of 4
                // means an offset with squared length over 16 is out of range.
                if (temp.sqrMagnitude > autoRange* autoRange)
                {
                    // The aim is still written this frame; the loop ends at the next check.
                    rangeOver = true;
                }

                // The horizontal offset becomes the aim (x to autoX, z to autoY). With fireId 0
                // the player aims only while the right weapon's shootStreak is set; otherwise the
                // aim is held at zero.
                if (pc.pcWpCtrl.currentRWeapon.shootStreak) {
                    pcMovCtrl.autoX = temp.x;
                    pcMovCtrl.autoY = temp.z;
                }
                else if (pcWPCtrl.fireId == 0) {
                    pcMovCtrl.autoX = 0;
                    pcMovCtrl.autoY = 0;
                }
                else
                {
                    pcMovCtrl.autoX = temp.x;
                    pcMovCtrl.autoY = temp.z;
                }
                yield return null;
                // Only AlienCtrl targets stop on HANGING; tadpoles stop only on death, range or
                // auto-off.
                if (alienCtrl.alienState == AlienCtrl.AlienState.HANGING){
                    break;
                }
            }
        }
        else if (target.transform.GetComponent<AlienTadpole>() != null)
        {
            var alienCtrl = target.transform.GetComponent<AlienTadpole>();
            while (!alienCtrl.isDie && !rangeOver && autoOn)
            {
                var targetPos = target.transform.position;
                var playerPos = transform.position;
                Vector3 temp = targetPos - playerPos;

                if (temp.sqrMagnitude > autoRange * autoRange)
                {
                    rangeOver = true;
                }

                if (pc.pcWpCtrl.currentRWeapon.shootStreak)
                {
                    pcMovCtrl.autoX = temp.x;
                    pcMovCtrl.autoY = temp.z;
                }
                else if (pcWPCtrl.fireId == 0)
                {
                    pcMovCtrl.autoX = 0;
                    pcMovCtrl.autoY = 0;
                }
                else
                {
                    pcMovCtrl.autoX = temp.x;
                    pcMovCtrl.autoY = temp.z;
                }
                yield return null;
            }
        }



        // Reached for every target, including one with neither alien component, so the aim is
        // always cleared when tracking ends.
        pcMovCtrl.autoX = 0;
        pcMovCtrl.autoY = 0;
        if (autoOn) {
            sencer = true;
            autoCollider.enabled = true;
        }
    }

    public void OnOffAutoSystem(bool turnOn) {
        // A zero range is taken as not yet measured and is worked out from the current weapon.
        if (autoRange == 0)
        {
            RangeCheck();
        }

        if (turnOn) {
            autoCollider.enabled = true;
            sencer = true;
            autoOn = true;
        }
        else
        {
            autoCollider.enabled = false;
            pcMovCtrl.autoX = 0;
            pcMovCtrl.autoY = 0;
            sencer = false;
            autoOn = false;
        }       
    }

    /// <summary>
    /// fireId 0 uses the right weapon's totalRange; any other fireId uses a fifth of the left
    /// weapon's shootingRange, so 50 gives 10. The sphere's radius is in local units and is scaled
    /// by the transform.
    /// </summary>
    public void RangeCheck() {
        if (pcWPCtrl.fireId == 0)
        {
            autoRange = pc.pcWpCtrl.currentRWeapon.totalRange;
        }
        else
        {
            autoRange = pc.pcWpCtrl.currentLWeapon.shootingRange * 0.2f;
        }
        autoCollider.radius = autoRange;
    }
}
