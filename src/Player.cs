/*
 * Builds the robot from part prefabs that RobotMgr holds, parents them under this object, and sets
 * up its effects. OnEnable caches RobotMgr, PlayerWPCtrl, PlayerMovCtrl and an optional
 * SpawnPoint. It then builds body, arm and leg before PartsAnimSetting, which reads all three.
 * Weapons, gas tank, drone, shocker and drone repair effect are built only when other code calls
 * their Make method. Each Make method replaces the previous instance, then picks EquipColor or
 * SelectColor by comparing RobotMgr.instance's equipped and selected indices. Identity decides the
 * extras: PLAYER gets repair and refuel effects and the spawn position, and CUTSCENE gets a
 * cutscene animator controller.
 */
using UnityEngine;
using System.Collections.Generic;

public class Player : MonoBehaviour
{
    public enum Identity
    {
        PLAYER, LOCAL, CUTSCENE
    }

    /// <summary>
    /// These three flags are static, so they are shared by every Player instance; PlayerDmgCtrl
    /// reads and writes isEmergency and isDie, and its countdown runs only while inBattle is true.
    /// </summary>
    [HideInInspector]
    public static bool isEmergency;
    [HideInInspector]
    public static bool isDie = false;
    [HideInInspector]
    public static bool inBattle;

    public Identity identity;

    [HideInInspector]
    public float magnetPower;
    [HideInInspector]
    public float armPower;
    [HideInInspector]
    public float rWpMaxTemp;
    [HideInInspector]
    public float armRange;
    [HideInInspector]
    public float gasTankMaxVolume;

    [HideInInspector]
    public GameObject currentBody;    
    [HideInInspector]
    public GameObject currentArm;
    [HideInInspector]
    public GameObject currentLeg;
    public List<Animator> partsAnims;

    [HideInInspector]
    public GameObject currentRWp;
    [HideInInspector]
    public GameObject currentLWp;
    [HideInInspector]
    public GameObject currentGasTank;
    [HideInInspector]
    public GameObject currentDrone;
    [HideInInspector]
    public ElecShockerCtrl currentElecShocker;

    /// <summary>
    /// Found by name in OnEnable and used for the prefab arrays; the color choice in the Make
    /// methods reads the RobotMgr.instance static instead.
    /// </summary>
    private RobotMgr robotMgr;
    [HideInInspector]
    public PlayerWPCtrl pcWpCtrl;
    RuntimeAnimatorController robotCsAnim;
    Transform spawnPoint;
    PlayerMovCtrl pcMovCtrl;

    public Transform gasTankHolder1;
    public Transform gasTankHolder2;
    public Transform droneHolder1;
    public Transform droneHolder2;
    public Transform elecShockerHolder;
    public Transform wpRHolder;
    public Transform wpLHolder;
    public ParticleSystem elecShockerEff;
    public ParticleSystem droneRepairEff;

    // Repair Particle
    public GameObject repairParticle;
    private GameObject _repairParticle;
    public ParticleSystem[] repairParticles;

    // Refuel Particle
    public GameObject refuelParticle;
    private GameObject _refuelParticle;
    public ParticleSystem[] refuelParticles;


