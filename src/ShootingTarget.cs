/*
 * Runs a pop-up target through Animator triggers and MainSoundManager sounds. Its colliders are on
 * only while it stands, so it can only be hit then. Damage lowers HP, and the next hit after HP
 * reaches zero or below knocks it down, restores HP and disables the colliders. ShotGunDown knocks
 * it down at once.
 */
using UnityEngine;

public class ShootingTarget : MonoBehaviour {

    [HideInInspector]
    public bool standing;
    public Collider[] colls;
    public float maxHp = 10;
    float currentHp;
    Animator anim;

    void OnEnable()
    {
        currentHp = maxHp;
        anim = transform.GetComponent<Animator>();
        // Colliders on this object and its children are gathered on every enable and then switched
        // off, so the target cannot be hit until StandUp.
        colls = transform.GetComponentsInChildren<Collider>();

        ColliderOnOff(false);
    }

    public void StandUp()
    {
        MainSoundManager.instance.TargetStandSound();
        currentHp = maxHp;
        anim.SetTrigger("triStand");
        ColliderOnOff(true);
    }

    public void StandDown()
    {
        MainSoundManager.instance.TargetStandSound();
        anim.SetTrigger("triTimeOver");
        ColliderOnOff(false);
    }

    public void OnDamage(float dmg)
    {
        // Example: maxHp 10 and dmg 4 leave 6, 2 and then -2, each time playing the damage
        // reaction. The fourth hit finds HP at or below zero and knocks the target down.
        if (currentHp > 0)
        {
            MainSoundManager.instance.TargetDmgSound();
            currentHp -= dmg;
            anim.SetTrigger("triDamage");
        }
        else
        {
            MainSoundManager.instance.TargetDownSound();
            anim.SetTrigger("triDown");
            currentHp = maxHp;
            ColliderOnOff(false);
        }
    }

    /// <summary>
    /// Enables or disables every collider gathered in OnEnable, so being hittable follows the
    /// standing state.
    /// </summary>
    void ColliderOnOff(bool val)
    {
        for(int i = 0; i < colls.Length; i++)
        {
            colls[i].enabled = val;
        }
    }

    public void ShotGunDown()
    {
        MainSoundManager.instance.TargetDownSound();
        anim.SetTrigger("triDown");
        ColliderOnOff(false);
    }
}
