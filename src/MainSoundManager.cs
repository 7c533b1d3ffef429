/*
 * Plays the game's sound effects and looping background clips through one AudioSource on a single
 * persistent object. Awake keeps the first instance as the static singleton that survives scene
 * loads and destroys any later copy, so callers reach the manager through instance. Each play
 * method fetches the AudioSource itself if it is still unset, then checks GameMgr.instance.soundOn
 * before playing. One-shot effects use PlayOneShot with a fixed volume per clip and sound on top
 * of what is already playing. Looping methods set loop and clip on the same shared source and call
 * Play, so each one replaces the loop that another started.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainSoundManager : MonoBehaviour
{
    /// <summary>
    /// Assigned by the first Awake that runs; every caller reaches the clips and the source through
    /// this field.
    /// </summary>
    public static MainSoundManager instance = null;

    public AudioClip factoryMakeSfx;
    public AudioClip factoryTaDaSfx;
    public AudioClip garageEquipSfx;
    public AudioClip upgradeSfx;
    /// <summary>
    /// ButtonSound indexes this array directly with its argument, so callers must pass a value from
    /// 0 to Length - 1.
    /// </summary>
    public AudioClip[] buttonSfxs;
    public AudioClip logBookSfxs;
    public AudioClip[] typingSfxs;
    public AudioClip tutoFenceSfx;
    /// <summary>
    /// TargetDmgSound draws from indices 0 and 1 and TargetDownSound uses index 2, so these methods
    /// need at least three entries.
    /// </summary>
    public AudioClip[] targetSfxs;
    public AudioClip targetStandSfx;
    public AudioClip levelupSfx;
    public AudioClip buyItemSfx;
    public AudioClip resultSfx;
    public AudioClip endingThemeSfx;
    public AudioClip titleThemeSfx;
    public AudioClip worldMapSfx;
    public AudioClip[] rockSfxs;
    public AudioClip[] burningSfxs;
    public AudioClip machineStartSfx;
    public AudioClip machineLoopSfx;
    public AudioClip machineEndSfx;
    public AudioClip elevatorLoopSfx;
    public AudioClip elevatorEndSfx;
    public AudioClip elevatorFenceSfx;
    public AudioClip doorSfx;
    public AudioClip elecShockerSfx;
    public AudioClip arenaCylinderSfx;
    public AudioClip fireSfx;
    public AudioClip robotIdleSfx;
    public AudioClip conveyerSfx;
    public AudioClip spotClearSfx;

    [HideInInspector]
    public AudioSource aSource;

    private void Awake()
    {
        // A copy loaded later, for example with a new scene, has its whole GameObject destroyed,
        // so the first manager keeps its clip assignments and whatever it is playing.
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            instance = this;
            // The object survives scene loads, so a loop started on its source keeps playing
            // across scenes.
            DontDestroyOnLoad(this.gameObject);
        }
    }

    void Start()
    {
        // Another object may call a play method before this Start runs, which is why each play
        // method repeats this lookup when aSource is null.
        aSource = this.GetComponent<AudioSource>();
    }

    public void FactoryMakeSound()
    {
        if (aSource == null)
        {
            aSource = this.GetComponent<AudioSource>();
        }
        // With sound off the call does nothing and nothing is queued, so turning sound on later
        // does not replay missed effects.
        if (GameMgr.instance.soundOn)
        {
            aSource.PlayOneShot(factoryMakeSfx, 1.0f);
        }
    }

    public void FactoryTaDaSound()
    {
        if (aSource == null)
        {
            aSource = this.GetComponent<AudioSource>();
        }
        if (GameMgr.instance.soundOn)
        {
            aSource.PlayOneShot(factoryTaDaSfx, 1.0f);
        }
    }

    public void GarageEquipSound()
    {
        if (aSource == null)
        {
            aSource = this.GetComponent<AudioSource>();
        }
        if (GameMgr.instance.soundOn)
        {
            aSource.PlayOneShot(garageEquipSfx, 1.0f);
        }
    }

    public void UpgradeSound()
    {
        if (aSource == null)
        {
            aSource = this.GetComponent<AudioSource>();
        }
        if (GameMgr.instance.soundOn)
        {
            aSource.PlayOneShot(upgradeSfx, 1.0f);
        }
    }

    public void ButtonSound(int val)
    {
        if (aSource == null)
        {
            aSource = this.GetComponent<AudioSource>();
        }
        if (GameMgr.instance.soundOn)
        {
            // For example, ButtonSound(1) plays the second button clip at full volume.
            aSource.PlayOneShot(buttonSfxs[val], 1.0f);
        }
    }

    public void LogBookSound()
    {
        if (aSource == null)
        {
            aSource = this.GetComponent<AudioSource>();
        }
        if (GameMgr.instance.soundOn)
        {
            aSource.PlayOneShot(logBookSfxs, 1.0f);
        }
    }

    public void TypingSound()
    {
        if (aSource == null)
        {
            aSource = this.GetComponent<AudioSource>();
        }
        // The integer Random.Range excludes its upper bound, so with four typing clips val is 0 to
        // 3. The pick happens even when sound is off.
        int val = Random.Range(0,typingSfxs.Length);
        if (GameMgr.instance.soundOn)
        {
            aSource.PlayOneShot(typingSfxs[val], 1.0f);
        }
    }

    public void TutorialFenceSound()
    {
        if (aSource == null)
        {
            aSource = this.GetComponent<AudioSource>();
        }
        if (GameMgr.instance.soundOn)
        {
            aSource.PlayOneShot(tutoFenceSfx, 1.0f);
        }
    }

    public void TargetDmgSound()
    {
        if (aSource == null)
        {
            aSource = this.GetComponent<AudioSource>();
        }
        if (GameMgr.instance.soundOn)
        {
            // Range(0, 2) yields only 0 or 1, so damage uses the first two clips and never the
            // third clip that TargetDownSound plays.
            int val = Random.Range(0,2);
            aSource.PlayOneShot(targetSfxs[val], 0.6f);
        }
    }

    public void TargetDownSound()
    {
        if (aSource == null)
        {
            aSource = this.GetComponent<AudioSource>();
        }
        if (GameMgr.instance.soundOn)
        {
            aSource.PlayOneShot(targetSfxs[2], 0.8f);
        }
    }

    public void TargetStandSound()
    {
        if (aSource == null)
        {
            aSource = this.GetComponent<AudioSource>();
        }
        if (GameMgr.instance.soundOn)
        {
            // Played at 0.2 volume, the quietest level this class uses.
            aSource.PlayOneShot(targetStandSfx, 0.2f);
        }
    }

    public void LevelUpSound()
    {
        if (aSource == null)
        {
            aSource = this.GetComponent<AudioSource>();
        }
        if (GameMgr.instance.soundOn)
        {
            aSource.PlayOneShot(levelupSfx, 1.0f);
        }
    }

    public void BuyItemSound()
    {
        if (aSource == null)
        {
            aSource = this.GetComponent<AudioSource>();
        }
        if (GameMgr.instance.soundOn)
        {
            aSource.PlayOneShot(buyItemSfx, 1.0f);
        }
    }

    public void ResultSound()
    {
        if (aSource == null)
        {
            aSource = this.GetComponent<AudioSource>();
        }
        if (GameMgr.instance.soundOn)
        {
            aSource.PlayOneShot(resultSfx, 1.0f);
        }
    }

    public void EndingSound()
    {
        if (aSource == null)
        {
            aSource = this.GetComponent<AudioSource>();
        }
        if (GameMgr.instance.soundOn)
        {
            // The ending theme is a one-shot and is not looped, unlike the title and world map
            // themes.
            aSource.PlayOneShot(endingThemeSfx, 0.8f);
        }
    }

    public void TitleSound()
    {
        if (aSource == null)
        {
            aSource = this.GetComponent<AudioSource>();
        }
        if (GameMgr.instance.soundOn)
        {
            // The title theme becomes the shared source's looping clip until another looping
            // method replaces it or ElevatorEndSound stops the source.
            aSource.loop = true;
            aSource.clip = titleThemeSfx;
            aSource.Play();
        }
    }

    public void WorldMapSound()
    {
        if (aSource == null)
        {
            aSource = this.GetComponent<AudioSource>();
        }
        if (GameMgr.instance.soundOn)
        {
            aSource.loop = true;
            aSource.clip = worldMapSfx;
            aSource.Play();
        }
    }

    public void RockSound()
    {
        if (aSource == null)
        {
            aSource = this.GetComponent<AudioSource>();
        }
        // Same selection as TypingSound: a uniform index over every rock clip, chosen whether or
        // not sound is on.
        int val = Random.Range(0, rockSfxs.Length);
        if (GameMgr.instance.soundOn)
        {
            aSource.PlayOneShot(rockSfxs[val], 1.0f);
        }
    }

    public void BurningSound()
    {
        if (aSource == null)
        {
            aSource = this.GetComponent<AudioSource>();
        }
        int val = Random.Range(0, burningSfxs.Length);
        if (GameMgr.instance.soundOn)
        {
            aSource.PlayOneShot(burningSfxs[val], 1.0f);
        }
    }

    public void MachineSound()
    {
        if (aSource == null)
        {
            aSource = this.GetComponent<AudioSource>();
        }
        if (GameMgr.instance.soundOn)
        {
            // The coroutine runs on this MonoBehaviour, so it halts if this object is destroyed or
            // disabled during the wait.
            StartCoroutine(MachineLoopSound());
        }
    }

    /// <summary>
    /// soundOn is checked only when the coroutine starts, so the loop still begins after the wait
    /// even if sound is turned off during it. After 1.5 s it loops machineLoopSfx in place of
    /// whatever clip was assigned to aSource.
    /// </summary>
    IEnumerator MachineLoopSound()
    {
        aSource.PlayOneShot(machineStartSfx, 1.0f);
        yield return new WaitForSeconds(1.5f);
        aSource.loop = true;
        aSource.clip = machineLoopSfx;
        aSource.Play();
    }

    public void MachineSoundEnd()
    { 
        // Uses aSource without the null lookup, so it depends on Start or an earlier play method
        // having already set it.
        if (GameMgr.instance.soundOn)
        {
            aSource.PlayOneShot(machineEndSfx, 1.0f);
        }
    }

    public void ElevatorLoopSound()
    {
        if (aSource == null)
        {
            aSource = this.GetComponent<AudioSource>();
        }
        if (GameMgr.instance.soundOn)
        {
            aSource.loop = true;
            aSource.clip = elevatorLoopSfx;
            aSource.Play();
        }
    }

    public void ElevatorEndSound()
    {
        if (aSource == null)
        {
            aSource = this.GetComponent<AudioSource>();
        }
        if (GameMgr.instance.soundOn)
        {
            // Stop ends the elevator loop. Clearing loop means a later Play on this clip will not
            // repeat. The end clip is then played as a one-shot.
            aSource.Stop();
            aSource.loop = false;
            
            aSource.PlayOneShot(elevatorEndSfx, 1.0f);
        }
    }

    public void ElevatorFenceSound()
    {
        if (aSource == null)
        {
            aSource = this.GetComponent<AudioSource>();
        }
        if (GameMgr.instance.soundOn)
        {
            // A one-shot, so it plays on top of any running elevator loop rather than replacing
            // it.
            aSource.PlayOneShot(elevatorFenceSfx, 1.0f);
        }
    }

    public void DoorSound()
    {
        if (aSource == null)
        {
            aSource = this.GetComponent<AudioSource>();
        }
        if (GameMgr.instance.soundOn)
        {
            aSource.PlayOneShot(doorSfx, 1.0f);
        }
    }
    public void ElecShockerSound()
    {
        if (aSource == null)
        {
            aSource = this.GetComponent<AudioSource>();
        }
        if (GameMgr.instance.soundOn)
        {
            // The shocker clip repeats until another looping method swaps the clip or
            // ElevatorEndSound stops the source.
            aSource.loop = true;
            aSource.clip = elecShockerSfx;
            aSource.Play();
        }
    }

    public void RobotIdleSound()
    {
        if (aSource == null)
        {
            aSource = this.GetComponent<AudioSource>();
        }
        if (GameMgr.instance.soundOn)
        {
            // Replaces any clip already looping on the shared source, such as the conveyor or
            // title theme.
            aSource.loop = true;
            aSource.clip = robotIdleSfx;
            aSource.Play();
        }
    }

    public void ConveyerSound()
    {
        if (aSource == null)
        {
            aSource = this.GetComponent<AudioSource>();
        }
        if (GameMgr.instance.soundOn)
        {
            // Same looping pattern: the conveyor clip becomes the source's only looping clip until
            // something else replaces it.
            aSource.loop = true;
            aSource.clip = conveyerSfx;
            aSource.Play();
        }
    }

    public void SpotClearSound()
    {
        if (aSource == null)
        {
            aSource = this.GetComponent<AudioSource>();
        }
        if (GameMgr.instance.soundOn)
        {
            // Played at 0.6 volume, the same level as the target damage sounds.
            aSource.PlayOneShot(spotClearSfx, 0.6f);
        }
    }
}