    /// <summary>
    /// Runs on every enable, so the body, arm and leg are rebuilt each time; each Make method
    /// destroys the part it replaces.
    /// </summary>
    void OnEnable()
    {
        robotMgr = GameObject.Find("RobotManager").GetComponent<RobotMgr>();
        // Loads the cutscene controller from Resources and keeps an instantiated copy, which
        // PartsAnimSetting assigns only for CUTSCENE identity.
        robotCsAnim = (RuntimeAnimatorController)Instantiate(Resources.Load("Anim_RobotCS"));
        pcWpCtrl = transform.GetComponent<PlayerWPCtrl>();
        pcMovCtrl = transform.GetComponent<PlayerMovCtrl>();

        // SpawnPoint is optional; when it is missing spawnPoint stays null and Start leaves the
        // position alone.
        if (GameObject.Find("SpawnPoint"))
        {
            spawnPoint = GameObject.Find("SpawnPoint").GetComponent<Transform>();
        }

        // The order matters: PartsAnimSetting calls GetComponent on currentBody, currentArm and
        // currentLeg, so all three must exist first.
        MakeBodyParts(robotMgr.bodyIdx);
        MakeArmParts(robotMgr.armIdx);
        MakeLegParts(robotMgr.legIdx);
        PartsAnimSetting();

        if (identity == Identity.PLAYER)
        {
            // The effects of an earlier enable are destroyed, so a re-enable does not pile them up.
            if (_repairParticle)
            {
                Destroy(_repairParticle);
            }
            if (_refuelParticle)
            {
                Destroy(_refuelParticle);
            }
            // The effect is placed at this object's position with the prefab's own rotation and
            // kept as a child, so it follows the robot.
            _repairParticle =
            Instantiate(repairParticle, transform.position, repairParticle.transform.rotation, transform);
            _repairParticle.transform.position = this.transform.position;
            _repairParticle.transform.SetParent(this.transform);

            // This replaces any inspector-assigned array with the systems of the new instance,
            // which PlayRepairEff then plays.
            repairParticles = _repairParticle.GetComponentsInChildren<ParticleSystem>();

            _refuelParticle =
            Instantiate(refuelParticle, transform.position, refuelParticle.transform.rotation, transform);
            _refuelParticle.transform.position = this.transform.position;
            _refuelParticle.transform.SetParent(this.transform);

            refuelParticles = _refuelParticle.GetComponentsInChildren<ParticleSystem>();
        }
    }

    /// <summary>
    /// Start runs once, after the first OnEnable, so the move to the spawn point happens only once
    /// even if the object is re-enabled.
    /// </summary>
    void Start()
    {
        if (identity == Identity.PLAYER && spawnPoint != null)
        {
            transform.position = spawnPoint.position;
        }
    }

    /// <summary>
    /// idx indexes robotMgr.Bodys, and an index out of range throws. The color does not depend on
    /// idx: it compares RobotMgr.instance.bodyIdx with selectBodyIdx.
    /// </summary>
    public void MakeBodyParts(int idx)
    {
        if (currentBody)
        {
            Destroy(currentBody);
        }

        // Spawned at this object's position and rotation and then parented, so the part sits at
        // the robot's origin.
        currentBody = Instantiate(robotMgr.Bodys[idx], transform.position, transform.rotation);

        currentBody.GetComponent<Transform>().SetParent(this.transform);

        PartsBody currentBodyCtrl = currentBody.transform.GetComponent<PartsBody>();
        // With no RobotMgr.instance, neither color method is called. For example, bodyIdx 2 and
        // selectBodyIdx 2 give EquipColor, while selectBodyIdx 3 gives SelectColor.
        if (RobotMgr.instance)
        {
            if (RobotMgr.instance.bodyIdx == RobotMgr.instance.selectBodyIdx)
            {
                currentBodyCtrl.EquipColor();
            }
            else
            {
                currentBodyCtrl.SelectColor();
            }
        }
    }

    /// <summary>
    /// Same pattern as MakeBodyParts, using Arms and armIdx against selectArmIdx.
    /// </summary>
    public void MakeArmParts(int idx)
    {
        if (currentArm)
        {
            Destroy(currentArm);
        }

        currentArm = Instantiate(robotMgr.Arms[idx], transform.position, transform.rotation);

        currentArm.GetComponent<Transform>().SetParent(this.transform);

        PartsBody currentArmCtrl = currentArm.transform.GetComponent<PartsBody>();
        if (RobotMgr.instance)
        {
            if (RobotMgr.instance.armIdx == RobotMgr.instance.selectArmIdx)
            {
                currentArmCtrl.EquipColor();
            }
            else
            {
                currentArmCtrl.SelectColor();
            }
        }
    }

    /// <summary>
    /// Same pattern as MakeBodyParts, using Legs and legIdx against selectLegIdx.
    /// </summary>
    public void MakeLegParts(int idx)
    {
        if (currentLeg)
        {
            Destroy(currentLeg);
        }

        currentLeg = Instantiate(robotMgr.Legs[idx], transform.position, transform.rotation);

        currentLeg.GetComponent<Transform>().SetParent(this.transform);

        PartsBody currentLegCtrl = currentLeg.transform.GetComponent<PartsBody>();
        if (RobotMgr.instance)
        {
            if (RobotMgr.instance.legIdx == RobotMgr.instance.selectLegIdx)
            {
                currentLegCtrl.EquipColor();
            }
            else
            {
                currentLegCtrl.SelectColor();
            }
        }
    }

