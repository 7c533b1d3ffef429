/*
 * Spins yawRot through a list of waves, one after another, for as long as this object lives. Each
 * FireTurret waits out its interval, then turns yawRot about the Y axis turnCount full times in
 * its direction with the machine sound playing. It then calls NextWave on its owner, which wraps
 * to the first wave after the last. Start begins the sequence only when at least one wave exists.
 */
using UnityEngine;
using System.Collections;

public class Stage12TurnTable : MonoBehaviour
{
    public Transform yawRot;

    

    [System.Serializable]
    public class FireTurret
    {
        public enum TurnDir
        {
            Right,
            Left,
            STOP
        }

        /// <summary>
        /// interval is a delay in seconds counted down with Time.deltaTime before turning starts.
        /// </summary>
        public float interval;
        public float turnSpeed = 1.0f;
        public int turnCount = 1;

        public TurnDir turnDir;

        public Stage12TurnTable fireTurret;
        public Transform yawRot;

        public void Initialize()
        {

        }

        /// <summary>
        /// A turn ends when lerpRotation passes 360. The step of turnSpeed * 0.5 is added once per
        /// frame without Time.deltaTime, so spin speed follows frame rate. With turnSpeed 1, a turn
        /// takes 721 frames.
        /// </summary>
        public IEnumerator RunTurret()
        {
            float lerpRotation = 0;

            int currentTurn = turnCount;
            float currentInterval = interval;
            bool soundOn = false;
            // With STOP, dir is 0, so yaw is held at 0 while turns are still counted, which makes
            // the wave a timed pause.
            int dir;

            //---------------------
            if (turnDir == TurnDir.Right)
                dir = 1;
            else if (turnDir == TurnDir.Left)
                dir = -1;
            else
                dir = 0;


            while (true)
            {
                // The wait ends only once the countdown goes below zero, so a value of exactly 0
                // still waits one frame.
                if (currentInterval < 0)
                {
                    if (!soundOn)
                    {
                        soundOn = true;
                        MainSoundManager.instance.MachineSound();
                    }

                    if (360 - lerpRotation < 0)
                    {
                        currentTurn--;
                        lerpRotation = 0;
                    }

                    if (currentTurn > 0)
                    {
                        lerpRotation += turnSpeed * 0.5f;
                        // Yaw is set as an absolute angle from lerpRotation, keeping X and Z, so
                        // each wave starts again near yaw 0.
                        yawRot.rotation = Quaternion.Euler(yawRot.eulerAngles.x, lerpRotation * dir, yawRot.eulerAngles.z);
                    }
                    else
                    {
                        // Looping is stopped before the end sound plays, then the next wave is
                        // chained and this coroutine ends.
                        MainSoundManager.instance.aSource.loop = false;
                        MainSoundManager.instance.aSource.Stop();
                        MainSoundManager.instance.MachineSoundEnd();
                        fireTurret.NextWave();
                        yield break;
                    }
                }
                else
                {
                    currentInterval -= Time.deltaTime;
                }




                yield return null;
            }
           
        }

    }

    public FireTurret[] waves;

    private FireTurret currentWave;
    int currentWaveNumber;

    void Start()
    {
        if (waves.Length > 0)
        {
            NextWave();
        }
    }
    /// <summary>
    /// currentWaveNumber counts from 1: with 3 waves it runs 1, 2, 3 and then wraps back to 1. The
    /// coroutine is started on this component, and the owner reference is set for the callback.
    /// </summary>
    public void NextWave()  // 액션을 진햄함.
    {
        currentWaveNumber++;

        if (currentWaveNumber - 1 < waves.Length)
        {
            currentWave = waves[currentWaveNumber - 1];
        }
        else
        {
            currentWaveNumber = 1;
            currentWave = waves[0];
        }

        currentWave.yawRot = yawRot;
        currentWave.fireTurret = transform.GetComponent<Stage12TurnTable>();
        StartCoroutine(currentWave.RunTurret());
    }

    /// <summary>
    /// Advances the wave index in the same way as NextWave but only calls Initialize, without
    /// starting RunTurret.
    /// </summary>
    public void Loop()
    {
        currentWaveNumber++;

        if (currentWaveNumber - 1 < waves.Length)
        {
            currentWave = waves[currentWaveNumber - 1];
        }
        else
        {
            currentWaveNumber = 1;
            currentWave = waves[0];
        }

        currentWave.Initialize();
    }
}
