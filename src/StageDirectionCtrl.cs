/*
 * Runs a scripted stage as an ordered list of directions, each a bundle of optional steps:
 * spawning a wave, camera moves, animator triggers, fades, time scale changes, announcements,
 * shooting tables and gauge settings. Initialize caches the scene objects and starts the first
 * direction, and NextDirection advances the counter and runs StartDirection on the next entry. A
 * direction hands on to the next one either at once, when its nextDir flag is set, or when a
 * delayed coroutine finishes: an animation with no enemies alive, a time change, or the shooting
 * tables all turning off. The camera coroutines share the current distance and height fields, so
 * each move starts from where the last one stopped.
 */
using UnityEngine;
using System.Collections;
using System;

public class StageDirectionCtrl : MonoBehaviour {

	public bool tutorial;

	public ShootingTable shootTable1;
	public ShootingTable shootTable2;
	public ShootingTable shootTable3;

	public Direction[] directions;

	[System.Serializable]
	public class Direction {
		public string memo;

		public bool endGame;
		public float endDelay;

		public bool trigStart;
		public bool makeWave;
		public bool nextDir;
		public bool setCustomEscape;
		public int escapeIndex;
		public bool pcDonMove;
		public bool endMoveLock;

		public AnimCtrl[] animCtrls;
		public CamCtrl camera;
		public FadeCtrl fade;
		public TimeCtrl timeCtrl;
		public AnnounceCtrl announceCtrl;

		public Collider useTrigger;
		public TargetCtrl targetCtrl;
		public GageCtrl gageCtrl;

		/// <summary>
		/// Runs the enabled steps in a fixed order and does nothing for trigStart entries. Several
		/// steps can call NextDirection synchronously, which runs the next direction's
		/// StartDirection before the later steps of this one. Those later steps then see
		/// sdCtrl.currentDirection pointing at the newer entry.
		/// </summary>
		public void StartDirection(StageDirectionCtrl sdCtrl){
			if(!trigStart){
				// endingLock is set on every direction, so a direction without endMoveLock clears
				// a lock set earlier. It is set before any step below can hand on to the next
				// direction, so a direction started from here keeps its own lock.
				if(endMoveLock)
					sdCtrl.pcMov.endingLock = true;
				else
					sdCtrl.pcMov.endingLock = false;
				
				if(makeWave){
					sdCtrl.waveMaker.NextWave(sdCtrl);
					// waveNum counts only the waves started by directions, and Initialize resets
					// it to 0.
					sdCtrl.waveNum = sdCtrl.waveNum + 1;
				}
				
				if(camera.camUse)
					sdCtrl.CameraPlay(camera);
				
				if(camera.targetUse)
					sdCtrl.CamTargetMov(camera);
				
				if(animCtrls.Length > 0){
					for(int i = 0; i < animCtrls.Length; i++){
						sdCtrl.AnimPlay(animCtrls[i]);
					}
				}
				
				if(fade.fadeUse)
					sdCtrl.FadePlay(fade);
				
				if(timeCtrl.timeUse)
					sdCtrl.TimePlay(timeCtrl);
				
				if(endGame)
					sdCtrl.EndGame(endDelay);
				
				if(setCustomEscape)
					sdCtrl.SetEscape(escapeIndex);
				
				// Movement is set on every direction, so a direction without pcDonMove gives
				// control back. MoveCtrl applies the change after 0.1 s.
				if(pcDonMove)
					sdCtrl.PcMoveCtrl(false);
				else
					sdCtrl.PcMoveCtrl(true);
				
				// A direction that only closes the text box shows no announcement. Tutorial stages
				// swap in the localized script before it is shown.
				if(announceCtrl.announceUse && !announceCtrl.textBoxOff){
					if(sdCtrl.tutorial)
						LanguageSetting(sdCtrl);

					sdCtrl.Announce(announceCtrl);
				}
				
				// TextBoxDisplay runs for every direction, whether or not it announces, and it is
				// where a nextDir direction moves on immediately.
				sdCtrl.TextBoxDisplay(announceCtrl);

				// currentDirectionNum counts the directions started. With 4 directions, after the
				// fourth has started it equals 4, so the guard stops the advance past the end.
				if(useTrigger != null){
					useTrigger.enabled = true;
					if(sdCtrl.currentDirectionNum < sdCtrl.directions.Length)
						sdCtrl.NextDirection();
				}

				if(targetCtrl.line1 || targetCtrl.line2 || targetCtrl.line3)
					sdCtrl.TargetMachine(targetCtrl);

				if(gageCtrl.hp || gageCtrl.fuel)
					sdCtrl.GageSetting(gageCtrl);

			} else {
				return;
			}
		}

