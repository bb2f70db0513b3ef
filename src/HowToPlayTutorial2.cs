/*
 * Loops a single-shot demonstration of a bank shot with a dotted guide. The hand stays at one
 * point, and while isDown is set, Update traces a ray from the shooter. The ray reflects off the
 * side and top bounds and stops at the bottom or at an overlapping bubble collider. Pooled pointer
 * copies mark the path, and movePaths records it. CoShoot replays the recorded points as the shot,
 * then hides the red group.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PriveLio;
using PriveLio.Diagnostics;
using Holoville.HOTween;

public class HowToPlayTutorial2 : MonoBehaviour {
	
	public GameObject[] redBubbles;
	public GameObject shooter;
	public GameObject targetBubble1;
	public GameObject handEffect;
	public GameObject btnOK;

	public tk2dSprite shootBubble;
	public tk2dSprite hand;
	
	bool isDown;

	public GameObject leftPlane;
	public GameObject rightPlane;
	public GameObject topPlane;
	public GameObject bottomPlane;

	public GameObject pointer;
	public GameObject targetBubble;

	/// <summary>
	/// Play-area bounds, inset from each plane by half of Coordinate.sizeX or sizeY times
	/// Coordinate.ratio. They are set by CoStartHowToPlay before isDown turns on.
	/// </summary>
	float minX,maxX,maxY,minY;

	bool availableShow;

	/// <summary>
	/// Unit aim vector written by SetShooterDirection and read by Update as the starting ray
	/// direction.
	/// </summary>
	Vector3 shooterDirection = Vector3.zero;
	List<GameObject> pointers = new List<GameObject>();

	/// <summary>
	/// Points traced in the last Update with isDown set. Update leaves the list alone once isDown
	/// is false, so CoShoot replays a frozen path.
	/// </summary>
	List<Vector3> movePaths = new List<Vector3>();

	void OnEnable ()
	{
		StopCoroutine("CoStartHowToPlay");

		btnOK.SetActive(false);
		btnOK.FadeOutRecursively(0.5f);

		Init();
		StartCoroutine("CoStartHowToPlay");
	}

	void OnDisable ()
	{
		StopCoroutine("CoStartHowToPlay");

		Init();
	}

	void Init () 
	{		
		HidePoints();

		isDown = false;
		
		handEffect.SetActive(false);
		HOTween.Kill(hand.transform);
		
		shooter.transform.rotation = Quaternion.Euler(0,0,0);
		
		shootBubble.transform.rotation = Quaternion.Euler(0,0,0);
		shootBubble.transform.localPosition = new Vector3(0,0.05f,-0.1f);

		for(int i=0, cnt=redBubbles.Length; i<cnt; ++i)
		{
			redBubbles[i].SetActive(true);
		}

		shootBubble.spriteName = "bbl_red";
		hand.transform.localPosition = new Vector3(1.5f, -1.8f, -3.0f);

		// The hand does not move in this tutorial, so aiming once here sets shooterDirection
		// before the first trace.
		Vector3 targetPos = hand.transform.position;
		Vector3 startPos = shooter.gameObject.transform.position;

		SetShooterDirection(targetPos,startPos);

		shootBubble.transform.localPosition = new Vector3(0, 0.05f, -0.1f);
		shootBubble.gameObject.SetActive(true);
		
		hand.spriteName = "icn_finger";
	}

	IEnumerator CoStartHowToPlay ()
	{
		while(true)
		{
			Init();

			yield return new WaitForSeconds(0.5f);

			// The bounds are computed before isDown is set, so Update never traces with unset
			// values.
			minX = leftPlane.transform.position.x + Coordinate.sizeX * Coordinate.ratio * 0.5f;
			maxX = rightPlane.transform.position.x - Coordinate.sizeX * Coordinate.ratio * 0.5f;
			maxY = topPlane.transform.position.y - Coordinate.sizeY * Coordinate.ratio * 0.5f;
			minY = bottomPlane.transform.position.y + Coordinate.sizeY * Coordinate.ratio * 0.5f;

			isDown = true;
			handEffect.SetActive(true);
			hand.spriteName = "icn_finger_tap";

			yield return new WaitForSeconds(1.0f);

			HidePoints();

			hand.spriteName = "icn_finger";
			isDown = false;
			handEffect.SetActive(false);

			// CoShoot is started after isDown is cleared, so Update no longer rewrites movePaths
			// while the shot replays it.
			StartCoroutine(CoShoot());

			yield return new WaitForSeconds(0.2f);

			if(!btnOK.activeSelf)
			{
				btnOK.SetActive(true);
				btnOK.FadeInRecursively(0.5f,1f);
			}
			
			yield return new WaitForSeconds(2.0f);
		}
	}

	/// <summary>
	/// Shows point i only after at least i/60 s have passed, and at most one point per frame. At 30
	/// fps each point takes one frame, so the path runs at about half speed. The shot then snaps to
	/// targetBubble and hides the red group.
	/// </summary>
	IEnumerator CoShoot()
	{
		float time = 0.0f;
		for(int i = 0, cnt = movePaths.Count; i<cnt; ++i)
		{
			while(time < i/60.0f)
			{
				yield return null;
				time += Time.deltaTime;
			}

			shootBubble.transform.position = movePaths[i];
			yield return null;
			time += Time.deltaTime;
		}

		shootBubble.transform.position = targetBubble.transform.position;

		yield return new WaitForSeconds(0.2f);

		for(int i=0, cnt = redBubbles.Length; i<cnt; ++i)
		{
			redBubbles[i].SetActive(false);
		}

		shootBubble.gameObject.SetActive(false);

		yield return new WaitForSeconds(0.1f);
	}

	void SetShooterDirection(Vector3 touchPos, Vector3 startPos) 
	{
		float angle = 180.0f / Mathf.PI * Mathf.Atan2( touchPos.y - startPos.y, touchPos.x - startPos.x);
		if(Mathf.Abs(angle) < 10.0f){
			angle = 10.0f;
		}

		if(Mathf.Abs(angle) > 170.0f){
			angle = 170.0f;
		}

		if(angle < 0)
			return;
		
		shooterDirection = new Vector3(Mathf.Cos(Mathf.PI/180.0f * angle),Mathf.Sin(Mathf.PI/180.0f * angle), 0);
		
		shooter.transform.transform.localRotation = Quaternion.Euler (0, 0, angle - 90.0f);
	}

	void HidePoints()
	{
		for(int i = 0, cnt = pointers.Count; i<cnt; ++i)
		{
			pointers[i].SetActive(false);
		}
	}

	/// <summary>
	/// Pointers are pooled. An index past the pool size instantiates a new pointer as a child of
	/// this object, and pointers that already exist are reused.
	/// </summary>
	void SetPoint(int index, Vector3 pos)
	{
		// Skips a point whose y came out NaN or infinite from the wall-intersection slope
		// division.
		if(float.IsNaN(pos.y)) return;
		if(float.IsInfinity(pos.y)) return;
		
		if(pointers.Count <= index)
		{
			GameObject point = Instantiate(pointer,transform.position,transform.rotation);
			point.transform.parent = transform;
			pointers.Add(point);
		}
		
		pointers[index].transform.position = pos;
		pointers[index].GetComponent<tk2dSprite>().spriteName = "guideline_red";
		pointers[index].SetActive(true);
	}

	void Update()
	{
		if(isDown == true)
		{
			Vector3 targetPos = hand.transform.position;
			Vector3 shooterPos = shooter.gameObject.transform.position;
			
			SetShooterDirection(targetPos,shooterPos);
		}
		
		shootBubble.transform.rotation = Quaternion.Euler(0,0,0);

		if(isDown == false)
			return;
			
		// Rays move in 0.3-unit steps. Nothing is drawn for steps 0–3, and from step 4 on a dot is
		// placed on every even step, so dots are 0.6 units apart.
		Vector3 rayDir = shooterDirection;
		rayDir.z = 0.0f;
		rayDir.Normalize();
		
		HidePoints();
		movePaths.Clear();
		
		Vector3 startPos = shooter.transform.position;		
		
		int stepCount = 0;
		int pointIdx = 0;
		
		while(true)
		{
			if(stepCount >= 4 && stepCount % 2 == 0)
			{
				movePaths.Add(startPos);	
				SetPoint(pointIdx, startPos);
				pointIdx++;
			}
			
			Vector3 endPos = startPos + rayDir * 0.3f;
			
			// The segment end is moved onto the wall line using the segment's slope. The x
			// direction is then flipped, and the ray restarts 0.3 past the wall. Setting stepCount
			// to 4 makes the next dot land two steps later.
			if(endPos.x <= minX || endPos.x >= maxX)
			{
				if(endPos.x <= minX)
				{
					float y = (endPos.y - startPos.y) / (endPos.x - startPos.x) * (minX - startPos.x) + startPos.y;
					endPos = new Vector3(minX, y, startPos.z);
				}
				else
				{
					float y = (endPos.y - startPos.y) / (endPos.x - startPos.x) * (maxX - startPos.x) + startPos.y;
					endPos = new Vector3(maxX, y, startPos.z);
				}
				
				rayDir = Vector3.Reflect(rayDir,new Vector3(1,0,0).normalized);
				movePaths.Add(endPos);	
				SetPoint(pointIdx, endPos);
				pointIdx++;
				stepCount = 4;
				startPos = endPos + rayDir * 0.3f;
			}
			else if(endPos.y >= maxY)
			{
				float x = (maxY - startPos.y) * (endPos.x - startPos.x) / (endPos.y - startPos.y) + startPos.x;
				endPos = new Vector3(x, maxY, startPos.z);
				rayDir = Vector3.Reflect(rayDir,new Vector3(0,1,0).normalized);
				movePaths.Add(endPos);
				SetPoint(pointIdx, endPos);
				pointIdx++;
				stepCount = 4;
				startPos = endPos + rayDir * 0.3f;
			}
			else if(endPos.y <= minY)
			{
				break;
			}
			else
			{
				startPos = endPos;
			}

			// Checks the midpoint of the latest segment for a bubble.
			if(GetCollideBubble(startPos,endPos,0.1f))
				break;
			
			stepCount++;
		}
    }

	/// <summary>
	/// Tests a circle at the segment midpoint. It returns true for the first overlapping collider
	/// whose GameObject name contains "Bubble", and false when there are no overlaps.
	/// </summary>
	bool GetCollideBubble(Vector3 startPos,Vector3 endPos,float radius = 0.1f)
	{
		Vector3 midPos = (startPos + endPos) * 0.5f;

		Collider2D[] cols = Physics2D.OverlapCircleAll(midPos,radius);

		if(cols.Length>0){
			for(int i = 0; i<cols.Length; i++){
				if(cols[i].gameObject.name.Contains("Bubble")){
					return true;
				}
			}
		}

		return false;
	}
}