    /// <summary>
    /// The weapon is spawned at wpRHolder and parented there, so it follows that holder instead of
    /// the robot root.
    /// </summary>
    public void MakeRWp(int idx)
    {
        if (currentRWp)
        {
            Destroy(currentRWp);
        }

        currentRWp = Instantiate(robotMgr.rWps[idx], wpRHolder.position, wpRHolder.rotation);
        currentRWp.transform.parent = wpRHolder;

        // The weapon controller receives this prefab's WPTypeGun component, which is null if the
        // prefab has none.
        this.pcWpCtrl.currentRWeapon = currentRWp.GetComponent<WPTypeGun>();

        PartsBody currentRWpCtrl = currentRWp.transform.GetComponent<PartsBody>();
        if (RobotMgr.instance)
        {
            if (RobotMgr.instance.rWpIdx == RobotMgr.instance.selectRWpIdx)
            {
                currentRWpCtrl.EquipColor();
            }
            else
            {
                currentRWpCtrl.SelectColor();
            }
        }    
    }

    /// <summary>
    /// Mirrors MakeRWp for the left holder. PlayerDmgCtrl.Dead calls StopLWeapon on the
    /// WPTypeThrower assigned here.
    /// </summary>
    public void MakeLWp(int idx)
    {
        if (currentLWp)
        {
            Destroy(currentLWp);
        }

        currentLWp = Instantiate(robotMgr.lWps[idx], wpLHolder.position, wpLHolder.rotation);
        currentLWp.transform.parent = wpLHolder;

        this.pcWpCtrl.currentLWeapon = currentLWp.GetComponent<WPTypeThrower>();

        PartsBody currentLWpCtrl = currentLWp.transform.GetComponent<PartsBody>();
        if (RobotMgr.instance)
        {
            if (RobotMgr.instance.lWpIdx == RobotMgr.instance.selectLWpIdx)
            {
                currentLWpCtrl.EquipColor();
            }
            else
            {
                currentLWpCtrl.SelectColor();
            }
        }
    }

    /// <summary>
    /// A DOUBLE tank has a second root that is re-parented to the second holder, so destroying
    /// currentGasTank does not take that root along: it is destroyed on its own.
    /// </summary>
    public void MakeGasTank(int idx)
    {
        if (currentGasTank)
        {
            GasTankCtrl oldTank = currentGasTank.GetComponent<GasTankCtrl>();
            // The old tank's type is read before it is destroyed, because its second root now
            // lives under gasTankHolder2.
            if (oldTank && oldTank.type == GasTankCtrl.TankType.DOUBLE)
            {
                Destroy(oldTank.root2.gameObject);
            }
            Destroy(currentGasTank);
        }

        currentGasTank = Instantiate(robotMgr.gasTanks[idx], gasTankHolder1.position, gasTankHolder1.rotation);
        currentGasTank.transform.parent = gasTankHolder1;

        GasTankCtrl tank = currentGasTank.GetComponent<GasTankCtrl>();
        // Only a DOUBLE tank uses the second holder: root2 takes that holder's exact position and
        // rotation and then becomes its child.
        if (tank.type == GasTankCtrl.TankType.DOUBLE)
        {
            tank.root2.position = gasTankHolder2.position;
            tank.root2.rotation = gasTankHolder2.rotation;
            tank.root2.parent = gasTankHolder2;
        }

        PartsBody currentTankCtrl = currentGasTank.transform.GetComponent<PartsBody>();
        if (RobotMgr.instance)
        {
            if (RobotMgr.instance.gasTankIdx == RobotMgr.instance.selectGasTankIdx)
            {
                currentTankCtrl.EquipColor();
            }
            else
            {
                currentTankCtrl.SelectColor();
            }
        }
    }