		/// <summary>
		/// Replaces the announcement's script and typing timings according to the saved language.
		/// An unrecognized language loads the English script but keeps the typing delays set in the
		/// inspector.
		/// </summary>
		public void LanguageSetting(StageDirectionCtrl sdCtrl){
			switch(RobotMgr.instance.gameData.gameLanguage){
			case "English":
				announceCtrl.typeDelay = 0.015f;
				announceCtrl.nextLineDelay = 0.8f;
				announceCtrl.scriptFile = (TextAsset)Resources.Load("Text/tutorialScript_ENG");
				break;
			case "Korean":
				announceCtrl.typeDelay = 0.05f;
				announceCtrl.nextLineDelay = 0.5f;
				announceCtrl.scriptFile = (TextAsset)Resources.Load("Text/tutorialScript_KOR");
				break;
			case "Japanese":
				announceCtrl.typeDelay = 0.05f;
				announceCtrl.nextLineDelay = 0.7f;
				announceCtrl.scriptFile = (TextAsset)Resources.Load("Text/tutorialScript_JAP");
				break;
			default:
				announceCtrl.scriptFile = (TextAsset)Resources.Load("Text/tutorialScript_ENG");
				break;
			}
		}
	}

	[System.Serializable]
	public class AnimCtrl {
		public bool useUIAnim;
		public Animator anim;
		public float delay;
		public string trigger;
	}

	[System.Serializable]
	public class CamCtrl {
		public bool camUse;
		public bool bossCam;
		public bool originCam;
		public float duration;
		public float distance;
		public float height;

		public bool targetUse;
		public float tDuration;
		public float dist;
	}

	[System.Serializable]
	public class FadeCtrl {
		public bool fadeUse;
		public bool fadeOut;
		public float fadeDuration;
	}

	[System.Serializable]
	public class TimeCtrl {
		public bool timeUse;
		public float delay;
		public float timeValue = 1f;
	}

	[System.Serializable]
	public class AnnounceCtrl {
		public bool announceUse;
		public bool textBoxOff;
		public float delay;

		public TextAsset scriptFile;
		public int currentLine;
		public int endAtLine;
		public float typeDelay;
		public float nextLineDelay;
	}

	[System.Serializable]
	public class TargetCtrl {
		public bool line1;
		public float line1Delay;
		public float line1OffTime;
		public ShootingTable.TurnDir line1TurnDir;

		public bool line2;
		public float line2Delay;
		public float line2OffTime;
		public ShootingTable.TurnDir line2TurnDir;

		public bool line3;
		public float line3Delay;
		public float line3OffTime;
		public ShootingTable.TurnDir line3TurnDir;
	}

	[System.Serializable]
	public class GageCtrl {
		public bool hp;
		public int hpPercent;

		public bool fuel;
		public int fuelPercent;
	}

	/// <summary>
	/// The index of the current direction is currentDirectionNum - 1, because the counter is
	/// incremented before indexing.
	/// </summary>
	[HideInInspector] public int currentDirectionNum;
	[HideInInspector] public Direction currentDirection;

	WaveMaker waveMaker;
	StageMgr stageMgr;
	[HideInInspector]
	public int waveNum;
	SmoothFollow camRoot;

	/// <summary>
	/// These fields hold the last value written by any camera coroutine. The origin fields keep the
	/// values read at Initialize so that originCam can return to them.
	/// </summary>
	float currCamDistance;
	float camDistanceOrigin;
	float currCamHeight;
	float camHeightOrigin;

	CameraTarget camTarget;
	float currCamTargetDist;

	PlayerMovCtrl pcMov;
	TextBoxMgr textBox;

	Collider[] triggerColls;
	
