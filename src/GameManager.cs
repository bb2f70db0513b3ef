/*
 * Runs one level of a bubble shooter whose board rotates. It loads the level, deals shooter
 * bubbles, turns mouse input into an aim and a shot, and traces the shot step by step with wall
 * bounces until it parks in the grid. It then resolves matches, cover hits and falling bubbles,
 * scores them, and launches attacks between turns. The main path is LoadLevel, then Update,
 * CoShoot, Match, CoMatchGrid or DestroyCover, Drop, CoDropGrid, CoReady and finally
 * GenerateShooter for the next turn. State gates input, and each change to MoveCount decides fail,
 * clear and attack turns. The UI is told about progress through the Action events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PriveLio.Diagnostics;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using Spine.Unity;

/// <summary>
/// Awake stores the instance in GameUtils.GM, and GetStarCount reads the level through that static,
/// so only one instance is expected to be live.
/// </summary>
public class GameManager : MonoBehaviour
{
	public Camera cam;
	// 움직이는 화면
	public GameObject bubbleRoot;	
	// 정렬되는 화면
	public GameObject bubbleParent;
	// 회전하는 화면.
	public GameObject bubbleCenter;			
	/// <summary>
	/// curShooterPos is the slot of the bubble ready to fire and nextShooterPos is where the
	/// waiting bubble sits and where CreateShooter builds new ones. changeAniPos is the middle
	/// point of the curved path a bubble takes between the two.
	/// </summary>
	public GameObject curShooterPos;
	public GameObject nextShooterPos;
	public GameObject changeAniPos;

	/// <summary>
	/// Start turns these planes into the minX, maxX, minY, maxY and reflectMinY bounds for a
	/// bubble's centre.
	/// </summary>
	public GameObject topPlane;
	public GameObject bottomPlane;
	public GameObject leftPlane;
	public GameObject rightPlane;
	public GameObject reflectBottomPlane;

	public GameObject shooterObj;
	/// <summary>
	/// SetShooterDirection never aims at a point below this object's y.
	/// </summary>
	public GameObject minShooterPos;	
	/// <summary>
	/// CoReady picks from these spawn points at random, with repeats, for attack bubbles.
	/// </summary>
	public GameObject[] attackPos;

	public SkeletonAnimation bunny;

	// 보조선 표기용. 슈터 쏠때의 궤적.
	public DrawLine drawLine;		

	// 획득한 아이템 개수
	public int IceCount = 0;
	// 획득한 아이템 개수
	public int RockCount = 0;
	// 핵심 컨트롤
	public BubbleGrid grid;
	/// <summary>
	/// shooter is null from the moment a shot is fired until GenerateShooter's tween completes, and
	/// Update does nothing while it is null.
	/// </summary>
	public Bubble shooter;
	public Bubble nextShooter;

	/// <summary>
	/// Set by CoShoot to the bubble that the flying shot touched on its last step, or null.
	/// </summary>
	public Bubble collideBubble;

	/// <summary>
	/// While true, Update ignores all input; Reset clears it.
	/// </summary>
	public bool isDownChangeBubble = false;

	// 당기는 버블
	Bubble moveShooter;
	// 임시 버블
	Bubble tempBubble;


	/// <summary>
	/// Collected bubbles per colour, indexed by colorIndex; IsCollectedAllBubble reads the first
	/// ten slots.
	/// </summary>
	public int[] BubbleCounts = new int[10];

	/// <summary>
	/// Limits for a bubble's centre, half a bubble inside the planes, computed once in Start.
	/// </summary>
	public float minX;
	public float maxX;
	public float minY;
	public float maxY;
	public float reflectMinY;

	/// <summary>
	/// GetColor tracks streaks with these: prevColor is -1 after Reset, so the first colour never
	/// counts as a repeat.
	/// </summary>
	public int prevColor;
	public int sameColorCount = 0;
	private int reflectCount = 0;
	private int attackTurn = 0;

	/// <summary>
	/// Queue of preset shooter colours that GetColor consumes from the front before it falls back
	/// to random colours.
	/// </summary>
	public List<int> colorList = new List<int>();

	/// <summary>
	/// Unit aim vector kept by SetShooterDirection; CoShoot copies it when the shot is fired.
	/// </summary>
	public Vector3 shooterDirection = Vector3.zero;
	private Vector3 direction;
	private Vector3 lastInputPosition;
	private float rotation;

	/// <summary>
	/// Seconds the button has been held; only presses longer than 0.06 s aim or fire, so a quick
	/// tap does nothing.
	/// </summary>
	private float pressTime = 0f;
	private float speed = 50f;

	/// <summary>
	/// pointPath holds, in order, the grid point of every step the shot took; CoShoot searches it
	/// backwards for a landing cell.
	/// </summary>
	private List<Vector3> movePaths = new List<Vector3>();
	private List<Point> pointPath = new List<Point>();

	/// <summary>
	/// Side of the play area the shot last bounced off; Rotate uses it to choose the sign of the
	/// board's turn.
	/// </summary>
	enum WALL
	{
		LEFT,
		RIGHT,
		BOTTOM,
		TOP
	}

	/// <summary>
	/// CoShoot resets this to BOTTOM before each shot, so a shot with no bounce is treated as
	/// coming from below.
	/// </summary>
	WALL wall = WALL.BOTTOM;
	/// <summary>
	/// Kept so that a new turn of the board, or the end of the game, can stop the rotation still
	/// running.
	/// </summary>
	private IEnumerator rotateCoroutine;
	/// <summary>
	/// Set by the MoveCount setter on attack turns and read and cleared by CoReady.
	/// </summary>
	private bool isAttackTime = false;
	
	#region event
	/// <summary>
	/// Each event is null-checked before it is raised, so listeners are optional.
	/// </summary>
	public Action onGameReady;
	public Action<float> onProgress;
	public Action<int> onChangeScore;
	public Action<int> onChangeMove;
	public Action onGameOver;
	public Action<int> onGameClear;
	public Action onGameFail;
	public Action<bool> onAttackWarning;
	public Action<GameObject, int> onChangeRemainIce;
	public Action<GameObject, int> onChangeRemainRock;
	public Action<GameObject, int, int> onChangeRemainBubble;
	public Action<GameObject, int> onChangeRemainCarrot;
	public Action<int> onChangeRemainDebby;
	#endregion       

	#region GameState
	// 현재 게임 상태
	GAMESTATE state;
	/// <summary>
	/// The setter ignores a value equal to the current one and has no other side effect.
	/// </summary>
	public GAMESTATE State
	{
		get { return state; }
		set
		{
			if (state == value)
				return;

			state = value;
		}
	}

	// 현재 레벨
	public Data.Level CurrentLevel { get; private set; }

	// 현재 점수
	private int score = 0;
	/// <summary>
	/// The setter is private, so Score changes only through IncreaseScore, Reset and GetStarCount,
	/// and onChangeScore fires only on a real change.
	/// </summary>
	public int Score
	{
		get { return score; }
		private set
		{
			if (score == value)
				return;

			score = value;
			if (onChangeScore != null)
				onChangeScore(score);
		}
	}
	// 현재 레벨의 전체 이동 횟수
	private int totalMoveCount = 0;
	/// <summary>
	/// Total moves granted for the level, including those AddMove adds; the MoveCount setter
	/// compares against it.
	/// </summary>
	public int TotalMoveCount
	{
		get { return totalMoveCount; }
		set
		{
			totalMoveCount = value;
		}
	}

	// 현재 이동한 횟수
	private int moveCount = 0;
	/// <summary>
	/// MoveCount counts moves left and CoReady lowers it once per turn. Each assignment checks the
	/// tutorial and notifies onChangeMove, then runs the turn logic below.
	/// </summary>
	public int MoveCount
	{
		get { return moveCount; }
		set
		{
			moveCount = value;

			Show1LevelTutorial();

			if (onChangeMove != null)
				onChangeMove(moveCount);

			// Returning when nothing has been used yet lets Reset assign the start value without
			// triggering clear or attack checks. Returning once the game is over lets CoGameClear
			// count the moves down safely.
			if (TotalMoveCount == moveCount || State == GAMESTATE.OVER)
				return;

			if (!IsClear())
			{
				// Moves ran out without meeting the goals, so the level fails.
				if (moveCount <= 0)
				{
					// Game Over
					GameFail();
				}
				else if ((TotalMoveCount - (moveCount - 1)) > 0 && (TotalMoveCount - (moveCount - 1)) % CurrentLevel.attackTurn == 0)
				{
					// Warns one turn ahead of an attack; CurrentLevel.attackTurn must be nonzero,
					// because int modulo by zero throws. With TotalMoveCount 20 and attackTurn 5,
					// moveCount 16 gives 20 - 15 = 5, so the warning shows.
					if (onAttackWarning != null)
						onAttackWarning(true);
				}
				else
				{
					if (onAttackWarning != null)
						onAttackWarning(false);
				}

				// Marks the attack turn that CoReady acts on. Continuing the example, moveCount 15
				// gives 20 - 15 = 5, so isAttackTime is true, while the warning check gives 6 and
				// turns off.
				if ((TotalMoveCount - moveCount) > 0 && (TotalMoveCount - moveCount) % CurrentLevel.attackTurn == 0)
				{
					isAttackTime = true;
				}
				else
				{
					isAttackTime = false;
				}
			}
			else
			{
				// On clear, the bubble in cell (12, 12) gives a one-off bonus at combo 1, so that
				// cell must hold a bubble here.
				Bubble bb = grid.Get(12, 12).GetBubble();

				ComboCount = 1;
				IncreaseScore(GetDestroyScore(false, bb), bb.transform.position, 1.0f);

				// A Debby level reports zero remaining and clears the centre cell. A carrot level
				// leaves the centre to CoHarvestTheCarrot and waits 2.5 s so the carrot shows
				// first. Other levels clear the centre at once.
				if (CurrentLevel.isDefeatDebby)
				{
					if ( onChangeRemainDebby != null )
						onChangeRemainDebby(0);

					grid.Get(12, 12).ClearBubble(BUBBLE_TYPE.NORMAL);
					GameClear(1.0f);
				}
				else if (CurrentLevel.isHarvestTheCarrot)
				{
					StartCoroutine("CoHarvestTheCarrot");
					GameClear(2.5f);
				}
				else
				{
					grid.Get(12, 12).ClearBubble(BUBBLE_TYPE.NORMAL);
					GameClear(1.0f);
				}

				if (onAttackWarning != null)
					onAttackWarning(false);

				isAttackTime = false;

			}
		}
	}
	#endregion GameState

	#region Score, Star
	/// <summary>
	/// Thresholds are tested from highest to lowest. Below the one-star threshold, Score is raised
	/// to it and one star is returned, so a clear always gives at least one star. For example, with
	/// a first threshold of 1000 and a score of 800, Score becomes 1000.
	/// </summary>
	private int GetStarCount()
	{
		// 현재 스코어 가지고 별점 리턴
		if (Score >= CurrentLevel.scoreToStar3)
		{
			return 3;
		}
		else if (Score >= CurrentLevel.scoreToStar2)
		{
			return 2;
		}
		else if (Score >= GameUtils.GM.CurrentLevel.scoreToStar1)
		{
			return 1;
		}

		Score = GameUtils.GM.CurrentLevel.scoreToStar1;
		return 1;
	}            

	private int comboCount = 0;
	/// <summary>
	/// Capped at 6, and IncreaseScore multiplies by it, so a base gain of 30 scores at most 180.
	/// </summary>
	public int ComboCount
	{
		get { return comboCount; }
		set { comboCount = Mathf.Min(value, 6); } // combo max 6
	}

	public BUBBLE_ITEM itemType = BUBBLE_ITEM.NONE;

	/// <summary>
	/// Type, colour and strength of the normal shooter from before a rainbow or bomb item replaced
	/// it, used to put it back when the item is cancelled.
	/// </summary>
	private Data.Bubble itemShooter = new Data.Bubble();

	#endregion Score, Star

	#region unityEvent
	void Awake()
	{
		GameUtils.GM = this;
	}

	void Start()
	{
		// Each bound is inset by half a bubble so that a centre stopped there leaves the edge on
		// the plane. For example, a left plane at x = -3 and a bubble width of 0.6 give minX =
		// -2.7.
		minX = leftPlane.transform.position.x + Coordinate.sizeX * Coordinate.ratio * 0.5f;
		maxX = rightPlane.transform.position.x - Coordinate.sizeX * Coordinate.ratio * 0.5f;
		minY = bottomPlane.transform.position.y + Coordinate.sizeY * Coordinate.ratio * 0.5f;
		maxY = topPlane.transform.position.y - Coordinate.sizeY * Coordinate.ratio * 0.5f;

		// Unlike the other bounds, this one subtracts half a bubble, so the bottom bounce line
		// lies below reflectBottomPlane.
		reflectMinY = reflectBottomPlane.transform.position.y - Coordinate.sizeY * Coordinate.ratio * 0.5f;
	}
	#endregion unityEvent

	#region Game Set
	private void Reset()
	{
		if (onGameReady != null)
			onGameReady();


		// bubbleParent is moved under bubbleRoot while the transforms are zeroed, which puts cell
		// (12, 12) at the root's origin. Only then is it put back under bubbleCenter, so turning
		// bubbleCenter spins the board about that cell.
		bubbleParent.transform.parent = bubbleRoot.transform;
		bubbleParent.transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
		bubbleParent.transform.localPosition = -grid.Get(12, 12).LocalPosition;

		bubbleRoot.transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);

		bubbleCenter.transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
		bubbleCenter.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

		// A target of (0, 1) from the origin gives 90 degrees, so the aim resets to straight up
		// and shooterObj to zero rotation.
		SetShooterDirection(new Vector3(0.0f, 1.0f, 0.0f), new Vector3(0f,0f,0f));

		bubbleParent.transform.parent = bubbleCenter.transform;

		for (int i = 0; i < BubbleCounts.Length; i++)
		{
			BubbleCounts[i] = 0;
		}

		IceCount = 0;
		RockCount = 0;
		Score = 0;
		ComboCount = 1;
		// TotalMoveCount must be set first, so the MoveCount setter sees equal values and returns
		// before any clear or attack logic.
		TotalMoveCount = CurrentLevel.moveCount;
		MoveCount = CurrentLevel.moveCount;

		// Lets the boss attack tutorial show again, once, in this level.
		isAvailableBossAttackTutorial = true;

		drawLine.isSuperGuideMode = false;
		drawLine.HideShooter();

		itemType = BUBBLE_ITEM.NONE;
		isSuperguide = false;

		isAttackTime = false;

		prevColor = -1;
		sameColorCount = 0;

		isDownChangeBubble = false;
	}

	/// <summary>
	/// PENDING blocks Update during the change. InitShooter drops the old shooter references and
	/// GenerateShooter(true) builds a new pair.
	/// </summary>
	public void AddMove(int moveCount)
	{
		State = GAMESTATE.PENDING;

		TotalMoveCount += moveCount;
		MoveCount += moveCount;


		InitShooter();
		GenerateShooter(true);

		State = GAMESTATE.PLAY;
	}

	/// <summary>
	/// CurrentLevel must be set before Reset, which reads its move count. SetBoard must run before
	/// GenerateShooter, which takes its colours from the grid.
	/// </summary>
	public void LoadLevel(Data.Level level)
	{        
		State = GAMESTATE.PENDING;
		CurrentLevel = level;

		Reset();
		SetBoard();
		InitShooter();
		GenerateShooter(true);

		bunny.state.SetAnimation(0, "cha_bunny_idle", true);
	}

	/// <summary>
	/// Applies blind mode to the grid and to each shooter bubble that exists at the moment.
	/// </summary>
	public void SetBlindMode()
	{
		// grid에 블라인드 모드 세팅
		grid.SetBlindMode();

		if (shooter != null)
		{
			shooter.SetBlindText();
		}

		if (nextShooter != null)
		{
			nextShooter.SetBlindText();
		}

		if (moveShooter != null)
		{
			moveShooter.SetBlindText();
		}

		if (tempBubble != null)
		{
			tempBubble.SetBlindText();
		}
	}

	private void SetBoard()
	{
		grid.Init();
		grid.Reset();
	}

	/// <summary>
	/// Only the references are dropped here. colorList is replaced by a copy of the level's fixed
	/// shooters when there are any, otherwise it keeps its contents.
	/// </summary>
	private void InitShooter()
	{
		if (shooter != null)
		{
			shooter = null;
		}

		if (nextShooter != null)
		{
			nextShooter = null;
		}

		if (moveShooter != null)
		{
			moveShooter = null;
		}

		attackTurn = CurrentLevel.attackTurn;


		if (CurrentLevel.fixedShooters != null)
		{
			colorList = new List<int>(CurrentLevel.fixedShooters);
		}
	}

	/// <summary>
	/// Takes a pooled bubble, puts it in the waiting slot at bubble scale, and makes it a NORMAL
	/// bubble of the given colour.
	/// </summary>
	private Bubble CreateShooter(int colorIndex)
	{
		Bubble bb = BMPool.GetItem<Bubble>("Bubble", null);
		bb.transform.SetParent(nextShooterPos.transform);
		bb.transform.localScale = Coordinate.GetLocalBubbleScale();
		bb.transform.position = nextShooterPos.transform.position;
		bb.name = "Shooter";
		bb.SetBubble((int)BUBBLE_TYPE.NORMAL, colorIndex, -1);

		return bb;
	}


	/// <summary>
	/// Picks a colour from those given, or from all level colours if none are given. Preset colours
	/// in colorList come first: the front entry is used when it is still available, otherwise a
	/// random colour is used, and the entry is removed either way. Random picks limit streaks.
	/// Draws of 2, 2, 2 leave sameColorCount at 2, and a fourth 2 makes it 3, so the loop redraws
	/// until the colour differs, unless only one colour exists.
	/// </summary>
	private int GetColor(List<int> colors)
	{
		int index = 0;

		if (colors.Count == 0)
		{
			colors = new List<int>(CurrentLevel.colors);
		}

		if (colorList.Count > 0)
		{
			if (colors.Contains(colorList[0]))
				index = colorList[0];
			else
				index = colors[UnityEngine.Random.Range(0, colors.Count)];

			colorList.RemoveAt(0);

			if (prevColor == index)
			{
				sameColorCount++;
			}
		}
		else
		{
			index = colors[UnityEngine.Random.Range(0, colors.Count)];

			if (prevColor == index)
			{
				sameColorCount++;
			}

			
			while (prevColor == index)
			{
				if (sameColorCount < 3)
					break;

				if (colors.Count <= 1)
					break;

				index = colors[UnityEngine.Random.Range(0, colors.Count)];
			}
		}

		if (prevColor != index)
			sameColorCount = 0;

		prevColor = index;

		return index;
	}

	/// <summary>
	/// With startGame a new waiting bubble is created; otherwise the one already waiting is used.
	/// Colours are drawn in order: the waiting bubble, then the one after it, then a redraw for the
	/// waiting bubble if its colour is gone from the board, and each draw updates the streak state.
	/// </summary>
	private void GenerateShooter(bool startGame)
	{
		List<int> colors = grid.GetRemainColor();

		if (startGame)
			nextShooter = CreateShooter(GetColor(colors));

		// The bubble after next is only prepared while more than one move is left, and it starts
		// at scale zero so it can grow in.
		if ( MoveCount > 1)
		{
			tempBubble = CreateShooter(GetColor(colors));
			tempBubble.transform.localScale = Vector3.zero;
		}
		else
		{
			tempBubble = null;
		}
		

		if (nextShooter == null)
		{
			Debugger.Assert(false, "CoShoot nextShooter is null");
			return;
		}

		if (!colors.Contains(nextShooter.colorIndex))
		{
			nextShooter.colorIndex = GetColor(colors);
			nextShooter.SetSprite();
		}

		// When the sequence completes, the bubbles move up a slot. Until then shooter stays null,
		// so a shot cannot be fired mid-animation.
		Sequence changeSeq = new Sequence(new SequenceParms()
			.OnComplete(delegate()
			{
				shooter = nextShooter;
				shooter.transform.position = curShooterPos.transform.position;

				nextShooter = tempBubble;

				tempBubble = null;
			})
		);

		nextShooter.transform.SetParent(bubbleRoot.transform);

		Vector3[] path = new Vector3[]{nextShooterPos.transform.position, changeAniPos.transform.position, curShooterPos.transform.position };

		// In 0.05 s the waiting bubble follows the curve through changeAniPos into the firing slot
		// and grows to full scale. The bubble after it starts growing at 0.025 s.
		changeSeq.Insert(0.0f, HOTween.To(nextShooter.gameObject.transform, 0.05f, new TweenParms().Prop("position", new PlugVector3Path(path, PathType.Curved))));
		changeSeq.Insert(0.0f, HOTween.To(nextShooter.gameObject.transform, 0.05f, new TweenParms().Prop("localScale", Coordinate.GetLocalBubbleScale())));

		if (tempBubble != null)
			changeSeq.Insert(0.025f, HOTween.To(tempBubble.gameObject.transform, 0.05f, new TweenParms().Prop("localScale", Coordinate.GetLocalBubbleScale())));

		changeSeq.Play();
	}

	/// <summary>
	/// Puts the unused shot back in the firing slot. No move is used, because CoReady is not
	/// reached on this path.
	/// </summary>
	private void ReGenerateShooter()
	{
		shooter = moveShooter;
		moveShooter = null;

		shooter.transform.position = curShooterPos.transform.position;
		shooter.transform.localScale = Coordinate.GetLocalBubbleScale();
	}
	#endregion Game Set

	#region Game Play
	/// <summary>
	/// Input is read only in PLAY, with a shooter ready and no bubble change pending. When popups
	/// are open, input continues only if TutorialPopup is among them and its background is hidden.
	/// </summary>
	void Update()
	{
		if (State != GAMESTATE.PLAY)
			return;

		if (shooter == null)
			return;

		if ( isDownChangeBubble )
			return;


		if (Scene.IsPopupOpen())
		{
			if (!Scene.IsPopupOpen("TutorialPopup"))
				return;

			if (Scene.IsPopupOpen("TutorialPopup") && PlaySceneHandler.tutorial.isShowBg)
				return;
		}			

		Ray ray = cam.ScreenPointToRay(Input.mousePosition);
		RaycastHit[] hits;
		// The pointer must be over an object named BubbleRoot, otherwise the aim line is hidden
		// and nothing else happens this frame.
		hits = Physics.RaycastAll(ray, 100);

		if (hits.Length <= 0)
		{
			drawLine.HideShooter();
			return;
		}		
	
		// Bubble 단말만 처리하도록
		bool isCheckTarget = false;
		for (int i = 0, cnt = hits.Length; i < cnt; i++)
		{
			if (hits[i].collider.gameObject.name.Equals("BubbleRoot"))
			{
				isCheckTarget = true;
				break;
			}
		}
		
		if( false == isCheckTarget )
		{
			drawLine.HideShooter();
			return;
		}

		// Only the frame the button goes down is checked for NextShooterPos; on that frame the
		// method returns before counting press time.
		if ( Input.GetMouseButtonDown(0) )
		{
			for (int i = 0, cnt = hits.Length; i < cnt; i++)
			{
				if (hits[i].collider.gameObject.name.Equals("NextShooterPos"))
				{
					return;
				}
			}
		}

		// The shot fires only after a hold longer than 0.06 s, toward the last aimed screen
		// position. pressTime is reset by the first frame with no button down.
		if (Input.GetMouseButtonUp(0))
		{
			drawLine.HideShooter();

			if (pressTime > 0.06f)
			{
				StartCoroutine(CoShoot(lastInputPosition));
			}
			
		}
		else if (Input.GetMouseButton(0))
		{
			pressTime += Time.deltaTime;

			if (pressTime > 0.06f)
			{
				// 방향지정 DrawLine.
				Vector3 touchPos = cam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y));

				Vector3 startPos = shooter.gameObject.transform.position;
				SetShooterDirection(touchPos, startPos);				

				drawLine.ShowShooter();
				lastInputPosition = Input.mousePosition;
			}         
		}
		else
		{
			pressTime = 0f;

			// 방향지정 DrawLine Reset.
			drawLine.HideShooter();
		}
	}

	/// <summary>
	/// Turns a target point into shooterDirection and the launcher's rotation. The target is never
	/// below minShooterPos, and the angle is held between 5 and 175 degrees. Negative angles past
	/// -5 and above -175 leave the previous aim. For example, a target at (1, 1) from (0, 0) gives
	/// 45 degrees and a direction of about (0.707, 0.707).
	/// </summary>
	private void SetShooterDirection(Vector3 touchPos, Vector3 startPos)
	{
		// 선그을때 처음 선을 Shooter Min보다 밑으로 안그림.
		if (minShooterPos.transform.position.y > touchPos.y)
		{
			touchPos.y = minShooterPos.transform.position.y;
		}

		float angle = Mathf.Rad2Deg * Mathf.Atan2(touchPos.y - startPos.y, touchPos.x - startPos.x);

		// 최소 각도
		if (Mathf.Abs(angle) < 5)
		{
			angle = 5f;
		}
		if (Mathf.Abs(angle) > 175)
		{
			angle = 175f;
		}

		if (angle < 0)
		{
			// double check.
			return;
		}

		shooterDirection = new Vector3(Mathf.Cos(Mathf.Deg2Rad * angle), Mathf.Sin(Mathf.Deg2Rad * angle), 0.0f);
		// Subtracting 90 makes straight up, at 90 degrees, a zero rotation.
		shooterObj.transform.transform.localRotation = Quaternion.Euler(0f, 0f, angle - 90f);

	}

	/// <summary>
	/// Set on the first shot fired with the super guide, which stops UseSuperguideItem until Reset
	/// clears it.
	/// </summary>
	private bool isSuperguide = false;

	/// <summary>
	/// Fires the shooter. A selected item is spent first. The bubble moves to moveShooter and
	/// shooter becomes null, which blocks input until the next shooter arrives.
	/// </summary>
	private IEnumerator CoShoot(Vector3 inputPos)
	{
		bunny.state.SetAnimation(0, "cha_bunny_shoot", false);

		BMSoundHelper.Play("bubble_shoot", false, 1f);
		if (itemType != BUBBLE_ITEM.NONE)
		{
			if (!isSuperguide && itemType == BUBBLE_ITEM.SUPERGUIDE)
			{
				isSuperguide = true;
				Scene.SendMessage<PlaySceneHandler>("DisableSuperGuide", null, SendMessageOptions.RequireReceiver);
			}

			Scene.SendMessage<PlaySceneHandler>("UseItem", itemType.ToString().ToLower(), SendMessageOptions.RequireReceiver);
			itemType = BUBBLE_ITEM.NONE;
			Scene.SendMessage<PlaySceneHandler>("ResetItemSelectEffect", null, SendMessageOptions.RequireReceiver);
		}

		moveShooter = shooter;

		Effect effect = BMPool.GetItem<Effect>("Effect", moveShooter.transform);
		effect.ShowEffectShoot(moveShooter.transform.position);
		effect.transform.localPosition = new Vector3(0, 0, 1);

		shooter = null;

		Vector3 touchPos = cam.ScreenToWorldPoint(new Vector3(inputPos.x, inputPos.y));

		touchPos.z = 0;
		Vector3 curPos = moveShooter.transform.position;

		direction = shooterDirection;
		direction.z = 0;
		direction.Normalize();

		// Starting from the firing slot and BOTTOM gives Rotate a reference point for shots that
		// never bounce.
		wall = WALL.BOTTOM;
		Vector3 hitWallPos = curShooterPos.transform.position;

		float time = 0f;
		// Counts this shot's bounces; at five the shot is given back unused.
		int reflectCount = 0;
		movePaths.Clear();
		pointPath.Clear();

		collideBubble = null;
		Grid collideGrid = null;

		int pathCount = 0;

		while (true)
		{
			moveShooter.transform.position = curPos;

			pathCount++;

			// The inner loop runs about 86.6 steps per second whatever the frame rate. After a
			// slow frame, several steps run without yielding.
			while (time < pathCount / 86.6f)
			{
				yield return null;
				time += Time.deltaTime;
			}

			// 이동궤적 좌표를 담아둔다.
			pointPath.Add(Coordinate.WorldToPuzzle(grid.transform.InverseTransformPoint(curPos)));

			// Each step is three eighths of a bubble's height, for example 0.375 units when sizeY
			// is 1.
			float r = Coordinate.sizeY * 0.75f * 0.5f;
			Vector3 nextPos = curPos + direction * r;

			// Side walls are tested first, so a step that crosses a corner bounces off the side on
			// that step.
			if (nextPos.x <= minX || nextPos.x >= maxX)
			{
				// 반사 좌표값 구하기
				if (nextPos.x <= minX)
				{
					// Intersects the step with the line x = minX. For a step from (0, 0) to (-1,
					// 1) with minX = -0.5, y = 1 / -1 * -0.5 = 0.5.
					float y = (nextPos.y - curPos.y) / (nextPos.x - curPos.x) * (minX - curPos.x) + curPos.y;

					hitWallPos = new Vector3(minX, y, curPos.z);

					wall = WALL.LEFT;
				}
				else
				{
					float y = (nextPos.y - curPos.y) / (nextPos.x - curPos.x) * (maxX - curPos.x) + curPos.y;

					hitWallPos = new Vector3(maxX, y, curPos.z);

					wall = WALL.RIGHT;
				}
				
				// The step is cut short at the wall, so the bubble rests on it for this step and
				// leaves along the reflected direction on the next.
				nextPos = hitWallPos;

				// Reflecting about the x axis flips only the horizontal part of the direction. The
				// top and bottom bounce below flips only the vertical part.
				direction = Vector3.Reflect(direction, new Vector3(1, 0, 0).normalized);

				reflectCount++;

				BMSoundHelper.Play("bubble_bounce", false, 1f);
			}
			else if (nextPos.y <= reflectMinY || nextPos.y >= maxY)
			{
				// 반사 좌표값 구하기
				if (nextPos.y <= reflectMinY)
				{
					// Intersects the step with the horizontal bounce line, the same way as for the
					// side walls but solving for x.
					float x = (reflectMinY - curPos.y) * (nextPos.x - curPos.x) / (nextPos.y - curPos.y) + curPos.x;

					hitWallPos = new Vector3(x, reflectMinY, curPos.z);

					wall = WALL.BOTTOM;
				}
				else
				{
					float x = (maxY - curPos.y) * (nextPos.x - curPos.x) / (nextPos.y - curPos.y) + curPos.x;

					hitWallPos = new Vector3(x, maxY, curPos.z);

					wall = WALL.TOP;
				}
				nextPos = hitWallPos;

				direction = Vector3.Reflect(direction, new Vector3(0, 1, 0).normalized);

				reflectCount++;

				BMSoundHelper.Play("bubble_bounce", false, 1f);
			}

			curPos = nextPos;

			// Start and end are the same point here, so the test is a small circle around the new
			// position.
			collideGrid = GetCollideBubble(curPos, nextPos);
			collideBubble = (collideGrid == null ? null : collideGrid.GetBubble());

			// On a hit, the path is searched from the newest point backwards, and only the first
			// cell free for parking is tried. The shot is placed if it makes a match, is a rainbow
			// or bomb, or passes IsSafety(true).
			if (collideBubble != null)
			{//리스트에 들어있는 코디네이트들을 순회하며 놓을 수 있는 버블을 찾는다.
				bool isSet = false;
				for (int i = pointPath.Count-1; i >= 0; --i)
				{
					if (grid.AvailablePark(pointPath[i]))
					{
						if (IsAvailableMatch(pointPath[i]))
						{
							// The cell's contents are cleared first, then the board starts turning
							// from the last wall hit, and only then is the shot set and matched.
							grid.DestroyBubble(pointPath[i], (BUBBLE_TYPE)moveShooter.typeIndex);
							isSet = true;
							Rotate(hitWallPos, direction);

							
							
							grid.SetBubble(pointPath[i], moveShooter, GRID_STATE.STAY);
							Match(pointPath[i]);
						}
						else if (!moveShooter.IsSafety(true))
						{
							// The shot is not placed, so it goes back to the firing slot below, as
							// it also does when no cell on the path is free.
							isSet = false;
						}
						else
						{
							grid.DestroyBubble(pointPath[i], (BUBBLE_TYPE)moveShooter.typeIndex);
							isSet = true;
							Rotate(hitWallPos, direction);

							
							
							grid.SetBubble(pointPath[i], moveShooter, GRID_STATE.STAY);
							Match(pointPath[i]);
						}
						break;
					}
				}

				// If nothing was placed, no move is used and the same bubble can be fired again.
				if (!isSet)
					ReGenerateShooter();

				// The shot effect only lasts while the bubble flies, so it is returned to the pool
				// when the flight ends.
				effect.Recycle();

				break;
			}
			else if (reflectCount >= 5)
			{
				// Five bounces without a hit also give the bubble back without using a move.
				ReGenerateShooter();

				effect.Recycle();

				break;
			}
		}

		// Back to idle unless the shot ended the game, which sets its own animation.
		if(State != GAMESTATE.OVER)
			bunny.state.SetAnimation(0, "cha_bunny_idle", true);
	}

	/// <summary>
	/// 현재 매치메이킹이 가능한지 체크
	/// </summary>
	/// <param name="destPoint"></param>
	/// <returns></returns>
	private bool IsAvailableMatch(Point destPoint)
	{
		// The destination cell is still empty at this point, so the check uses the flying bubble's
		// colour. The total includes the destination cell itself, so two touching bubbles of the
		// same colour give 1 + 2 = 3 and allow the match.
		Grid destGrid = grid.Get(destPoint);
		List<List<Grid>> matchGridSets = new List<List<Grid>>();
		List<Grid> destroyCoverGrids = new List<Grid>();

		if (moveShooter.typeIndex == (int)BUBBLE_TYPE.RAINBOW || moveShooter.typeIndex == (int)BUBBLE_TYPE.BOMB)
		{
			return true;
		}
		
		matchGridSets = GetMatchGrid(destGrid, moveShooter, -1, false, ref destroyCoverGrids);

		int matchCount = 0;

		for (int i = 0; i < matchGridSets.Count; i++)
		{
			matchCount += matchGridSets[i].Count;
		}

		return (matchCount >= 3);
	}

	/// <summary>
	/// Flies an attack bubble from its spawn point toward bubbleRoot at 65 steps per second, each
	/// half a bubble long. It stops at the first hit on a cell not in the UNLINK state. The bubble
	/// parks in the newest free cell of its path and is removed again if it fails IsSafety(false).
	/// Otherwise it returns to the pool. The callback runs in every case, which CoReady's wait
	/// depends on.
	/// </summary>
	private IEnumerator CoAttack(Bubble obj, System.Action callback)
	{
		Vector3 curPos = obj.transform.position;
		Vector3 direction = bubbleRoot.transform.position - obj.transform.position;
		direction.z = 0;
		direction.Normalize();

		List<Point> attackPointPaths = new List<Point>();
		float time = 0f;
		int pathCount = 0;

		while (true)
		{
			obj.transform.position = curPos;
			pathCount++;

			while (time < pathCount / 65f)
			{
				yield return null;
				time += Time.deltaTime;
			}

			attackPointPaths.Add(Coordinate.WorldToPuzzle(grid.transform.InverseTransformPoint(curPos)));

			Vector3 nextPos = curPos + direction * (Coordinate.sizeY * 0.5f);

			curPos = nextPos;

			Grid g = GetCollideBubble(curPos, nextPos);

			if (g != null && g.State != GRID_STATE.UNLINK)
			{
				bool isSet = false;
				for (int i = attackPointPaths.Count - 1; i >= 0; --i)
				{
					if (grid.AvailablePark(attackPointPaths[i]))
					{
						grid.ResetBubble(attackPointPaths[i]);

						grid.SetBubble(attackPointPaths[i], obj, GRID_STATE.STAY);
						isSet = true;

						if (!obj.IsSafety(false))
							grid.ResetBubble(attackPointPaths[i]);

						break;
					}
				}

				if (!isSet)
				{
					BMPool.Abandon(obj.gameObject);
				}

				break;
			}
		}

		if (callback != null)
			callback();
	}

	/// <summary>
	/// Matching depends on the kind of bubble shot. A rainbow takes every coloured bubble in the
	/// first ring around it, plus the same-coloured group of each uncovered coloured neighbour. A
	/// bomb takes every coloured bubble within two rings. A normal bubble takes its whole group of
	/// connected same-coloured bubbles.
	/// </summary>
	private void Match(Point destPoint)
	{
		Grid destGrid = grid.Get(destPoint);
		Bubble shootBubble = destGrid.GetBubble();
		List<List<Grid>> matchGridSets = new List<List<Grid>>();
		List<Grid> destroyCoverGrids = new List<Grid>();
		bool isItem = false;

		if (shootBubble.typeIndex == (int)BUBBLE_TYPE.RAINBOW)
		{
			matchGridSets = GetMatchGrid(destGrid, shootBubble, 1, true, ref destroyCoverGrids);
			List<Point> neighborPoints = Coordinate.GetNeighborPoints(destGrid.PT);
			for (int i = 0; i < neighborPoints.Count; i++)
			{
				Grid neighborGrid = grid.Get(neighborPoints[i]);
				Bubble neighborBubble = neighborGrid == null ? null : neighborGrid.GetBubble();
				Bubble neighborCover = neighborGrid == null ? null : neighborGrid.GetCover();
				
				if (neighborCover == null && neighborBubble != null && neighborBubble.colorIndex > -1)
				{
					matchGridSets.AddRange(GetMatchGrid(neighborGrid, neighborBubble, -1, false, ref destroyCoverGrids));
				}
			}
			
			isItem = true;
		}
		else if (shootBubble.typeIndex == (int)BUBBLE_TYPE.BOMB)
		{
			// 폭탄 처리.

			matchGridSets = GetMatchGrid(destGrid, shootBubble, 2, true, ref destroyCoverGrids);
			isItem = true;
		}
		else
		{
			matchGridSets = GetMatchGrid(destGrid, shootBubble, -1, false, ref destroyCoverGrids);
		}
		int matchCount = 0;

		for (int i = 0; i < matchGridSets.Count; i++)
		{
			matchCount += matchGridSets[i].Count;
		}

		// Items always count as a match. StartCoroutine runs CoMatchGrid up to its first yield at
		// once, so the first ring is scored with the combo from before the increment below.
		if (matchCount >= 3 || isItem)
		{
			StartCoroutine(CoMatchGrid(matchGridSets, destroyCoverGrids, isItem, (BUBBLE_TYPE)shootBubble.typeIndex));
			ComboCount++;
		}
		else
		{
			// Match 완료된게 없다.
			BMSoundHelper.Play("bubble_join", false, 1f);
			// With no match, the combo resets, covers next to the shot are still hit, and any
			// cut-off cells fall.
			ComboCount = 1;
			List<Grid> unlinkGrids = grid.GetUnLinkGrid();
			DestroyCover(destroyCoverGrids, unlinkGrids, (BUBBLE_TYPE)shootBubble.typeIndex);
			Drop(unlinkGrids, false);

			// Fifteen or more falling cells show the word effect.
			if (unlinkGrids.Count >= 15)
				ShowWordEffect();
		}
	}

	/// <summary>
	///	match되는 grid리스트를 만들어 리턴
	/// </summary>
	/// <param name="destGrid"></param>
	/// <param name="destBubble"></param>
	/// <param name="_depth"></param>
	/// <param name="isItem"></param>
	/// <param name="_destroyCoverGrids"></param>
	/// <returns>
	/// matchGrid리스트를 성장순으로 정렬
	/// 즉, matchGridSets[0]는 destBubble의 그리드
	/// </returns>
	private List<List<Grid>> GetMatchGrid(Grid destGrid, Bubble destBubble, int _depth, bool isItem, ref List<Grid> _destroyCoverGrids)
	{		
		// Breadth-first search in rings: matchGridSets[0] holds only the destination cell and each
		// later list holds one more ring. The search ends when a ring is empty or when depth
		// reaches _depth, unless _depth is -1. For normal shots, a group of three or more returns
		// every cover the group touches; a smaller group returns only the covers next to the
		// destination. Item searches leave _destroyCoverGrids as the caller passed it.
		List<List<Grid>> matchGridSets = new List<List<Grid>>();		// 전체 사이클 set입니다. 이것을 순회하며 파괴합니다.
		List<Point> points = new List<Point>();					// 그리드 위치리스트
		List<Grid> curGridSet = new List<Grid>();                   // 현재 cycle에서 아직 검색되지 않은 Grid
		List<Grid> firstGridSet = new List<Grid>();					// 현재 cycle에서 아직 검색되지 않은 Grid
		List<Grid> nextGridSet = new List<Grid>();                  // 다음 cycle의 대상 그리드 리스트.
		List<Grid> destroyCoverGrids = new List<Grid>();			// 파괴 효과를 사용할 커버 그리드 리스트.
		List<Grid> directDestroyCoverGrids = new List<Grid>();		// 인접 효과를 사용할 커버 그리드 리스트.

		firstGridSet.Add(destGrid);

		List<Grid> matchGrids = new List<Grid>();
		matchGrids.Add(destGrid);

		curGridSet.Add(destGrid);
		matchGridSets.Add(new List<Grid>(curGridSet));

		// Starts at 1 because the destination cell is already in matchGrids, which also stops it
		// from being added again.
		int matchCount = 1;			// matchCount는 다음 블록을 찾을 때 변경되므로 기존 matchGridSets.Count의 값으로는 사용할 수 없다.
		int depth = 0;              // 현재 cycle		

		while (firstGridSet.Count > 0)
		{
			curGridSet.Clear();

			for (int i = 0; i < firstGridSet.Count; i++)
			{
				points = Coordinate.GetNeighborPoints(firstGridSet[i].PT);

				for (int j = 0; j < points.Count; j++)
				{
					Destroyable(points[j], isItem, depth, destBubble.colorIndex, ref curGridSet, ref matchGrids, ref matchCount, ref destroyCoverGrids, ref directDestroyCoverGrids);
				}
			}

			if (curGridSet.Count > 0)
			{
				matchGridSets.Add(new List<Grid>(curGridSet));
				firstGridSet = new List<Grid>(curGridSet);
			}
			else
			{
				firstGridSet.Clear();
			}
			depth++;

			if (_depth != -1 && depth >= _depth)
				break;
		}


		if (!isItem)
		{
			if (matchCount >= 3)
			{
				_destroyCoverGrids = destroyCoverGrids;
			}
			else
			{
				_destroyCoverGrids = directDestroyCoverGrids;
			}
		}

		return matchGridSets;
	}

	/// <summary>
	/// bubble이 destroyable한지 체크 후 matchGridSet과 destroyCoverGrids에 추가
	/// </summary>
	/// <param name="pt"></param>
	/// <param name="isItem"></param>
	/// <param name="depth"></param>
	/// <param name="colorIndex"></param>
	private void Destroyable(Point pt, bool isItem, int depth, int colorIndex, ref List<Grid> matchGridSet, ref List<Grid> allMatchGrids, ref int matchCount, ref List<Grid> destroyCoverGrids, ref List<Grid> directDestroyCoverGrids)
	{
		// In item mode, any coloured bubble not yet taken joins, and covers are ignored. Otherwise
		// a covered cell goes into the cover lists (also the direct list at depth 0) and does not
		// join, so covers stop the search. An uncovered bubble joins only if it counts as a bubble
		// for the grid and has the same colour; a BULB joins only while lit.
		Grid g = grid.Get(pt);
		Bubble b = (g == null) ? null : g.GetBubble();
		Bubble c = (g == null) ? null : g.GetCover();

		if (isItem)
		{
			if (b != null && b.colorIndex > -1 && !allMatchGrids.Contains(g))
			{
				matchGridSet.Add(g);
				allMatchGrids.Add(g);
				matchCount++;
			}
		}
		else
		{
			if (c != null && !destroyCoverGrids.Contains(g))
			{
				if (depth == 0)
				{
					directDestroyCoverGrids.Add(g);
					destroyCoverGrids.Add(g);
				}
				else
				{
					destroyCoverGrids.Add(g);
				}
			}
			else if (!destroyCoverGrids.Contains(g) && c == null && b != null && grid.IsBubble(b.typeIndex))
			{
				if (b.colorIndex == colorIndex || isItem)
				{
					if (!allMatchGrids.Contains(g))
					{
                        if (b.typeIndex != (int)BUBBLE_TYPE.BULB || 
                            (b.typeIndex == (int)BUBBLE_TYPE.BULB && b.bulbOn))
                        {
                            matchGridSet.Add(g);
                            allMatchGrids.Add(g);
                            matchCount++;
                        }
					}
				}
			}
		}
	}

	/// <summary>
	/// The first pass drops cells already cleared from the sets, marks the rest MATCH and counts
	/// them. The cut-off cells are then gathered and their bubbles and covers flagged as killed.
	/// The second pass scores and destroys ring by ring, yielding one frame per ring so the pops
	/// spread outward.
	/// </summary>
	private IEnumerator CoMatchGrid(List<List<Grid>> matchGridSets, List<Grid> destroyCoverGrids, bool isItem, BUBBLE_TYPE hitType)
	{
		int matchCount = 0;

		for (int i = 0; i < matchGridSets.Count; i++)
		{
			for (int j = 0; j < matchGridSets[i].Count; j++)
			{
				Grid g = grid.Get(matchGridSets[i][j].PT);
				if (g.IsClearBubble)
				{
					matchGridSets[i].RemoveAt(j--);
					continue;
				}
				g.State = GRID_STATE.MATCH;
				matchCount++;
			}
		}

		List<Grid> unlinkGrids = grid.GetUnLinkGrid();
		for (int i = 0; i < unlinkGrids.Count; i++)
		{
			Bubble b = unlinkGrids[i].GetBubble();
			if (b != null)
			{
				b.isKilled = true;
			}
			Bubble c = unlinkGrids[i].GetCover();
			if (c != null)
			{
				c.isKilled = true;
			}
		}
		for (int i = 0; i < matchGridSets.Count; i++)
		{
			for (int j = 0; j < matchGridSets[i].Count; j++)
			{
				// 매치된 버블중 cover 버블이 있다면 hit 처리
				Grid g = grid.Get(matchGridSets[i][j].PT);
				Bubble b = g.GetBubble();
				Bubble c = g.GetCover();
				Vector3 pos = grid.transform.position + g.LocalPosition;

				int matchScore = 0;

				// Items score bubble and cover each times their strength plus one, destroy the
				// whole cell, and drop it from the cover list so DestroyCover does not hit it
				// again.
				if (isItem)
				{
					if (b != null)
					{
						matchScore += GetDestroyScore(false, b) * (b.GetStrength() + 1);
						pos = b.transform.position;
					}

					if (c != null)
					{
                        // 침공몬스터 destroy
                        if (c.typeIndex == (int)BUBBLE_TYPE.INVADER)
                            BMSoundHelper.Play("bubble_decInvader", false, 1f);

						matchScore += GetDestroyScore(true, c) * (c.GetStrength() + 1);
						pos = c.transform.position;
					}

					IncreaseScore(matchScore, pos);

					g.DestroyGrid(hitType);

					if (destroyCoverGrids.Contains(g))
						destroyCoverGrids.Remove(g);
				}
				else
				{
					if (b != null)
					{
						matchScore += GetDestroyScore(false, b);
						pos = b.transform.position;
					}
					
					// A listed cover is scored and taken off the list, and the bubble under it is
					// not destroyed in this pass. For example, a bubble with destroyScore 10 at
					// combo 2 adds 20.
					if (destroyCoverGrids.Contains(g) && c != null)
					{
                        // 침공몬스터 destroy
                        if (c.typeIndex == (int)BUBBLE_TYPE.INVADER)
                            BMSoundHelper.Play("bubble_decInvader", false, 1f);

						matchScore += GetDestroyScore(true, c);
						pos = c.transform.position;
						IncreaseScore(matchScore, pos);

						destroyCoverGrids.Remove(g);
					}
					else
					{
						IncreaseScore(matchScore, pos);
						g.DestroyBubble(hitType);
					}
				}
			}

			// Pop sounds climb through pop01 and pop02 and stay at pop03 from the third ring on.
			BMSoundHelper.Play("bubble_pop0" + Mathf.Min(i+1, 3), false, 1f);

			yield return null;
		}

		DestroyCover(destroyCoverGrids, unlinkGrids, hitType);

		// Fifteen or more cells between matches and falls show the word effect.
		if (matchCount + unlinkGrids.Count >= 15)
			ShowWordEffect();

		yield return null;

		Drop(unlinkGrids, true);
	}

	private void DestroyCover(List<Grid> destroyCoverGrids, List<Grid> unlinkGrids, BUBBLE_TYPE hitType)
	{
		// Each cell in the list must still have a cover. Covers on cells that are about to fall
		// are skipped here and scored when they drop.
		for (int i = 0, cnt = destroyCoverGrids.Count; i < cnt; i++)
		{
			// 하지만 만약 unlinkGrids에 destroyCoverGrids가 포함되어 있다면(침공몬스터에 의해 떨어진 coverBubble)
			// 점수처리만 하고 drop처리를 위해 Destroy는 하지 않음
			if (unlinkGrids.Contains(destroyCoverGrids[i]))
				continue;

            // 침공몬스터 destroy
            Bubble bb = destroyCoverGrids[i].GetCover();
            if (bb.typeIndex == (int)BUBBLE_TYPE.INVADER)
                BMSoundHelper.Play("bubble_decInvader", false, 1f);

            IncreaseScore(GetDestroyScore(true, bb), bb.transform.position);
            
            destroyCoverGrids[i].DestroyCover(hitType);
		}
	}

	/// <summary>
	/// Shows the fall of cells that are cut off now, without scoring or ending the turn.
	/// </summary>
	public void Drop()
	{
		List<Grid> unlinkGrids = grid.GetUnLinkGrid();
		for (int i = 0; i < unlinkGrids.Count; i++)
		{
			unlinkGrids[i].ShowDrop();
		}
	}

	private void Drop(List<Grid> unlinkGrids, bool isAddShooter)
	{
		isAddShooter = false;
		
		// Either way the turn ends through CoReady exactly once.
		if (unlinkGrids.Count > 0)
		{
			StartCoroutine(CoDropGrid(unlinkGrids));
		}
		else
		{
			StartCoroutine(CoReady(isAddShooter));
		}
	}

	// 잘린 그리드를 파괴효과
	IEnumerator CoDropGrid(List<Grid> unlinkGrids)
	{
		// After a short pause, each falling cell scores its bubble and cover at their drop value
		// times strength plus one, starts its fall animation, and then the turn continues in
		// CoReady.
		yield return new WaitForSeconds(0.05f);

		BMSoundHelper.Play("bubble_fall", false, 1f);

		for (int i = 0; i < unlinkGrids.Count; i++)
		{
			int dropScore = 0;

			Grid g = unlinkGrids[i];
			Bubble b = g.GetBubble();
			Bubble c = g.GetCover();
			Vector3 pos = grid.transform.position + g.LocalPosition;

			if (b != null)
			{
				dropScore += GetDropScore(false, b) * (b.GetStrength() + 1);
				pos = b.transform.position;
			}

			if (c != null)
			{
				dropScore += GetDropScore(true, c) * (c.GetStrength() + 1);
				pos = c.transform.position;
			}

			IncreaseScore(dropScore, pos);

			unlinkGrids[i].ShowDrop();
           
		}
		yield return new WaitForSeconds(0.05f);

		StartCoroutine(CoReady(true));
	}

	/// <summary>
	/// A goal type scores a flat 100 while the level collects it: rocks, coloured bubbles whose
	/// colour has a goal above zero, and ice covers. Anything else scores its own drop value.
	/// GetDestroyScore below uses the same rule with destroy values.
	/// </summary>
	private int GetDropScore(bool isCover, Bubble b)
	{
		if (!isCover)
		{
			if (b.typeIndex == (int)BUBBLE_TYPE.ROCK)
			{
				return CurrentLevel.isCollectRock ? 100 : b.bd.dropScore;
			}
			else if (b.typeIndex == (int)BUBBLE_TYPE.COLOR)
			{
				return CurrentLevel.isCollectBubble && CurrentLevel.collectBubbles[b.colorIndex] > 0 ? 100 : b.bd.dropScore;
			}

			return b.bd.dropScore;
		}            

		if (b.typeIndex == (int)BUBBLE_TYPE.ICE)
		{
			return CurrentLevel.isCollectIce ? 100 : b.bd.dropScore;
		}

		return b.bd.dropScore;
	}

	private int GetDestroyScore(bool isCover, Bubble b)
	{
		if (!isCover)
		{
			if (b.typeIndex == (int)BUBBLE_TYPE.ROCK)
			{
				return CurrentLevel.isCollectRock ? 100 : b.bd.destroyScore;
			}
			else if(b.typeIndex == (int)BUBBLE_TYPE.COLOR)
			{
				return CurrentLevel.isCollectBubble && CurrentLevel.collectBubbles[b.colorIndex] > 0 ? 100 : b.bd.destroyScore;
			}

			return b.bd.destroyScore;
		}


		if (b.typeIndex == (int)BUBBLE_TYPE.ICE)
		{
			return CurrentLevel.isCollectIce ? 100 : b.bd.destroyScore;
		}

		return b.bd.destroyScore;
	}

	// 게임 클리어 체크
	private bool IsClear()
	{
			// Every goal the level enables must be met. A level with no goal flag set counts as
			// cleared. Debby and carrot levels both require the grid to have no bubbles left to
			// count.
			if (CurrentLevel.isCollectRock)
			{
				if (RockCount < CurrentLevel.numberOfRock)
				{
					return false;
				}
			}

			if (CurrentLevel.isCollectIce)
			{
				if (IceCount < CurrentLevel.numberOfIce)
				{
					return false;
				}
			}

			if (CurrentLevel.isCollectBubble)
			{
				if (!IsCollectedAllBubble)
				{
					return false;
				}
			}

			if (CurrentLevel.isDefeatDebby)
			{
				if (grid.GetRemainBubbleCount() > 0)
					return false;
			}

			if (CurrentLevel.isHarvestTheCarrot)
			{
				if (grid.GetRemainBubbleCount() > 0)
					return false;
			}
			
			return true;
	}

	public bool IsCollectedAllBubble
	{
		get
		{
			Debugger.Assert(CurrentLevel != null, "GameManager.IsCollectedAllBubble : Level is null.");

			bool isAll = true;

			// Checks the first ten colour slots, and slots whose goal is zero or less are skipped.
			for (int i = 0, cnt = 10; i < cnt; i++)
			{
				if (CurrentLevel.collectBubbles[i] <= 0)
					continue;

				int remainCount = CurrentLevel.collectBubbles[i] - BubbleCounts[i];
				if (remainCount > 0)
				{
					isAll = false;
					break;
				}
			}

			return isAll;
		}
	}

	private IEnumerator CoHarvestTheCarrot()
	{
		// The centre bubble's position is taken before the wait, because the cell is cleared after
		// it.
		Grid clearGrid = grid.Get(12, 12);
		Vector3 pos = clearGrid.GetBubble().transform.position;

		yield return new WaitForSeconds(1.5f);

		clearGrid.ClearBubble(BUBBLE_TYPE.NORMAL);

		// The carrot is a pooled bubble with its collider off, so shots and overlap checks ignore
		// it while the UI moves it.
		Bubble bb = BMPool.GetItem<Bubble>("Bubble", null);
		bb.transform.localScale = Coordinate.GetLocalBubbleScale();
		bb.transform.position = pos;
		bb.SetCarrot();

		bb.collider.enabled = false;

		if ( onChangeRemainCarrot != null )
			onChangeRemainCarrot(bb.gameObject, 0);
	}

	public void CollectBubble(Vector3 pos, int colorIndex)
	{
		if (!CurrentLevel.isCollectBubble)
		{
			return;
		}
		// Counts keep rising past the goal, but a bubble for the UI is only made while the
		// remaining count is zero or more.
		BubbleCounts[colorIndex]++;

		int remainCount = CurrentLevel.collectBubbles[colorIndex] - BubbleCounts[colorIndex];
		if (remainCount >= 0)
		{
			Bubble bb = BMPool.GetItem<Bubble>("Bubble", null);
			bb.transform.localScale = Coordinate.GetLocalBubbleScale();
			bb.transform.position = pos;
			bb.SetBubble((int)BUBBLE_TYPE.COLOR, colorIndex, -1);

			bb.collider.enabled = false;

			if (onChangeRemainBubble != null)
			{
				onChangeRemainBubble(bb.gameObject, colorIndex, remainCount);
			}
		}
	}

	public void CollectIce(Vector3 pos, int strength)
	{
		if (!CurrentLevel.isCollectIce)
		{
			return;
		}

		// Ice counts by strength: a goal of 10, a count of 8 and strength 3 give 11 and a
		// remaining count of -1, so no UI bubble is sent.
		IceCount += strength;

		int remainCount = CurrentLevel.numberOfIce - IceCount;
		if (remainCount >= 0)
		{
			Bubble bb = BMPool.GetItem<Bubble>("Bubble", null);
			bb.transform.localScale = Coordinate.GetLocalBubbleScale();
			bb.transform.position = pos;
			bb.SetCover((int)BUBBLE_TYPE.ICE, (int)GRID_COVER_STATUS.NORMAL);

			bb.collider.enabled = false;

			if (onChangeRemainIce != null)
				onChangeRemainIce(bb.gameObject, remainCount);
		}
	}

	public void CollectRock(Vector3 pos)
	{
		if (!CurrentLevel.isCollectRock)
		{
			return;
		}

		RockCount++;
		int remainCount = CurrentLevel.numberOfRock - RockCount;
		if (remainCount >= 0)
		{
			Bubble bb = BMPool.GetItem<Bubble>("Bubble", null);
			bb.transform.localScale = Coordinate.GetLocalBubbleScale();
			bb.transform.position = pos;
			bb.SetBubble((int)BUBBLE_TYPE.ROCK, -1, -1);

			bb.collider.enabled = false;

			if (onChangeRemainRock != null)
				onChangeRemainRock(bb.gameObject, remainCount);
		}
	}

	/// <summary>
	/// Ends a turn. Lowering MoveCount runs the setter, which may fail or clear the level and sets
	/// isAttackTime. After a game over, no new shooter is dealt.
	/// </summary>
	private IEnumerator CoReady(bool isAddShooter)
	{
		MoveCount--;

		if (onProgress != null)
			onProgress(grid.GetProgress());

		if (State == GAMESTATE.OVER)
			yield break;

		grid.ActionMorph();
		grid.ActionBulb();

		if (isAttackTime)
		{
			// A Debby boss attack comes first, with one second for its animation when it ran.
			if (CurrentLevel.isDefeatDebby && AttackSpaceBubble())
			{
				yield return new WaitForSeconds(1.0f);
			}

			if (CurrentLevel.attackBubbleCount > 0)
			{
				// ATTACK keeps Update from reading input while attack bubbles fly.
				State = GAMESTATE.ATTACK;

				BMSoundHelper.Play("bubble_attackFly", false, 1f);

				List<int> attackIndices = new List<int>();

				for (int i = 0, cnt = attackPos.Length; i < cnt; i++)
				{
					attackIndices.Add(i);
				}

				List<int> colors = grid.GetRemainColor();

				if (colors.Count == 0)
				{
					colors = new List<int>(CurrentLevel.colors);
				}

				List<Bubble> attackBubbles = new List<Bubble>();
				
				int colorIndex = 0;
				int callbackCount = CurrentLevel.attackBubbleCount;
				// Each attack bubble takes a random colour still on the board, or a random level
				// colour if none remain, and starts at a random spawn point, where repeats are
				// allowed.
				for (int i = 0, cnt = CurrentLevel.attackBubbleCount; i < cnt; i++)
				{
					colorIndex = colors[UnityEngine.Random.Range(0, colors.Count)];
					Bubble bb = BMPool.GetItem<Bubble>("Bubble", null);
					bb.transform.SetParent(bubbleRoot.transform);
					bb.transform.localScale = Coordinate.GetLocalBubbleScale();
					bb.transform.position = attackPos[attackIndices[UnityEngine.Random.Range(0, attackIndices.Count)]].transform.position;
					bb.name = "Attack";

					bb.SetBubble((int)BUBBLE_TYPE.NORMAL, colorIndex, -1);

					attackBubbles.Add(bb);

					StartCoroutine(CoAttack(bb, delegate ()
					{
						callbackCount--;
						BMSoundHelper.Play("bubble_attack", false, 1f);
					}));
				}

				// Waits until every CoAttack callback has run, so the next shooter only appears
				// after all attack bubbles have landed.
				while (callbackCount > 0)
				{
					yield return null;
				}
			}

			isAttackTime = false;
		}

		// PLAY is restored first, but input waits until GenerateShooter's tween sets shooter.
		State = GAMESTATE.PLAY;
		GenerateShooter(false);
	}

	private void ShowWordEffect()
	{
		// 리얼 튜토리얼에서는 안나옵니다.
		if (DataContainer<Data.Root>.Data.currentPackage.num == 0 && CurrentLevel.num == 0)
		{
			return;
		}

		BMPool.GetItem<WordEffect>("WordEffect", bubbleRoot.transform).ShowWord();
	}

	private void ShowTutorial(int packageNum, int levelNum, int step)
	{
		Scene.SendMessage<PlaySceneHandler>("ShowTutorial", new object[] { packageNum, levelNum, step }, SendMessageOptions.RequireReceiver);
	}

	private void Show1LevelTutorial()
	{
		// Runs from the MoveCount setter and shows step 2 when the first move of package 0, level
		// 0 has been used.
		if (CurrentLevel.num == 0 && DataContainer<Data.Root>.Data.currentPackage.num == 0 && MoveCount == CurrentLevel.moveCount - 1)
		{
			ShowTutorial(1, 1, 2);
		}
	}

	private bool isAvailableBossAttackTutorial;
	private void ShowBossTutorial()
	{
		// Shows only in package 0 and at most once between Resets.
		if (DataContainer<Data.Root>.Data.currentPackage.num == 0)
		{
			if (isAvailableBossAttackTutorial)
			{
				isAvailableBossAttackTutorial = false;

				ShowTutorial(1, 20, 2);
			}
		}
	}
	
	/// <summary>
	/// Makes the centre bubble attack and puts INVADER covers on up to bossAttackBubbleCount
	/// distinct random cells. Each cover starts at the board centre, 4 units nearer in z, and
	/// animates to its cell. Returns true whenever the count is above zero, even if no cell could
	/// be attacked.
	/// </summary>
	private bool AttackSpaceBubble()
	{
		if (CurrentLevel.bossAttackBubbleCount > 0)
		{
			ShowBossTutorial();

			grid.Get(12, 12).GetBubble().BossAttack();

			Data.Bubble b = new Data.Bubble();
			b.t = (int)BUBBLE_TYPE.INVADER;
			b.s = (int)GRID_COVER_STATUS.NORMAL;

			List<Grid> attackableGrid = grid.AttackableGrid();
			BMSoundHelper.Play("bubble_invader", false, 1f);

			for (int i = 0; i < CurrentLevel.bossAttackBubbleCount && attackableGrid.Count > 0; i++)
			{
				Grid target = attackableGrid[UnityEngine.Random.Range(0, attackableGrid.Count)];
				attackableGrid.Remove(target);
				
				target.CreateCover(b);
				Bubble cover = target.GetCover();
				cover.transform.position = bubbleCenter.transform.position + new Vector3(0, 0, -4f);

				cover.ShowAttackSpaceBubble(target.LocalPosition + new Vector3(0, 0, -4f));
			}

			return true;
		}

		return false;
	}
	#endregion Game Play

	#region GameFinish
	public void GameFail()
	{
		// Open quit and menu popups are closed even when the game is already over.
		if (Scene.IsPopupOpen("QuitPopup"))
		{
			Scene.SendMessage<QuitPopupHandler>("Close", null, SendMessageOptions.RequireReceiver);
		}

		if (Scene.IsPopupOpen("MenuPopup"))
		{
			Scene.SendMessage<MenuPopupHandler>("Close", null, SendMessageOptions.RequireReceiver);
		}

		if (State == GAMESTATE.OVER)
			return;

		Debug.Log("GameFail!!!! " + State);

		// OVER stops input, keeps CoReady from dealing a new shooter and makes the MoveCount
		// setter return early. onGameFail is raised 0.3 s later.
		State = GAMESTATE.OVER;
        drawLine.HideShooter();

		if (rotateCoroutine != null)
		{
			StopCoroutine(rotateCoroutine);			
		}

		StartCoroutine(CoGameFail());
	}

	IEnumerator CoGameFail()
	{
		yield return new WaitForSeconds(0.3f);

		if (onGameFail != null)
			onGameFail();	
	}

	/// <summary>
	/// onGameOver is raised before the state changes. Remaining bubbles start falling at once,
	/// while the clear sequence waits for the delay.
	/// </summary>
	public void GameClear(float delay)
	{
		if (Scene.IsPopupOpen("QuitPopup"))
		{
			Scene.SendMessage<QuitPopupHandler>("Close", null, SendMessageOptions.RequireReceiver);
		}

		if (Scene.IsPopupOpen("MenuPopup"))
		{
			Scene.SendMessage<MenuPopupHandler>("Close", null, SendMessageOptions.RequireReceiver);
		}

		if (onGameOver != null)
			onGameOver();

		State = GAMESTATE.OVER;
		Debug.Log("GameClear!!!!");
		BMSoundHelper.Play("clear_mission", false, 1f);

		bunny.state.SetAnimation(0, "cha_bunny_pleasure", true);

		drawLine.HideShooter();

		if (rotateCoroutine != null)
		{
			StopCoroutine(rotateCoroutine);
		}

		StartCoroutine(CoGameClear(delay));

		DestroyBubbles();

	}

	IEnumerator CoGameClear(float delay)
	{

		yield return new WaitForSeconds(delay);

		List<int> colors = new List<int>(CurrentLevel.colors);

		// Each remaining move turns into a popped bubble 0.1 s apart, starting with the waiting
		// bubble. The MoveCount setter returns early because the state is OVER.
		if (MoveCount > 0 && nextShooter != null)
		{
			MoveCount--;

			nextShooter.transform.SetParent(nextShooterPos.transform);
			nextShooter.ShowClear();

			yield return new WaitForSeconds(0.1f);
		}

		int count = 0;
		while (MoveCount > 0)
		{
			MoveCount--;

			Bubble bb = BMPool.GetItem<Bubble>("Bubble", null);
			bb.transform.SetParent(nextShooterPos.transform);
			bb.transform.localScale = Coordinate.GetLocalBubbleScale();
			bb.transform.position = nextShooterPos.transform.position;
			bb.name = "Shooter";

			int colorIndex = colors[UnityEngine.Random.Range(0, colors.Count)];
			bb.SetBubble((int)BUBBLE_TYPE.NORMAL, colorIndex, -1);

			bb.ShowClear();

			BMSoundHelper.Play("bubble_pop0" + Mathf.Min(count+1, 3), false, 1f);

			yield return new WaitForSeconds(0.1f);

			count++;
		}

		yield return new WaitForSeconds(0.5f);
		// Stars are counted after the bonus pops, so their score is included.
		int starCount = GetStarCount();

		if (onGameClear != null)
			onGameClear(starCount);
	}

	private void DestroyBubbles()
	{
		List<Grid> remainBubbles = grid.GetRemainBubbles();

		for (int i = 0, cnt = remainBubbles.Count; i < cnt; i++)
		{
			// Already cleared cells are skipped, and the rest fall with a 1.0 argument to
			// ShowDrop.
			if (remainBubbles[i].IsClearBubble)
				continue;

			remainBubbles[i].ShowDrop(1.0f);
		}
	}
	#endregion

	#region Utils

	public void IncreaseScore(int num, Vector3 pos, float size = 1.0f)
	{
		// A zero gain is ignored and shows no popup; other gains are multiplied by the combo, so
		// 10 at combo 3 adds 30.
		if (num == 0)
			return;

		num *= ComboCount;
		Score += num;

		// The gain floats up where it was scored, at the given size.
		ScorePoint scorePoint = BMPool.GetItem<ScorePoint>("ScorePoint", null);
		scorePoint.transform.position = pos;
		scorePoint.transform.localScale = Vector3.one * size;
		scorePoint.ShowPoint(num, 0f);
	}

	/// <summary>
	/// Tests a circle of the given radius at the midpoint of the two positions. The first collider
	/// whose name contains Bubble or Morph gives its Bubble, and that bubble's local position is
	/// turned into a grid point. Returns null if nothing matches or the object has no Bubble.
	/// </summary>
	public Grid GetCollideBubble(Vector3 startPos, Vector3 endPos, float radius = 0.1f)
	{
		Bubble collideBubble = null;
		Vector3 pos = (startPos + endPos) * 0.5f;
		Collider2D[] colliders = Physics2D.OverlapCircleAll(pos, radius);
		if (colliders.Length > 0)
		{
			for (int i = 0; i < colliders.Length; i++)
			{
				if (colliders[i].gameObject != shooter)
				{
					if (colliders[i].gameObject.name.Contains("Bubble") || colliders[i].gameObject.name.Contains("Morph"))
					{
						collideBubble = colliders[i].gameObject.GetComponent<Bubble>();
						break;
					}
				}
			}
		}

		if (collideBubble != null)
		{
			Point pt = Coordinate.WorldToPuzzle(collideBubble.transform.localPosition);
			return grid.Get(pt);
		}

		return null;
	}

	/// <summary>
	/// Turns the board by the angle between the shot's direction and the line from the last wall
	/// hit, or the firing slot, to the board centre. Each wall decides the sign from the difference
	/// of those vectors. For example, a shot of (0.6, 0.8) off the bottom with the centre straight
	/// above gives acos(0.8), about 36.9 degrees, kept positive because the x difference is 0.6.
	/// </summary>
	private float Rotate(Vector3 hitWallPos, Vector3 shotDirection)
	{
		float angle = 0;

		// yField로 회전시키기.
		hitWallPos = new Vector3(bubbleCenter.transform.position.x - hitWallPos.x, bubbleCenter.transform.position.y - hitWallPos.y, 0);
		hitWallPos.Normalize();

		float dot = Vector3.Dot(shotDirection, hitWallPos);
		// If rounding pushes the dot product past 1, Acos gives NaN, which UpdateRotation's NaN
		// check then refuses to apply.
		angle = Mathf.Acos(dot) * Mathf.Rad2Deg;

		Vector3 direction = shotDirection - hitWallPos;
		switch (wall)
		{
			// 바닥
			case WALL.BOTTOM:
				{
					if (direction.x < 0)
					{
						angle *= -1f;
					}
				}
				break;
			// 위
			case WALL.TOP:
				{
					if (direction.x > 0)
					{
						angle *= -1f;
					}
				}
				break;
			// 왼쪽
			case WALL.LEFT:
				{
					if (direction.y > 0)
					{
						angle *= -1f;
					}
				}
				break;
			case WALL.RIGHT:
				{
					if (direction.y < 0)
					{
						angle *= -1f;
					}
				}
				break;
		}

		// Stopping the old rotation first means the new one starts from wherever the board has
		// turned to.
		if (rotateCoroutine != null)
		{
			StopCoroutine(rotateCoroutine);
		}

		rotateCoroutine = CoRotate(angle);
		StartCoroutine(rotateCoroutine);

		return angle;
	}

	/// <summary>
	/// The turn always lasts 1 s. With speedUpTime 0, as CoRotate passes it, the progress is simply
	/// 1 - (1 - t)^1.6, an ease-out. At t = 0.5 that is about 0.67 of the turn.
	/// </summary>
	private bool UpdateRotation(float initialAngle, float totalRotation, float initialTime, float speedUpTime)
	{
		float currentTime = Time.time - initialTime;
		// Get the completion percent (clamp to 0-1)
		float pctComplete = Mathf.Clamp01(currentTime / 1.0f);

		// For the inital 'speedUpTime' seconds, noramlize from 0-speedUpTime to 0-1 only
		// using the value between 0-speedUpTime.  After 'speedUpTime' seconds use just 
		// use 1.0f.        
		float speedUpPct = speedUpTime / 1.0f;
		float noSlowPct = 1.0f - speedUpPct;

		float estimatedPct = (pctComplete - speedUpPct) / noSlowPct;

		pctComplete = (1.0f - Mathf.Pow(1.0f - estimatedPct, 1.6f));

		pctComplete = pctComplete * noSlowPct + speedUpPct;

		// Interpolate between the initial angle and the total rotation based on 
		// the percent complete.
		float interpolatedAngle = initialAngle + (pctComplete * totalRotation);

		// If we are about to reach the total rotation, then set it equal.
		if (Mathf.Abs(interpolatedAngle - (initialAngle + totalRotation)) < 0.01f)
		{
			// Snaps to the exact end once within 0.01 degrees, so the rotation finishes without a
			// leftover error.
			interpolatedAngle = initialAngle + totalRotation;
			pctComplete = 1.0f;
		}

		// Set the rotation if it's a valid number
		if (!float.IsNaN(interpolatedAngle) && !float.IsInfinity(interpolatedAngle))
		{        
			// The angle is absolute: the starting angle plus the eased part of the turn, set again
			// on every frame.
			bubbleCenter.transform.rotation = Quaternion.Euler(0.0f, 0.0f, interpolatedAngle);
		}

		// Return whether or not the animation has completed
		return (pctComplete >= 1.0f);
	}

	private IEnumerator CoRotate(float rotation, System.Action callback = null)
	{
		// The start angle comes from eulerAngles, so it is read in the range 0 to 360.
		float InitialAngle = bubbleCenter.transform.eulerAngles.z;
		float initialTime = Time.time;
		float speedUpTime = 0;

		while (true)
		{
			bool finished = false;

			// Update the rotation based on the totalRotation amount every frame.
			// When it's finished it will return true.
			finished = UpdateRotation(InitialAngle, rotation, initialTime, speedUpTime);

			// If it's finished
			if (finished)
			{
				break;
			}

			// Otherwise yield until the next frame and repeat the process
			yield return null;
		}
		if( callback != null )
			callback();
	}
	#endregion

	#region Item

	/// <summary>
	/// Works as a toggle. A second press restores the saved shooter and tells the scene the item is
	/// off. Otherwise, with a shooter ready, the shooter becomes a rainbow bubble. Its previous
	/// form is saved only when it was NORMAL, so switching from the bomb keeps the saved normal
	/// bubble.
	/// </summary>
	public void UseRainbowItem()
	{
		object[] obj = new object[2];
		obj[0] = BUBBLE_ITEM.RAINBOW;

		if (itemType == BUBBLE_ITEM.RAINBOW)
		{
			shooter.SetBubble(itemShooter.t, itemShooter.c, itemShooter.s);

			obj[1] = false;
			Scene.SendMessage<PlaySceneHandler>("OnSelectItem", obj, SendMessageOptions.RequireReceiver);
			itemType = BUBBLE_ITEM.NONE;
			return;
		}
		else if (shooter != null)
		{
			itemType = BUBBLE_ITEM.RAINBOW;

			if (shooter.typeIndex == (int)BUBBLE_TYPE.NORMAL)
			{
				itemShooter.t = shooter.typeIndex;
				itemShooter.c = shooter.colorIndex;
				itemShooter.s = shooter.strength;
			}

			shooter.SetBubble((int)BUBBLE_TYPE.RAINBOW, -1, -1);
			
			obj[1] = true;
			Scene.SendMessage<PlaySceneHandler>("OnSelectItem", obj, SendMessageOptions.RequireReceiver);
		}
	}

	/// <summary>
	/// Same toggle as the rainbow item, for the bomb.
	/// </summary>
	public void UseBombItem()
	{
		object[] obj = new object[2];
		obj[0] = BUBBLE_ITEM.BOMB;

		if (itemType == BUBBLE_ITEM.BOMB)
		{
			shooter.SetBubble(itemShooter.t, itemShooter.c, itemShooter.s);
			obj[1] = false;
			Scene.SendMessage<PlaySceneHandler>("OnSelectItem", obj, SendMessageOptions.RequireReceiver);
			itemType = BUBBLE_ITEM.NONE;
			return;
		}
		else if (shooter != null)
		{
			itemType = BUBBLE_ITEM.BOMB;

			if (shooter.typeIndex == (int)BUBBLE_TYPE.NORMAL)
			{
				itemShooter.t = shooter.typeIndex;
				itemShooter.c = shooter.colorIndex;
				itemShooter.s = shooter.strength;
			}

			shooter.SetBubble((int)BUBBLE_TYPE.BOMB, -1, -1);

			obj[1] = true;
			Scene.SendMessage<PlaySceneHandler>("OnSelectItem", obj, SendMessageOptions.RequireReceiver);
		}
	}

	/// <summary>
	/// Toggles the super guide line until the first shot that uses it; after that it does nothing
	/// until Reset.
	/// </summary>
	public void UseSuperguideItem()
	{
		// 이전에 한번 superguide 사용했다면리턴
		if (isSuperguide)
			return;

		object[] obj = new object[2];
		obj[0] = BUBBLE_ITEM.SUPERGUIDE;

		if (itemType == BUBBLE_ITEM.SUPERGUIDE)
		{
			drawLine.isSuperGuideMode = false;
			obj[1] = false;
			Scene.SendMessage<PlaySceneHandler>("OnSelectItem", obj, SendMessageOptions.RequireReceiver);
			itemType = BUBBLE_ITEM.NONE;
			return;
		}
		else
		{
			itemType = BUBBLE_ITEM.SUPERGUIDE;
			drawLine.isSuperGuideMode = true;
			obj[1] = true;
			Scene.SendMessage<PlaySceneHandler>("OnSelectItem", obj, SendMessageOptions.RequireReceiver);
		}
	}

	/// <summary>
	/// Cancels the selected item, restoring the saved shooter for bombs and rainbows and turning
	/// the guide line off for the super guide.
	/// </summary>
	public void ResetItem()
	{
		if (itemType == BUBBLE_ITEM.BOMB)
		{
			shooter.SetBubble(itemShooter.t, itemShooter.c, itemShooter.s);
			itemType = BUBBLE_ITEM.NONE;
		}
		else if (itemType == BUBBLE_ITEM.RAINBOW)
		{
			shooter.SetBubble(itemShooter.t, itemShooter.c, itemShooter.s);
			itemType = BUBBLE_ITEM.NONE;
		}
		else if (itemType == BUBBLE_ITEM.SUPERGUIDE)
		{
			drawLine.isSuperGuideMode = false;
			itemType = BUBBLE_ITEM.NONE;
		}
	}

	public void ChangeBubble()
	{
		// Needs both bubbles, at least two moves and no swap already running; CHANGE_BUBBLE also
		// stops Update for the swap.
		if (shooter == null || nextShooter == null || MoveCount < 2 || State == GAMESTATE.CHANGE_BUBBLE)
		{
			return;
		}

		State  = GAMESTATE.CHANGE_BUBBLE;

		// The references are swapped at once and the tween then moves the objects to match.
		Bubble temp = shooter;

		shooter = nextShooter;

		nextShooter = temp;


		temp = null;

		Sequence changeSeq = new Sequence(new SequenceParms()
			.OnComplete(delegate()
			{
				shooter.transform.position = curShooterPos.transform.position;
				nextShooter.transform.position = nextShooterPos.transform.position;

				State = GAMESTATE.PLAY;
			})
		);

		Vector3[] path = new Vector3[] { nextShooterPos.transform.position, changeAniPos.transform.position, curShooterPos.transform.position };

		// Over 0.3 s the new shooter follows the curve into the firing slot. The old one shrinks
		// to nothing in 0.15 s, then moves to the waiting slot and grows back in the next 0.15 s.
		// On completion both snap into place and PLAY resumes.
		changeSeq.Insert(0.0f, HOTween.To(shooter.gameObject.transform, 0.3f, new TweenParms().Prop("position", new PlugVector3Path(path, PathType.Curved))));
		changeSeq.Insert(0.0f, HOTween.To(nextShooter.gameObject.transform, 0.15f, new TweenParms().Prop("localScale", Vector3.zero)));
		changeSeq.Insert(0.15f, HOTween.To(nextShooter.gameObject.transform, 0.15f, new TweenParms().Prop("position", nextShooterPos.transform.position)));
        changeSeq.Insert(0.15f, HOTween.To(nextShooter.gameObject.transform, 0.15f, new TweenParms().Prop("localScale", Coordinate.GetLocalBubbleScale())));

		changeSeq.Play();
	}

    #endregion
}
