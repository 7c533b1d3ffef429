/*
 * Keeps one scene-wide store of reusable game objects: ejected shells, alien projectiles, maggot
 * blood, pickup items, a muzzle flare effect and enemy instances. Each reusable kind pairs a list
 * with a usable counter. When the counter is zero, a spawn call instantiates a new object and
 * appends it. Otherwise it reactivates the first inactive entry in the list and decrements the
 * counter. Only the muzzle flare counter is raised here, by a timed coroutine. The enemy Make
 * methods only create inactive instances, mark bosses and scale stats by the GameMgr difficulty;
 * other scripts reach everything through the static instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; if a second ObjectPool runs Awake, it replaces this reference.
    /// </summary>
    public static ObjectPool instance;

    //재활용 하기 위한 프리팹 리스트
    public GameObject shellPrefab;
    public GameObject salivaProjectile;
    public GameObject spiderBlueProjectile;
    /// <summary>
    /// One variant is picked at random each time a new blood object is instantiated, so the array
    /// must not be empty when FireAlienMaggotBlood has to create one.
    /// </summary>
    public GameObject[] alienMaggotBloods;

    public GameObject houndPrefab;
    public GameObject houndApePrefab;
    public GameObject alienRobotPrefab;
    public GameObject spiderPrefab;
    public GameObject spiderBluePrefab;
    public GameObject spiderGreenPrefab;
    public GameObject spiderQueenPrefab;
    public GameObject spiderQueenVariPrefab;
    public GameObject spiderTurtlePrefab;
    public GameObject spiderTurtleChildOnePrefab;
    public GameObject spiderTurtleChildTwoPrefab;
    public GameObject salivaPrefab;
    public GameObject flyPrefab;
    public GameObject hardMitePrefab;
    public GameObject maggotPrefab;
    public GameObject crabPrefab;
    public GameObject alligatorPrefab;
    public GameObject starFishPrefab;
    public GameObject queenPrefab;
    public GameObject bomberPrefab;
    public GameObject rhinoPrefab;
    public GameObject effMuzzleFlare1;
    public GameObject itemGristiumPrefab;
    public GameObject itemGemPrefab;

    //풀링할 개수 체크용
    [HideInInspector]
    public int usableShell = 0;
    /// <summary>
    /// Counts inactive, reusable objects in the matching pool. This file only decrements these
    /// counters, so while one stays at zero every request instantiates a new object.
    /// </summary>
    [HideInInspector]
    public int usableSalivaProjectile = 0;
    [HideInInspector]
    public int usableSpiderBlueProjectile = 0;
    [HideInInspector]
    public int usableAlienMaggotBlood = 0;
    [HideInInspector]
    public int usableGristium = 0;
    [HideInInspector]
    public int usableGem = 0;
    /// <summary>
    /// The only counter kept fully in this file: decremented on reuse and incremented by
    /// TurnOffEffect.
    /// </summary>
    int usableEffMuzzleFlare1 = 0;

    //풀링한 개채 리스트
    List<GameObject> shellPool = new List<GameObject>();
    /// <summary>
    /// Enemy lists filled by the Make methods below; nothing in this file reads them back.
    /// </summary>
    [HideInInspector]
    public List<GameObject> houndPool = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> houndApePool = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> alienRobotPool = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> spiderPool = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> spiderBluePool = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> spiderGreenPool = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> spiderQueenPool = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> spiderQueenVariPool = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> spiderTurtlePool = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> spiderTurtleChildOnePool = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> spiderTurtleChildTwoPool = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> salivaPool = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> flyPool = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> hardMitePool = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> maggotPool = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> crabPool = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> alligatorPool = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> starFishPool = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> queenPool = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> bomberPool = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> rhinoPool = new List<GameObject>();

    /// <summary>
    /// Reusable projectile, blood and item lists, scanned front to back for the first inactive
    /// entry.
    /// </summary>
    [HideInInspector]
    public List<GameObject> salivaProjectilePool = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> spiderBlueProjectilePool = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> alienMaggotBloodPool = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> itemGristiumPool = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> itemGemPool = new List<GameObject>();
    [HideInInspector]
    List<GameObject> effMuzzleFlare1Pool = new List<GameObject>();

    /// <summary>
    /// Read only by ShellCountCtrl, which treats index 0 as the shell to remove when the list grows
    /// past 30.
    /// </summary>
    public List<ShellCtrl> activeShells = new List<ShellCtrl>();

    /// <summary>
    /// Runs before any Start, so scripts that read instance in Start find it assigned.
    /// </summary>
    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Creates a new shell at the ejection transform, registers it in shellPool and throws it. The
    /// pose is copied before activation, and the impulse is added after it.
    /// </summary>
    void MakeShell(Transform pos, GameObject _shell)
    {
        GameObject newShell = Instantiate(_shell);
        // The prefab must carry a Rigidbody; the force and torque calls below use it without a
        // null check.
        Rigidbody rb = newShell.GetComponent<Rigidbody>();

        newShell.transform.position = pos.position;
        newShell.transform.rotation = pos.rotation;

        newShell.SetActive(true);
        shellPool.Add(newShell);

        // Pushes the shell forward by 120 to 200 and sideways along negative right by 10 to 30.
        // For example, 150 forward and 20 gives forward*150 - right*20, so shells fly out ahead
        // and to the left of the transform.
        rb.AddForce(pos.forward * Random.Range(120f, 200f)
                    + pos.right * -Random.Range(10f, 30f));

        // Spin about the transform's up axis, randomised between 100 and 700 so shells tumble
        // differently.
        rb.AddTorque(pos.up * Random.Range(100f, 700f));
    }

    /// <summary>
    /// Entry point for shell ejection. It reuses an inactive shell when the counter says one
    /// exists, otherwise it makes a new one, then enforces the active-shell cap.
    /// </summary>
    public void ShellEjection(Transform pos, GameObject shell)
    {
        if (usableShell == 0)
        {
            MakeShell(pos, shell);
        }
        else
        {
            // The reuse path repeats MakeShell's pose, activation and random throw on the found
            // shell, so both paths behave the same in flight.
            for (int i = 0; i < shellPool.Count; i++)
            {
                if (!shellPool[i].activeSelf)
                {
                    Rigidbody rb = shellPool[i].GetComponent<Rigidbody>();

                    shellPool[i].transform.position = pos.position;
                    shellPool[i].transform.rotation = pos.rotation;

                    shellPool[i].SetActive(true);

                    rb.AddForce(pos.forward * Random.Range(120f, 200f)
                                    + pos.right * -Random.Range(10f, 30f));

                    rb.AddTorque(pos.up * Random.Range(100f, 700f));

                    // Consumes one reusable slot, and the break stops at the first inactive shell.
                    // If no shell is inactive, nothing is spawned and the counter is left
                    // unchanged.
                    usableShell--;
                    break;
                }
            }
        }
        // Runs after both paths, so the cap is checked on every ejection.
        ShellCountCtrl();
    }

    void ShellCountCtrl()
    {
        // Removes at most one shell per call. With 31 entries, DeletNow is called on
        // activeShells[0] and the oldest-listed shell is handed back.
        if (activeShells.Count > 30)
        {
            activeShells[0].DeletNow();
        }
    }

    /// <summary>
    /// New projectiles are activated before their pose is set, and SetValue passes the power to the
    /// AlienProjectile component.
    /// </summary>
    void MakeSalivaProjectile(Transform pos, float pow)
    {
        GameObject newSalivaProjectile = Instantiate(salivaProjectile);
        newSalivaProjectile.SetActive(true);
        newSalivaProjectile.transform.position = pos.position;
        newSalivaProjectile.transform.rotation = pos.rotation;
        // The prefab must carry an AlienProjectile component, or this call throws.
        newSalivaProjectile.GetComponent<AlienProjectile>().SetValue(pow);

        salivaProjectilePool.Add(newSalivaProjectile);
    }

    /// <summary>
    /// Same reuse scheme as shells. SetValue is called again on every reuse, so a recycled
    /// projectile carries the power of the current shot rather than its previous one.
    /// </summary>
    public void FireSalivaProjec(Transform pos, float pow)
    {
        if (usableSalivaProjectile == 0)
        {
            MakeSalivaProjectile(pos, pow);
        }
        else
        {
            for (int i = 0; i < salivaProjectilePool.Count; i++)
            {
                if (!salivaProjectilePool[i].activeSelf)
                {
                    salivaProjectilePool[i].transform.position = pos.position;
                    salivaProjectilePool[i].transform.rotation = pos.rotation;
                    salivaProjectilePool[i].SetActive(true);
                    salivaProjectilePool[i].GetComponent<AlienProjectile>().SetValue(pow);
                    usableSalivaProjectile--;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Same steps as MakeSalivaProjectile, for the blue spider projectile prefab and its own list.
    /// </summary>
    void MakeSpiderBlueProjectile(Transform pos,float pow)
    {
        GameObject newSpiderBlueProjectile = Instantiate(spiderBlueProjectile);
        newSpiderBlueProjectile.SetActive(true);
        newSpiderBlueProjectile.transform.position = pos.position;
        newSpiderBlueProjectile.transform.rotation = pos.rotation;
        newSpiderBlueProjectile.GetComponent<AlienProjectile>().SetValue(pow);
        spiderBlueProjectilePool.Add(newSpiderBlueProjectile);
    }

    /// <summary>
    /// Mirrors FireSalivaProjec with its own counter and list, so the two projectile kinds never
    /// share objects.
    /// </summary>
    public void FireSpiderBlueProjectile(Transform pos, float pow)
    {
        if (usableSpiderBlueProjectile == 0)
        {
            MakeSpiderBlueProjectile(pos,pow);
        }
        else
        {
            for (int i = 0; i < spiderBlueProjectilePool.Count; i++)
            {
                if (!spiderBlueProjectilePool[i].activeSelf)
                {
                    spiderBlueProjectilePool[i].transform.position = pos.position;
                    spiderBlueProjectilePool[i].transform.rotation = pos.rotation;
                    spiderBlueProjectilePool[i].SetActive(true);
                    spiderBlueProjectilePool[i].GetComponent<AlienProjectile>().SetValue(pow);
                    usableSpiderBlueProjectile--;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// The new blood object is placed by Instantiate with the given position and rotation. It is
    /// then optionally parented to a moving prop so it follows that prop.
    /// </summary>
    void MakeAlienMaggotBlood(Vector3 pos, Quaternion rot, Transform movePropTr)
    {
        // The integer Random.Range excludes the upper bound. With 3 variants, bloodnum is 0, 1 or
        // 2.
        int bloodnum = Random.Range(0, alienMaggotBloods.Length);
        GameObject newAlienMaggotBlood = Instantiate(alienMaggotBloods[bloodnum], pos, rot);
        newAlienMaggotBlood.SetActive(true);
        alienMaggotBloodPool.Add(newAlienMaggotBlood);
        // With no prop given, the new blood stays at the scene root.
        if(movePropTr != null)
        {
            newAlienMaggotBlood.transform.SetParent(movePropTr);
        }
    }

    /// <summary>
    /// Reused blood keeps the variant it was created with; only pose and parent change.
    /// </summary>
    public void FireAlienMaggotBlood(Vector3 pos, Quaternion rot, Transform movePropTr)
    {
        if (usableAlienMaggotBlood == 0)
        {
            MakeAlienMaggotBlood(pos, rot, movePropTr);
        }
        else
        {
            for (int i = 0; i < alienMaggotBloodPool.Count; i++)
            {
                if (!alienMaggotBloodPool[i].activeSelf)
                {
                    alienMaggotBloodPool[i].transform.position = pos;
                    alienMaggotBloodPool[i].transform.rotation = rot;
                    alienMaggotBloodPool[i].SetActive(true);
                    // The parent is set after position and rotation, and SetParent keeps world
                    // placement by default, so the blood stays where it was put.
                    if (movePropTr != null)
                    {
                        alienMaggotBloodPool[i].transform.SetParent(movePropTr);
                    }
                    else
                    {
                        // Clearing the parent detaches blood that was attached to a prop on an
                        // earlier use, so it no longer follows that old prop.
                        alienMaggotBloodPool[i].transform.SetParent(null);
                    }
                    usableAlienMaggotBlood--;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Places a new gristium item at the given transform's position and rotation and registers it
    /// for later reuse.
    /// </summary>
    void MakeGristium(Transform pos)
    {
        GameObject newItemGristium = Instantiate(itemGristiumPrefab);
        newItemGristium.SetActive(true);
        newItemGristium.transform.position = pos.position;
        newItemGristium.transform.rotation = pos.rotation;
        itemGristiumPool.Add(newItemGristium);
    }

    /// <summary>
    /// Uses &lt;= 0 rather than == 0, so a negative counter also leads to instantiation.
    /// </summary>
    public void BurstGristium(Transform pos)
    {
        if (usableGristium <= 0)
        {
            MakeGristium(pos);
            // Clamps the counter back to zero, so a negative value does not carry into later
            // calls.
            usableGristium = 0;
        }
        else
        {
            for (int i = 0; i < itemGristiumPool.Count; i++)
            {
                if (!itemGristiumPool[i].activeSelf)
                {
                    // Reuse moves the item but keeps its old rotation; only newly made items copy
                    // the transform's rotation.
                    itemGristiumPool[i].transform.position = pos.position;
                    itemGristiumPool[i].SetActive(true);
                    usableGristium--;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Same creation steps as MakeGristium, for the gem prefab.
    /// </summary>
    void MakeGem(Transform pos)
    {
        GameObject newItemGem = Instantiate(itemGemPrefab);
        newItemGem.SetActive(true);
        newItemGem.transform.position = pos.position;
        newItemGem.transform.rotation = pos.rotation;
        itemGemPool.Add(newItemGem);
    }

    /// <summary>
    /// Unlike BurstGristium, this checks only == 0, so a negative usableGem sends the call into the
    /// scan path.
    /// </summary>
    public void BurstGem(Transform pos)
    {
        if (usableGem == 0)
        {
            MakeGem(pos);
        }
        else
        {
            for (int i = 0; i < itemGemPool.Count; i++)
            {
                if (!itemGemPool[i].activeSelf)
                {
                    // As with gristium, a reused gem keeps its previous rotation.
                    itemGemPool[i].transform.position = pos.position;

                    itemGemPool[i].SetActive(true);

                    usableGem--;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Spawns the flare with identity rotation and schedules its own shutdown, so every new flare
    /// returns to the pool by itself.
    /// </summary>
    void MakeMuzzleFlare1(Vector3 pos)
    {
        GameObject newMuzzleFlare1 = Instantiate(effMuzzleFlare1, pos, Quaternion.identity);
        newMuzzleFlare1.SetActive(true);
        effMuzzleFlare1Pool.Add(newMuzzleFlare1);

        // Half a second later, TurnOffEffect deactivates this flare and raises
        // usableEffMuzzleFlare1, making it findable by the scan below.
        StartCoroutine(TurnOffEffect(newMuzzleFlare1, .5f));
    }

    /// <summary>
    /// Because each flare schedules its own return, the counter here matches the number of flares
    /// whose timer has finished and that have not yet been reused.
    /// </summary>
    public void EffOnMuzzleFlare1(Vector3 pos)
    {
        if (usableEffMuzzleFlare1 == 0)
        {
            MakeMuzzleFlare1(pos);
        }
        else
        {
            for (int i = 0; i < effMuzzleFlare1Pool.Count; i++)
            {
                if (!effMuzzleFlare1Pool[i].activeSelf)
                {
                    effMuzzleFlare1Pool[i].transform.position = pos;

                    effMuzzleFlare1Pool[i].SetActive(true);

                    usableEffMuzzleFlare1--;

                    // A reused flare gets a fresh 0.5-second timer. Each activation is paired with
                    // exactly one increment later, which keeps the counter balanced.
                    StartCoroutine(TurnOffEffect(effMuzzleFlare1Pool[i], .5f));
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Coroutine started on this component. It waits _time seconds, hides the effect and hands one
    /// slot back to the muzzle flare counter, so it suits only that pool.
    /// </summary>
    IEnumerator TurnOffEffect(GameObject eff, float _time)
    {
        yield return new WaitForSeconds(_time);
        eff.SetActive(false);
        // This increment is what lets EffOnMuzzleFlare1 take its reuse path.
        usableEffMuzzleFlare1++;
    }

    /// <summary>
    /// Enemy Make methods all follow one pattern: instantiate the prefab, call OffAlien so the new
    /// enemy starts switched off, store it in its list, optionally mark it BOSS, then scale its
    /// stats.
    /// </summary>
    public void MakeAlienRobot(bool isBoss)
    {
        GameObject newAlien = Instantiate(alienRobotPrefab);
        AlienCtrl alienCtrl = newAlien.GetComponent<AlienCtrl>();
        alienCtrl.OffAlien();
        alienRobotPool.Add(newAlien);
        // Bosses get BOSS before DifficultyCtrl runs, so difficulty scaling applies on top of
        // whatever the type implies.
        if (isBoss)
        {
            alienCtrl.type = AlienCtrl.AlienType.BOSS;
        }
        // Scaling runs once per new instance, so values do not compound across calls.
        DifficultyCtrl(alienCtrl);
    }

    /// <summary>
    /// Identical to MakeAlienRobot except for the prefab and the target list; the same holds for
    /// the Make methods that follow.
    /// </summary>
    public void MakeSpider(bool isBoss)
    {
        GameObject newAlien = Instantiate(spiderPrefab);
        AlienCtrl alienCtrl = newAlien.GetComponent<AlienCtrl>();
        alienCtrl.OffAlien();
        spiderPool.Add(newAlien);
        if (isBoss)
        {
            alienCtrl.type = AlienCtrl.AlienType.BOSS;
        }
        DifficultyCtrl(alienCtrl);
    }

    public void MakeSpiderBlue(bool isBoss)
    {
        GameObject newAlien = Instantiate(spiderBluePrefab);
        AlienCtrl alienCtrl = newAlien.GetComponent<AlienCtrl>();
        alienCtrl.OffAlien();
        spiderBluePool.Add(newAlien);
        if (isBoss)
        {
            alienCtrl.type = AlienCtrl.AlienType.BOSS;
        }
        DifficultyCtrl(alienCtrl);
    }

    public void MakeSpiderGreen(bool isBoss)
    {
        GameObject newAlien = Instantiate(spiderGreenPrefab);
        AlienCtrl alienCtrl = newAlien.GetComponent<AlienCtrl>();
        alienCtrl.OffAlien();
        spiderGreenPool.Add(newAlien);
        if (isBoss)
        {
            alienCtrl.type = AlienCtrl.AlienType.BOSS;
        }
        DifficultyCtrl(alienCtrl);
    }

    public void MakeSpiderQueen(bool isBoss)
    {
        GameObject newAlien = Instantiate(spiderQueenPrefab);
        AlienCtrl alienCtrl = newAlien.GetComponent<AlienCtrl>();
        alienCtrl.OffAlien();
        spiderQueenPool.Add(newAlien);
        if (isBoss)
        {
            alienCtrl.type = AlienCtrl.AlienType.BOSS;
        }
        DifficultyCtrl(alienCtrl);
    }

    public void MakeSpiderQueenVari(bool isBoss)
    {
        GameObject newAlien = Instantiate(spiderQueenVariPrefab);
        AlienCtrl alienCtrl = newAlien.GetComponent<AlienCtrl>();
        alienCtrl.OffAlien();
        spiderQueenVariPool.Add(newAlien);
        if (isBoss)
        {
            alienCtrl.type = AlienCtrl.AlienType.BOSS;
        }
        DifficultyCtrl(alienCtrl);
    }

    public void MakeSpiderTurtle(bool isBoss)
    {
        GameObject newAlien = Instantiate(spiderTurtlePrefab);
        AlienCtrl alienCtrl = newAlien.GetComponent<AlienCtrl>();
        alienCtrl.OffAlien();
        spiderTurtlePool.Add(newAlien);
        if (isBoss)
        {
            alienCtrl.type = AlienCtrl.AlienType.BOSS;
        }
        DifficultyCtrl(alienCtrl);
    }

    public void MakeSpiderTurtleChildOne(bool isBoss)
    {
        GameObject newAlien = Instantiate(spiderTurtleChildOnePrefab);
        AlienCtrl alienCtrl = newAlien.GetComponent<AlienCtrl>();
        alienCtrl.OffAlien();
        spiderTurtleChildOnePool.Add(newAlien);
        if (isBoss)
        {
            alienCtrl.type = AlienCtrl.AlienType.BOSS;
        }
        DifficultyCtrl(alienCtrl);
    }

    public void MakeSpiderTurtleChildTwo(bool isBoss)
    {
        GameObject newAlien = Instantiate(spiderTurtleChildTwoPrefab);
        AlienCtrl alienCtrl = newAlien.GetComponent<AlienCtrl>();
        alienCtrl.OffAlien();
        spiderTurtleChildTwoPool.Add(newAlien);
        if (isBoss)
        {
            alienCtrl.type = AlienCtrl.AlienType.BOSS;
        }
        DifficultyCtrl(alienCtrl);
    }

    public void MakeHound(bool isBoss)
    {
        GameObject newAlien = Instantiate(houndPrefab);
        AlienCtrl alienCtrl = newAlien.GetComponent<AlienCtrl>();
        alienCtrl.OffAlien();
        houndPool.Add(newAlien);
        if (isBoss)
        {
            alienCtrl.type = AlienCtrl.AlienType.BOSS;
        }
        DifficultyCtrl(alienCtrl);
    }

    public void MakeHoundApe(bool isBoss)
    {
        GameObject newAlien = Instantiate(houndApePrefab);
        AlienCtrl alienCtrl = newAlien.GetComponent<AlienCtrl>();
        alienCtrl.OffAlien();
        houndApePool.Add(newAlien);
        if (isBoss)
        {
            alienCtrl.type = AlienCtrl.AlienType.BOSS;
        }
        DifficultyCtrl(alienCtrl);
    }

    public void MakeSaliva(bool isBoss)
    {
        GameObject newAlien = Instantiate(salivaPrefab);
        AlienCtrl alienCtrl = newAlien.GetComponent<AlienCtrl>();
        alienCtrl.OffAlien();
        salivaPool.Add(newAlien);
        if (isBoss)
        {
            alienCtrl.type = AlienCtrl.AlienType.BOSS;
        }
        DifficultyCtrl(alienCtrl);
    }

    /// <summary>
    /// The fly prefab is driven by AlienTadpole instead of AlienCtrl, yet it still takes its type
    /// value from AlienCtrl.AlienType.
    /// </summary>
    public void MakeFly(bool isBoss)
    {
        GameObject newAlien = Instantiate(flyPrefab);
        // The prefab must carry AlienTadpole, or the following calls throw.
        AlienTadpole alienCtrl = newAlien.GetComponent<AlienTadpole>();
        alienCtrl.OffAlien();
        flyPool.Add(newAlien);
        if (isBoss)
        {
            alienCtrl.type = AlienCtrl.AlienType.BOSS;
        }
        // The static type AlienTadpole selects the second DifficultyCtrl overload, which leaves
        // attack distance untouched.
        DifficultyCtrl(alienCtrl);
    }

    public void MakeHardMite(bool isBoss)
    {
        GameObject newAlien = Instantiate(hardMitePrefab);
        AlienCtrl alienCtrl = newAlien.GetComponent<AlienCtrl>();
        alienCtrl.OffAlien();
        hardMitePool.Add(newAlien);
        if (isBoss)
        {
            alienCtrl.type = AlienCtrl.AlienType.BOSS;
        }
        DifficultyCtrl(alienCtrl);
    }

    public void MakeMaggot(bool isBoss)
    {
        GameObject newAlien = Instantiate(maggotPrefab);
        AlienCtrl alienCtrl = newAlien.GetComponent<AlienCtrl>();
        alienCtrl.OffAlien();
        maggotPool.Add(newAlien);
        if (isBoss)
        {
            alienCtrl.type = AlienCtrl.AlienType.BOSS;
        }
        DifficultyCtrl(alienCtrl);
    }

    public void MakeCrab(bool isBoss)
    {
        GameObject newAlien = Instantiate(crabPrefab);
        AlienCtrl alienCtrl = newAlien.GetComponent<AlienCtrl>();
        alienCtrl.OffAlien();
        crabPool.Add(newAlien);
        if (isBoss)
        {
            alienCtrl.type = AlienCtrl.AlienType.BOSS;
        }
        DifficultyCtrl(alienCtrl);
    }

    public void MakeAlligator(bool isBoss)
    {
        GameObject newAlien = Instantiate(alligatorPrefab);
        AlienCtrl alienCtrl = newAlien.GetComponent<AlienCtrl>();
        alienCtrl.OffAlien();
        alligatorPool.Add(newAlien);
        if (isBoss)
        {
            alienCtrl.type = AlienCtrl.AlienType.BOSS;
        }
        DifficultyCtrl(alienCtrl);
    }

    public void MakeStarFish(bool isBoss)
    {
        GameObject newAlien = Instantiate(starFishPrefab);
        AlienCtrl alienCtrl = newAlien.GetComponent<AlienCtrl>();
        alienCtrl.OffAlien();
        starFishPool.Add(newAlien);
        if (isBoss)
        {
            alienCtrl.type = AlienCtrl.AlienType.BOSS;
        }
        DifficultyCtrl(alienCtrl);
    }

    public void MakeQueen(bool isBoss)
    {
        GameObject newAlien = Instantiate(queenPrefab);
        AlienCtrl alienCtrl = newAlien.GetComponent<AlienCtrl>();
        alienCtrl.OffAlien();
        queenPool.Add(newAlien);
        if (isBoss)
        {
            alienCtrl.type = AlienCtrl.AlienType.BOSS;
        }
        DifficultyCtrl(alienCtrl);
    }

    public void MakeBomber(bool isBoss)
    {
        GameObject newAlien = Instantiate(bomberPrefab);
        AlienCtrl alienCtrl = newAlien.GetComponent<AlienCtrl>();
        alienCtrl.OffAlien();
        bomberPool.Add(newAlien);
        if (isBoss)
        {
            alienCtrl.type = AlienCtrl.AlienType.BOSS;
        }
        DifficultyCtrl(alienCtrl);
    }

    public void MakeRhino(bool isBoss)
    {
        GameObject newAlien = Instantiate(rhinoPrefab);
        AlienCtrl alienCtrl = newAlien.GetComponent<AlienCtrl>();
        alienCtrl.OffAlien();
        rhinoPool.Add(newAlien);
        if (isBoss)
        {
            alienCtrl.type = AlienCtrl.AlienType.BOSS;
        }
        DifficultyCtrl(alienCtrl);
    }

    /// <summary>
    /// Reads the current difficulty from GameMgr, which must already exist when any enemy is made.
    /// It then multiplies the new enemy's stats in place.
    /// </summary>
    void DifficultyCtrl(AlienCtrl alienCtrl)
    {
        switch (GameMgr.instance.difficulty)
        {
            case GameMgr.Difficulty.EASY:
                // Easy lowers stats. MAXHP 100 becomes 90, and power 10 becomes 9.
                alienCtrl.MAXHP = alienCtrl.MAXHP * 0.9f;
                alienCtrl.power = alienCtrl.power * 0.9f;
                // On easy, attCheckDist is cut by 20%: 5 becomes 4.
                alienCtrl.attCheckDist = alienCtrl.attCheckDist * 0.8f;
                // The cast truncates toward zero. A value of 7 becomes (int)5.6 = 5, and 1 becomes
                // (int)0.8 = 0.
                alienCtrl.maxGlistium = (int)(alienCtrl.maxGlistium * 0.8f);
                break;
            // Normal keeps the prefab values unchanged.
            case GameMgr.Difficulty.NORMAL:
                break;
            case GameMgr.Difficulty.HARD:
                // Hard raises stats. MAXHP 100 becomes 130, power 10 becomes 12, and attCheckDist
                // 5 becomes 6.
                alienCtrl.MAXHP = alienCtrl.MAXHP * 1.3f;
                alienCtrl.power = alienCtrl.power * 1.2f;
                alienCtrl.attCheckDist = alienCtrl.attCheckDist * 1.2f;
                // On hard, maxGlistium 7 becomes (int)10.5 = 10, since the fraction is dropped.
                alienCtrl.maxGlistium = (int)(alienCtrl.maxGlistium * 1.5f);
                break;
        }
    }

    /// <summary>
    /// Same multipliers as the AlienCtrl overload, minus attack distance, applied to tadpole-driven
    /// enemies.
    /// </summary>
    void DifficultyCtrl(AlienTadpole alienCtrl)
    {
        switch (GameMgr.instance.difficulty)
        {
            // Easy truncates maxGlistium the same way, for example 3 gives (int)2.4 = 2.
            case GameMgr.Difficulty.EASY:
                alienCtrl.MAXHP = alienCtrl.MAXHP * 0.9f;
                alienCtrl.power = alienCtrl.power * 0.9f;
                alienCtrl.maxGlistium = (int)(alienCtrl.maxGlistium * 0.8f);
                break;
            case GameMgr.Difficulty.NORMAL:
                break;
            case GameMgr.Difficulty.HARD:
                alienCtrl.MAXHP = alienCtrl.MAXHP * 1.3f;
                alienCtrl.power = alienCtrl.power * 1.2f;
                alienCtrl.maxGlistium = (int)(alienCtrl.maxGlistium * 1.5f);
                break;
        }
    }
}