	/// <summary>
	/// Only looks up the wave maker and stage manager. The other scene references are filled in by
	/// Initialize, which must run before any direction starts.
	/// </summary>
	public void OnEnable(){
		waveMaker = GameObject.Find("StageManager").GetComponent<WaveMaker>();
		stageMgr = waveMaker.transform.GetComponent<StageMgr>();
		if(directions.Length > 0){
			waveMaker.specialStage = true;
		} else {
			waveMaker.specialStage = false;
		}
	}

	/// <summary>
	/// Resets the counters and caches the scene objects, then starts the first direction. With an
	/// empty directions array, the NextDirection call indexes element 0 and throws.
	/// </summary>
	public void Initialize(){
		BattleUIMgr.instance.waveBox.SetActive(false);

		pcMov = FindObjectOfType<PlayerMovCtrl>();
		textBox = FindObjectOfType<TextBoxMgr>();
		camRoot = GameObject.Find("Camera_root").GetComponent<SmoothFollow>();
		camTarget = FindObjectOfType<CameraTarget>();

		currCamDistance = camDistanceOrigin = camRoot.distance;
		currCamHeight = camHeightOrigin = camRoot.height;
		currCamTargetDist = camTarget.dist;

		currentDirectionNum = 0;
		waveNum = 0;

		if(tutorial)
			BattleUIMgr.instance.tutorialMode = true;
		else
			BattleUIMgr.instance.tutorialMode = false;

		// Triggers start disabled, so each one becomes active only when its own direction runs.
		for(int i = 0; i < directions.Length; i++){
			if(directions[i].useTrigger != null){
				directions[i].useTrigger.enabled = false;
			}
		}

		NextDirection();
	}

	/// <summary>
	/// No bounds check is made here. Every caller except Initialize first checks
	/// currentDirectionNum &lt; directions.Length.
	/// </summary>
	public void NextDirection(){
		currentDirectionNum = currentDirectionNum + 1;
		currentDirection = directions[currentDirectionNum-1];
		currentDirection.StartDirection(this);
	}

	/// <summary>
	/// With useUIAnim set, the animator stored in the AnimCtrl is overwritten with the one on
	/// UICanvas.
	/// </summary>
	public void AnimPlay(AnimCtrl _animCtrl){
		if(_animCtrl.useUIAnim)
			_animCtrl.anim = GameObject.Find("UICanvas").GetComponent<Animator>();

		StartCoroutine(AnimStart(_animCtrl.anim, _animCtrl.trigger, _animCtrl.delay));
	}
	
	IEnumerator AnimStart(Animator _anim, string _trigger, float _delay){
		yield return new WaitForSeconds(_delay);

		_anim.SetTrigger(_trigger);

		// After an animation fires, the stage advances only when no enemies are left alive.
		if(currentDirectionNum < directions.Length && waveMaker.enemiesRemainingAlive == 0)
			NextDirection();
	}

	/// <summary>
	/// StopAllCoroutines cancels every coroutine on this component, not only camera moves. This
	/// includes delayed steps from earlier directions and a running boss camera loop, which has no
	/// other exit. StartDirection calls this before its anim, fade and time steps, so those steps
	/// from the same direction survive.
	/// </summary>
	public void CameraPlay(CamCtrl _cam){
		StopAllCoroutines();
		if(!_cam.bossCam){
			if(_cam.originCam){
				StartCoroutine(CameraStart(_cam.duration, camDistanceOrigin, camHeightOrigin));
			} else {
				StartCoroutine(CameraStart(_cam.duration, _cam.distance, _cam.height));
			}
		} else {
			StartCoroutine(BossCameraStart(_cam));
		}
	}

	public void CamTargetMov(CamCtrl _cam){
		StartCoroutine(CamTargetStart(_cam));
	}
	
