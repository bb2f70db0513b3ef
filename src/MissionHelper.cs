using UnityEngine;

public static class MissionHelper {

	// 젤리 타입받아서 버블 스프라이트 이름 반환
	public static string GetBubbleSpriteName( int colorIndex ) {
		// Colour index 0 maps to BUBBLE_COLOR.RED, the first colour. The enum name is lowercased to build the
		// sprite name.
		return "bbl_"+((BUBBLE_COLOR)( colorIndex + (int)BUBBLE_COLOR.RED )).ToString().ToLower();
	}

	public static void SetMissionPosition(GameObject[] missions, int missionCount, float interval) {
		// Centres the row on x=0. For example, 3 missions with interval 2 sit at -2, 0, 2.
		Vector3 pos = new Vector3(-interval * 0.5f * (missionCount-1), 0f, 0f);
		for (int i = 0, iMax=missions.Length; i<iMax; i++) {
			if (i < missionCount) {
				missions[i].transform.localPosition = pos;
				missions[i].SetActive(true);
				pos.x += interval;
			}
			else {
				missions[i].SetActive(false);
			}
		}
	}
}
