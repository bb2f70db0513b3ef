/*
 * Shows up to four level goals as HUD slots and keeps their remaining counts current during play.
 * UpdateMission fills the slots through SetTargetInfo and records each slot's goal key in
 * targetMode at the same index as its slot in multiTargets. It then lays the slots out and, when
 * asked, subscribes to the game manager's remaining-count events. Each event flies the collected
 * object to its slot icon with a tween sequence. SetMissionItem then finds the slot by key,
 * rewrites the count and bounces the slot. A goal that never got a slot has no key in targetMode,
 * so it receives no update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Data;
using PriveLio.Diagnostics;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class Mission : MonoBehaviour {
	/// <summary>
	/// Number of goal slots UpdateMission can fill, so multiTargets needs at least this many
	/// entries.
	/// </summary>
	const int MAX_COUNT = 4;

	public GameObject[] multiTargets;
	/// <summary>
	/// Goal keys such as "BUBBLE_2", "ICE" or "CARROT", one per filled slot and in slot order.
	/// </summary>
	public List<string> targetMode = new List<string>();
	/// <summary>
	/// Letters shown in blind mode, indexed by bubble colour index, so "BUBBLE_2" shows "C".
	/// </summary>
	private string[] colorTexts = {"A", "B", "C", "D", "E", "F", "G", "H", "I", "J"};

	/// <summary>
	/// Goals fill slots in a fixed order: bubbles, ice, rock, boss, carrot. Once four slots are
	/// used, later goals are dropped.
	/// </summary>
	public void UpdateMission(Data.Level level, float interval, bool isSetCallback) {
		if (isSetCallback) {
			// Earlier handlers are removed first, so calling this again does not subscribe the
			// same handler twice.
			DeleteEvent();
		}
		// Clearing the keys restarts slot indices at zero, and SetMissionPosition hides any slots
		// beyond the new count.
		targetMode.Clear();
		int finalIndex = 0;

		if (level.isCollectBubble) {
			if (finalIndex >= MAX_COUNT) {
				return;
			}

			int setCount = 0;
			// Only colours with a positive required count get a slot, and the colour index stays
			// in the key; with counts {0, 5, 3}, slots go to BUBBLE_1 and BUBBLE_2.
			for (int i = 0; i < level.collectBubbles.Length; i++) {
				if (level.collectBubbles[i] <= 0) {
					continue;
				}

				SetTargetInfo(ref finalIndex, string.Format("BUBBLE_{0}", i), MissionHelper.GetBubbleSpriteName(i), level.collectBubbles[i], 1f);
				setCount++;
				
				if (finalIndex >= MAX_COUNT) {
					break;
				}
			}

			// One handler serves every bubble colour, and it is attached only if at least one
			// bubble slot was made.
			if (isSetCallback && setCount > 0) {
				GameUtils.GM.onChangeRemainBubble += OnChangeRemainBubble;
			}
		}

		if (level.isCollectIce && finalIndex < MAX_COUNT) {
			SetTargetInfo(ref finalIndex, "ICE", "blocker_ice_1", level.numberOfIce, 1f);

			if (isSetCallback) {
				GameUtils.GM.onChangeRemainIce += OnChangeRemainIce;
			}
		}

		if (level.isCollectRock && finalIndex < MAX_COUNT) {
			SetTargetInfo(ref finalIndex, "ROCK", "blocker_stone", level.numberOfRock, 1f);

			if (isSetCallback) {
				GameUtils.GM.onChangeRemainRock += OnChangeRemainRock;
			}
		}

		if (level.isDefeatDebby && finalIndex < MAX_COUNT) {
			SetTargetInfo(ref finalIndex, "DEBBY", "mission_debby", 1, 1f);

			if (isSetCallback) {
				GameUtils.GM.onChangeRemainDebby += OnChangeRemainDebby;
			}
			
		}

		if (level.isHarvestTheCarrot && finalIndex < MAX_COUNT) {
			SetTargetInfo(ref finalIndex, "CARROT", "mission_carrot", 1, 1f);

			if (isSetCallback) {
				GameUtils.GM.onChangeRemainCarrot += OnChangeRemainCarrot;
			}
		}

		// 위치 설정
		MissionHelper.SetMissionPosition(multiTargets, targetMode.Count, interval);

		// 블라인드 모드 설정
		SetBlindMode();
	}

	/// <summary>
	/// 블라인드 모드가 비활성화이거나 버블이 아닌 목표의 경우엔 블라인드 텍스트 비활성화.
	/// </summary>
	public void SetBlindMode() {
		// Slot i and targetMode[i] describe the same goal, so only filled slots are touched.
		for (int i=0, iMax=targetMode.Count; i<iMax; i++) {
			tk2dTextMesh blindText = multiTargets[i].transform.Find("BlindText").GetComponent<tk2dTextMesh>();
			if (DataContainer<Root>.Data.options.record.isBlindMode && targetMode[i].Contains("BUBBLE_")) {
				// The colour index is parsed back from the key, so "BUBBLE_4" gives 4 and the
				// letter "E".
				string [] text = targetMode[i].Split('_');
				int colorIndex = Convert.ToInt32(text[1]);
				blindText.gameObject.SetActive(true);
				blindText.text = colorTexts[colorIndex];
				blindText.Commit();
			}
			else {
				blindText.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Fills slot number count and then advances it, so the caller's counter is both the next slot
	/// index and the number of slots used; the goal key goes into targetMode at that same index.
	/// </summary>
	public void SetTargetInfo(ref int count, string mode, string iconName, int targetCount, float iconSize) {
		multiTargets[count].SetActive(true);

		targetMode.Add(mode);

		// 아이콘 설정
		tk2dSprite icon = multiTargets[count].transform.Find("Icon").GetComponent<tk2dSprite>();
		// An empty icon name hides the icon instead of setting a sprite.
		if (iconName != string.Empty) {
			icon.SetSprite(iconName);
			icon.scale = Vector3.one * iconSize;
			icon.gameObject.SetActive(true);
		}
		else {
			icon.gameObject.SetActive(false);
		}

		// 갯수 설정
		tk2dTextMesh countText = multiTargets[count].transform.Find("Count").GetComponent<tk2dTextMesh>();
		countText.gameObject.SetActive(true);
		countText.text = targetCount.ToString();
		countText.Commit();

		// 완료 아이콘 비활성화
		GameObject completeIcon = multiTargets[count].transform.Find("CompleteIcon").gameObject;
		completeIcon.SetActive(false);

		// 그림자 재배치
		Transform shadow = multiTargets[count].transform.Find("Shadow");
		if (shadow != null) {
			// Only carrot and ice goals show the shadow, each at its own offset under the icon;
			// every other goal hides it.
			if (mode.Equals("CARROT")) {
				shadow.transform.localPosition = new Vector3(-0.07f, -0.33f, 0.1f);
				shadow.gameObject.SetActive(true);
			}
			else if (mode.Equals("ICE")) {
				shadow.transform.localPosition = new Vector3(-0.07f, -0.27f, 0.1f);
				shadow.gameObject.SetActive(true);
			}
			else {
				shadow.gameObject.SetActive(false);
			}
		}
		count++;
	}

	public bool IsContainTarget(string targetName) {
		return targetMode.Contains(targetName);
	}

	/// <summary>
	/// Detaches every handler that UpdateMission may have attached, skipping any event that
	/// currently has no subscribers.
	/// </summary>
	public void DeleteEvent() {
		if (GameUtils.GM.onChangeRemainBubble != null) {
			GameUtils.GM.onChangeRemainBubble -= OnChangeRemainBubble;
		}
		if (GameUtils.GM.onChangeRemainIce != null) {
			GameUtils.GM.onChangeRemainIce -= OnChangeRemainIce;
		}
		if (GameUtils.GM.onChangeRemainRock != null) {
			GameUtils.GM.onChangeRemainRock -= OnChangeRemainRock;
		}
		if (GameUtils.GM.onChangeRemainDebby != null) {
			GameUtils.GM.onChangeRemainDebby -= OnChangeRemainDebby;
		}
		if (GameUtils.GM.onChangeRemainCarrot != null) {
			GameUtils.GM.onChangeRemainCarrot -= OnChangeRemainCarrot;
		}
	}

	/// <summary>
	/// Bubble events carry the colour index, which rebuilds the same "BUBBLE_n" key that the slot
	/// was given.
	/// </summary>
	private void OnChangeRemainBubble(GameObject go, int index, int remainCount) {
		AnimateGainMissionItem(go, "BUBBLE_"+index, () => {
			// The count changes only when the fly animation finishes, so the number updates as the
			// object arrives.
			SetMissionItem("BUBBLE_"+index, remainCount);
		});
	}

	private void OnChangeRemainIce(GameObject go, int remainCount) {
		AnimateGainMissionItem(go, "ICE", () => {
			SetMissionItem("ICE", remainCount);
		});
	}

	private void OnChangeRemainRock(GameObject go, int remainCount) {
		AnimateGainMissionItem(go, "ROCK", () => {
			SetMissionItem("ROCK", remainCount);
		});
	}

	private void OnChangeRemainDebby(int remainCount) {
		// A boss defeat has no object to fly, so its count updates at once.
		SetMissionItem("DEBBY", remainCount);
	}

	private void OnChangeRemainCarrot(GameObject go, int remainCount) {
		AnimateGainMissionItem(go, "CARROT", () => {
			SetMissionItem("CARROT", remainCount);
		});
	}

	private void SetMissionItem(string targetName, int remainCount) {
		// 타겟 오브젝트를 찾는다.
		GameObject targetObject = GetTargetObject(targetName);
		if (targetObject == null) {
			return;
		}

		// 남은 갯수 보정
		remainCount = Mathf.Max(0, remainCount);

		tk2dTextMesh remainCountText = targetObject.transform.Find("Count").GetComponent<tk2dTextMesh>();
		GameObject completeIcon = targetObject.transform.Find("CompleteIcon").gameObject;

		remainCountText.text = remainCount.ToString();
		remainCountText.Commit();
		AnimateGain(remainCountText.gameObject);
		AnimateGain(targetObject);
		
		// On completion the count text is hidden and the complete icon is shown with its own
		// bounce.
		if (remainCount <= 0) {
			completeIcon.gameObject.SetActive(true);
			remainCountText.gameObject.SetActive(false);
			AnimateGain(completeIcon.gameObject);
		}
	}

	private GameObject GetTargetObject(string mode) {
		int targetIndex = GetTargetIndexByMode(mode);
		// -1 means the key is not in targetMode, and the length check covers a targetMode longer
		// than multiTargets.
		if (targetIndex == -1 || targetIndex > multiTargets.Length - 1) {
			return null;
		}

		return multiTargets[targetIndex];
	}

	private int GetTargetIndexByMode(string mode) {
		for (int i = 0; i < targetMode.Count; i++) {
			if (targetMode[i] == mode) {
				return i;
			}
		}

		return -1;
	}

	private Tweener AnimateGain(GameObject go) {
		Debugger.Assert(go != null, "Mission.AnimateGain : go is null");

		//전에 실행하고 있던게 있으면 완료
		HOTween.Complete(go.GetInstanceID());

		// 스케일 업/다운
		TweenParms param = new TweenParms()
			.Prop("localScale", Vector3.one * 1.5f)
			.IntId(go.GetInstanceID())
			.Loops(2, LoopType.Yoyo)
			.Ease(EaseType.EaseInOutQuad);

		// The tween id is the object's instance ID, so the Complete call above finishes any bounce
		// still running on it and the scales do not stack; two yoyo loops of 0.2 s grow the object
		// to 1.5 and bring it back.
		return HOTween.To(go.transform, 0.2f, param);
	}

	public tk2dSprite GetTargetIcon(string targetName) {
		GameObject targetObject = GetTargetObject(targetName);

		return targetObject.transform.Find("Icon").GetComponent<tk2dSprite>();
	}
	
	//이펙트추가
	public void AnimateGainMissionItem( GameObject go, string targetName, Action onComplete ) {
		Debugger.Assert(go != null, "Mission.AnimateGainMissionItem : go is null.");

		// An object collected for a goal with no slot goes straight back to the pool, with no
		// animation and no onComplete call.
		if (IsContainTarget(targetName) == false) {
            BMPool.Abandon(go);
            return;
        }

		Vector3 from = go.transform.position;
		
		tk2dSprite icon = GetTargetIcon(targetName);
		Vector3 to = icon != null ? icon.transform.position : Vector3.zero;
		// The flying object ends at 1.5 times the slot icon's scale.
		Vector3 toScale = icon.scale * 1.5f;

		// 위로 살짝 이동해라..
		from.z = to.z - 2f;
		// The start z is set 2 below the icon's z, and the path ends at the icon's own z.
		go.transform.position = from;

		// 나중에 원본 크기로 돌아가기 위해 현재 크기를 기억
		Vector3 oldScale = go.transform.localScale;
		
		// 시퀀스 애니메이션
		Sequence seq = new Sequence(new SequenceParms()
			.OnComplete(() => {
				//완료 풀로 보내라..
				BMPool.Abandon(go);
				// onComplete runs after the object has gone back to the pool, and the collect
				// sound plays last.
				if( onComplete != null ) {
					onComplete();
				}
				BMSoundHelper.Play("play_collect", false, 1f);
			})
		);
		// The detour point lies 0.5 to 2 units to a random side and 1 to 2 units below the start,
		// so the path dips before heading to the icon.
		float randomX = UnityEngine.Random.Range(0.5f, 2f);
		float randomY = UnityEngine.Random.Range(1f, 2f);
		if (UnityEngine.Random.Range(0, 2) != 0) {
			randomX *= -1f;
		}
		Vector3[] wayPoint = new Vector3[2];
		wayPoint[0] = new Vector3(from.x + randomX, from.y - randomY, from.z);
		wayPoint[1] = to;
		TweenParms param = new TweenParms()
			.Prop("localScale", oldScale * 1.1f)
			.Ease(EaseType.EaseOutQuad);
		// Timeline: from 0 to 0.12 s the object grows to 1.1 times its start scale, then from 0.12
		// to 0.82 s it moves along the path while scaling toward the icon size.
		seq.Insert(0f, HOTween.To(go.transform, 0.12f, param));

		param = new TweenParms()
			.Prop("position", new PlugVector3Path(wayPoint, PathType.Linear))
			.Ease(EaseType.EaseInOutSine);
		seq.Insert(0.12f, HOTween.To(go.transform, 0.7f, param));

		param = new TweenParms()
			.Prop("localScale", toScale)
			.Ease(EaseType.EaseInQuad);
		seq.Insert(0.12f, HOTween.To(go.transform, 0.7f, param));

		seq.Play();
	}
}