	/// <summary>
	/// The speed is fixed from the first frame's deltaTime. Each frame then closes that fraction of
	/// the remaining gap. For example, with deltaTime 0.02 and tDuration 2 the speed is 0.1, so
	/// each frame closes 10% of the gap, and the loop stops within 0.1 of the target.
	/// </summary>
	IEnumerator CamTargetStart(CamCtrl _cam){
		float dis = Mathf.Abs(currCamTargetDist - _cam.dist);
		float speed = (Time.deltaTime * 10f) / _cam.tDuration;
		
		// The next direction starts before the move has begun, so the move runs alongside it.
		if(currentDirection.nextDir && currentDirectionNum < directions.Length)
			NextDirection();
		
		while(dis > 0.1f){
			currCamTargetDist = Mathf.Lerp(currCamTargetDist, _cam.dist, speed);
			yield return null;
			
			dis = Mathf.Abs(currCamTargetDist - _cam.dist);
			// Writing after the yield means the value applied on the final frame is the one that
			// passed the 0.1 check.
			camTarget.dist = currCamTargetDist;
		}
	}

	IEnumerator CameraStart(float _duration, float _distance, float _height){
		float dis = Mathf.Abs(currCamDistance - _distance);
		float hei = Mathf.Abs(currCamHeight - _height);
		// This uses the same per-frame fractional approach as CamTargetStart, applied to distance
		// and height together. The loop keeps going until both are within 0.1.
		float speed = (Time.deltaTime * 10f) / _duration;

		while(dis > 0.1f || hei > 0.1f){
			currCamDistance = Mathf.Lerp(currCamDistance, _distance, speed);
			currCamHeight = Mathf.Lerp(currCamHeight, _height, speed);
			yield return null;

			dis = Mathf.Abs(currCamDistance - _distance);
			hei = Mathf.Abs(currCamHeight - _height);
			camRoot.distance = currCamDistance;
			camRoot.height = currCamHeight;
		}
	}

	/// <summary>
	/// Waits 2 s, then tracks the player against the boss every frame until the coroutines are
	/// stopped.
	/// </summary>
	IEnumerator BossCameraStart(CamCtrl _cam){
		yield return new WaitForSeconds(2f);

		float speed = (Time.deltaTime * 10f) / _cam.duration;
		
		float distance = _cam.distance;
		float height = _cam.height;
		float zDis = 0f;

		Transform pcTr = GameObject.FindWithTag("PLAYER").GetComponent<Transform>();
		// The first ALIEN-tagged object is the fallback. The loop below replaces it with the last
		// alien whose type is BOSS.
		Transform bossTr = GameObject.FindWithTag("ALIEN").GetComponent<Transform>();
		GameObject[] aliens = GameObject.FindGameObjectsWithTag("ALIEN");
		for(int i = 0; i < aliens.Length; i++){
			if(aliens[i].GetComponent<AlienCtrl>().type == AlienCtrl.AlienType.BOSS){
				bossTr = aliens[i].GetComponent<Transform>();
			}
		}

		if(currentDirection.nextDir && currentDirectionNum < directions.Length)
			NextDirection();

		while(true){
			zDis = pcTr.position.z - bossTr.position.z;
			
			// When the player is ahead of the boss in z, the camera pulls back and up by the gap.
			// For example, with distance 10, height 5 and zDis 3, the result is 13 and 8.
			// Otherwise the distance shrinks by 20% of the gap and the height stays at its base
			// value, so zDis -5 gives 9 and 5.
			if(zDis > 0){
				distance = _cam.distance + zDis;
				height = _cam.height + zDis;
			} else {
				distance = _cam.distance + (zDis * 0.2f);
				height = _cam.height;
			}

			currCamDistance = Mathf.Lerp(currCamDistance, distance, speed);
			currCamHeight = Mathf.Lerp(currCamHeight, height, speed);
			yield return null;

			camRoot.height = currCamHeight;
			camRoot.distance = currCamDistance;
		}
	}

	public void FadePlay(FadeCtrl _fade){
		if(_fade.fadeOut){
			StartCoroutine(stageMgr.FadeOut(_fade.fadeDuration));
			BattleUIMgr.instance.HideUI();
		} else {
			StartCoroutine(stageMgr.FadeIn(_fade.fadeDuration));
		}
	}

	public void TimePlay(TimeCtrl _time){
		StartCoroutine(TimeStart(_time));
	}