    /// <summary>
    /// Only droneHolder1 is used here. The same destroy, spawn, parent and color steps as the other
    /// parts apply.
    /// </summary>
    public void MakeDrone(int idx)
    {
        if (currentDrone)
        {
            Destroy(currentDrone);
        }

        currentDrone = Instantiate(robotMgr.drones[idx], droneHolder1.position, droneHolder1.rotation);
        currentDrone.transform.parent = droneHolder1;

        PartsBody currentDroneCtrl = currentDrone.transform.GetComponent<PartsBody>();
        if (RobotMgr.instance)
        {
            if (RobotMgr.instance.droneIdx == RobotMgr.instance.selectDroneIdx)
            {
                currentDroneCtrl.EquipColor();
            }
            else
            {
                currentDroneCtrl.SelectColor();
            }
        }
    }

    /// <summary>
    /// Like the other Make methods, the previous effect is destroyed first. The shocker is taken
    /// from RobotMgr as is, not instantiated.
    /// </summary>
    public void MakeElecShocker(int idx)
    {
        if (elecShockerEff)
        {
            Destroy(elecShockerEff.gameObject);
        }
        // The effect sits 0.5 units above the shocker holder.
        var tmpposition = new Vector3(elecShockerHolder.position.x, elecShockerHolder.position.y + 0.5f, elecShockerHolder.position.z);
        // The shocker comes from robotMgr.elecShockers by idx; only its elecEffect is
        // instantiated.
        currentElecShocker = robotMgr.elecShockers[idx];
        elecShockerEff = Instantiate(currentElecShocker.elecEffect, tmpposition,
                                             elecShockerHolder.rotation);
        elecShockerEff.transform.parent = elecShockerHolder;
        // EmissionModule writes through to its particle system, so disabling it on this local copy
        // stops the new effect from emitting until other code turns it on.
        var temp = elecShockerEff.emission;
        temp.enabled = false;

        // The effect is handed to PlayerMovCtrl only when that component exists on this object.
        if (pcMovCtrl)
        {
            pcMovCtrl.eShockParticle = elecShockerEff;
        }
    }

    /// <summary>
    /// The repair effect sits 1.0 unit above the shocker holder. It is made and parented only when
    /// pcMovCtrl exists.
    /// </summary>
    public void MakeDroneRepairEff()
    {
        // Only PLAYER identity gets the drone repair effect; other identities do nothing here.
        if (identity == Identity.PLAYER)
        {
            Vector3 tmpDroneEffPos = new Vector3(elecShockerHolder.position.x, elecShockerHolder.position.y + 1.0f, elecShockerHolder.position.z);

            if (pcMovCtrl)
            {
                pcMovCtrl.droneRepairParticle = Instantiate(droneRepairEff, tmpDroneEffPos, droneRepairEff.transform.rotation);
                pcMovCtrl.droneRepairParticle.transform.parent = elecShockerHolder;
            }
        }
    }

    /// <summary>
    /// A new list is built on each call, in the order body, arm, leg, so it always has three
    /// entries. PlayerDmgCtrl loops over it to mirror parameters and triggers onto every part.
    /// </summary>
    public void PartsAnimSetting()
    {
        partsAnims = new List<Animator>();
        partsAnims.Add(currentBody.GetComponent<Animator>());
        partsAnims.Add(currentArm.GetComponent<Animator>());
        partsAnims.Add(currentLeg.GetComponent<Animator>());

        // For CUTSCENE, every part animator gets the same copied cutscene controller from
        // OnEnable.
        if (this.identity == Identity.CUTSCENE)
        {
            for (int i = 0; i < partsAnims.Count; i++)
            {
                partsAnims[i].runtimeAnimatorController = robotCsAnim;
            }
        }
    }

    /// <summary>
    /// Plays the systems collected in OnEnable for PLAYER; for other identities this uses whatever
    /// array the inspector set.
    /// </summary>
    public void PlayRepairEff()
    {
        for (int i = 0; i < repairParticles.Length; i++)
        {
            repairParticles[i].Play();
        }
    }

    /// <summary>
    /// Same as PlayRepairEff, for the refuel systems.
    /// </summary>
    public void PlayRefuelEff()
    {
        for (int i = 0; i < refuelParticles.Length; i++)
        {
            refuelParticles[i].Play();
        }
    }
}