	/// <summary>
	/// The countdown uses scaled deltaTime, so a time scale set by an earlier direction stretches
	/// or shrinks this delay.
	/// </summary>
	IEnumerator TimeStart(TimeCtrl _time){
		float _delay = _time.delay;
		
		while(_delay > 0){
			_delay -= Time.deltaTime;
			yield return null;
		}

		// Time.timeScale is global, so it also scales every WaitForSeconds in this component.
		Time.timeScale = _time.timeValue;

		if(currentDirection.nextDir && currentDirectionNum < directions.Length)
			NextDirection();
	}

	public void EndGame(float delay){
		StartCoroutine(EndGameDelay(delay));
	}

	IEnumerator EndGameDelay(float delay){
		yield return new WaitForSeconds(delay);

		stageMgr.StageResult(StageResultState.COMPLET);
	}

	public void SetEscape(int idx){
		stageMgr.SetCustomEscapePoint(idx);
	}

	public void PcMoveCtrl(bool valMov){
		StartCoroutine(MoveCtrl(valMov));
	}
	
	IEnumerator MoveCtrl(bool valMov){
		yield return new WaitForSeconds(0.1f);
		pcMov.moveAble = valMov;
	}

	public void Announce(AnnounceCtrl _ann){
		StartCoroutine(AnnounceStart(_ann));
	}
	
	IEnumerator AnnounceStart(AnnounceCtrl _ann){
		yield return new WaitForSeconds(_ann.delay);
		
		textBox.ReloadScript(_ann);
		textBox.OnTextBox();
	}

	public void TextBoxDisplay(AnnounceCtrl _ann){
		if(_ann.textBoxOff){
			StartCoroutine(TextBoxOff(_ann.delay));
		}

		if(currentDirection.nextDir && currentDirectionNum < directions.Length)
			NextDirection();
	}

	IEnumerator TextBoxOff(float delay){
		yield return new WaitForSeconds(delay);

		textBox.SwitchTextBox(false);
	}

	/// <summary>
	/// Each enabled line runs on its own delay. The nextDir check here happens before any table has
	/// started.
	/// </summary>
	public void TargetMachine(TargetCtrl tCtrl){
		if(tCtrl.line1)
			StartCoroutine(TargetStart(1, tCtrl.line1Delay, tCtrl.line1OffTime, tCtrl.line1TurnDir));
		if(tCtrl.line2)
			StartCoroutine(TargetStart(2, tCtrl.line2Delay, tCtrl.line2OffTime, tCtrl.line2TurnDir));
		if(tCtrl.line3)
			StartCoroutine(TargetStart(3, tCtrl.line3Delay, tCtrl.line3OffTime, tCtrl.line3TurnDir));

		if(currentDirection.nextDir && currentDirectionNum < directions.Length)
			NextDirection();
	}

	/// <summary>
	/// All three table fields are read at the end, so each must be assigned even when a stage uses
	/// only one line. When several lines run at once, the last one to time out is the one that
	/// advances.
	/// </summary>
	IEnumerator TargetStart(int line, float delay, float offTime, ShootingTable.TurnDir dir){
		yield return new WaitForSeconds(delay);

		switch(line) {
			case (1): 
			shootTable1.turnDir = dir;
			shootTable1.TableStart();
			break; 
			case (2): 
			shootTable2.turnDir = dir;
			shootTable2.TableStart();
			break; 
			case (3): 
			shootTable3.turnDir = dir;
			shootTable3.TableStart();
			break; 
			default : 
			break; 
		}

		yield return new WaitForSeconds(offTime);

		switch(line) {
			case (1): 
			shootTable1.TimeOver();
			break; 
			case (2): 
			shootTable2.TimeOver();
			break; 
			case (3): 
			shootTable3.TimeOver();
			break; 
			default : 
			break; 
		}

		if(!shootTable1.isOn &&
		   	!shootTable2.isOn &&
		   	!shootTable3.isOn &&
		   	currentDirectionNum < directions.Length)
			NextDirection();
	}

	/// <summary>
	/// Gauge values are passed as whole percentages to the battle UI's tutorial gauge setters.
	/// </summary>
	public void GageSetting(GageCtrl _gage){
		if(_gage.hp){
			BattleUIMgr.instance.TutorialHpGageCtrl(_gage.hpPercent);
		}
		if(_gage.fuel){
			BattleUIMgr.instance.TutorialGasGageCtrl(_gage.fuelPercent);
		}
	}
}
