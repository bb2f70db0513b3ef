/*
 * Runs a looping, scripted demonstration of aiming and shooting. CoStartHowToPlay moves a hand
 * sprite with HOTween tweens, and while isDown is set, Update turns the shooter toward the hand
 * every frame. Each loop plays two rounds. In step 1 a blue bubble is fired at targetBubble1, and
 * in step 2 a red bubble is fired at targetBubble2. CoShoot flies the bubble to its target and
 * hides one bubble group. Init restores the scene, and OnEnable and OnDisable call it around
 * starting and stopping the loop.
 */
using UnityEngine;
using System.Collections;
using PriveLio;
using PriveLio.Diagnostics;
using Holoville.HOTween;

public class HowToPlayTutorial1 : MonoBehaviour {

	public GameObject[] blueBubbles;
	public GameObject[] redBubbles;
	public GameObject directionRoot;
	public GameObject shooter;
	public GameObject targetBubble1;
	public GameObject targetBubble2;
	public GameObject handEffect;
	public GameObject btnOK;

	public tk2dSprite[] pointers;
	public tk2dSprite shootBubble;
	public tk2dSprite hand;

	/// <summary>
	/// While true, Update re-aims the shooter at the hand each frame. The coroutine sets it for the
	/// press-and-drag part of each round.
	/// </summary>
	bool isDown;

	/// <summary>
	/// Current round, either 1 or 2. It is written only by ResetByStep and read by
	/// SetColorDirection and CoShoot.
	/// </summary>
	int step;
	void OnEnable ()
	{
		// The OK button starts hidden so the coroutine can fade it in after the first shot.
		btnOK.SetActive(false);
		btnOK.FadeOutRecursively(0.5f);

		Init();

		// StopCoroutine(string) only stops coroutines started with the string overload, so the
		// loop is started by name too. Stopping first keeps a second loop from running alongside
		// an old one.
		StopCoroutine("CoStartHowToPlay");
		StartCoroutine("CoStartHowToPlay");
	}

	void OnDisable ()
	{
		StopCoroutine("CoStartHowToPlay");
		Init();
	}

	void Init () 
	{		
		isDown = false;
	
		handEffect.SetActive(false);
		// Killing the hand's tweens keeps a tween from a stopped round from moving the hand after
		// the reset.
		HOTween.Kill(hand.transform);		

		directionRoot.gameObject.SetActive(false);
		shooter.transform.rotation = Quaternion.Euler(0,0,0);

		shootBubble.transform.rotation = Quaternion.Euler(0,0,0);
		shootBubble.transform.localPosition = new Vector3(0,0.05f,-0.1f);

		// Shows again the bubbles that CoShoot hid in the previous loop.
		for(int i=0, cnt=blueBubbles.Length; i<cnt; ++i)
		{
			blueBubbles[i].SetActive(true);
		}

		for(int i=0, cnt=redBubbles.Length; i<cnt; ++i)
		{
			redBubbles[i].SetActive(true);
		}
	}

	/// <summary>
	/// Prepares a round without touching the bubble groups. It picks the bubble colour, the hand's
	/// start x (0 for step 1, -1 otherwise) and the guideline tint, and puts the bubble back on the
	/// shooter.
	/// </summary>
	void ResetByStep(int _step)
	{
		isDown = false;

		handEffect.SetActive(false);

		step = _step;

		if(step == 1)
		{
            shootBubble.spriteName = "bbl_blue";
			hand.transform.localPosition = new Vector3(0, -0.5f, -3.0f);
		}
		else
		{
			shootBubble.spriteName = "bbl_red";
			hand.transform.localPosition = new Vector3(-1.0f, -0.5f, -3.0f);
		}

		SetColorDirection();

		shootBubble.transform.localPosition = new Vector3(0, 0.05f, -0.1f);
		shootBubble.gameObject.SetActive(true);

		hand.spriteName = "icn_finger";
	}

	/// <summary>
	/// Tints every pointer for the round. Pointers from index 6 up are hidden in step 1 and shown
	/// in step 2, while indices 0–5 keep their current active state.
	/// </summary>
	void SetColorDirection()
	{
		string spriteName = step == 1 ? "guideline_blue" : "guideline_red";

		for(int i = 0, cnt = pointers.Length; i<cnt; ++i)
		{
			pointers[i].spriteName = spriteName;
			
			if(step == 1 && i > 5){
				pointers[i].gameObject.SetActive(false);
			}else if(step == 2 && i > 5){
				pointers[i].gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// In each round the hand presses, drags to x=0.3 over 0.5 s, then tweens left over 1.2 s. It
	/// is released after 1.0 s, so the shooter stops following before the hand finishes moving.
	/// </summary>
	IEnumerator CoStartHowToPlay ()
	{
		while(true)
		{
			Init();

			ResetByStep(1);

			yield return new WaitForSeconds(0.5f);


			isDown = true;
			handEffect.SetActive(true);
			hand.spriteName = "icn_finger_tap";
	
			yield return new WaitForSeconds(0.25f);

			HOTween.To(hand.transform,0.5f,"localPosition",new Vector3(0.3f,-0.5f,-3.0f));

			yield return new WaitForSeconds(0.5f);

			HOTween.To(hand.transform,1.2f,"localPosition",new Vector3(-1.0f,-0.5f,-3.0f));

			yield return new WaitForSeconds(1.0f);

			hand.spriteName = "icn_finger";
			isDown = false;
			handEffect.SetActive(false);
			directionRoot.gameObject.SetActive(false);

			// Runs as its own coroutine so the loop can move on to the next round while the shot
			// flies.
			StartCoroutine(CoShoot(targetBubble1.transform.position));

			yield return new WaitForSeconds(0.2f);

			// The button is faded in only once. Later rounds skip this because it is already
			// active.
			if(!btnOK.activeSelf)
			{
				btnOK.SetActive(true);
				btnOK.FadeInRecursively(0.5f,1f);
			}

			

			ResetByStep(2);

			yield return new WaitForSeconds(0.5f);


			isDown = true;
			hand.spriteName = "icn_finger_tap";
	
			handEffect.SetActive(true);

			yield return new WaitForSeconds(0.25f);

			HOTween.To(hand.transform,0.5f,"localPosition",new Vector3(0.3f,-0.5f,-3.0f));

			yield return new WaitForSeconds(0.3f);

			HOTween.To(hand.transform,1.2f,"localPosition",new Vector3(-0.73f,-0.5f,-3.0f));

			yield return new WaitForSeconds(1.0f);
			
			hand.spriteName = "icn_finger";
			isDown = false;
			handEffect.SetActive(false);
			directionRoot.gameObject.SetActive(false);

			StartCoroutine(CoShoot(targetBubble2.transform.position));
			
			yield return new WaitForSeconds(0.2f);

			if(!btnOK.activeSelf)
			{
				btnOK.SetActive(true);
				btnOK.FadeInRecursively(0.5f,1f);
			}
			

			// Pause before the loop repeats, starting again from Init.
			yield return new WaitForSeconds(0.8f);
		}
	}

	/// <summary>
	/// Tweens the shot bubble to the target in 0.1 s and waits 0.2 s so it arrives. It then hides
	/// the blue group if step is 1, or the red group otherwise, along with the shot bubble.
	/// </summary>
	IEnumerator CoShoot(Vector3 targetPos)
	{
		HOTween.To(shootBubble.transform,0.1f,"position", targetPos);

		yield return new WaitForSeconds(0.2f);


		GameObject[] targetBubbles;

		if(step == 1)
		{
			targetBubbles = blueBubbles;
		}
		else
		{
			targetBubbles = redBubbles;
		}

		for(int i=0, _cnt= targetBubbles.Length; i<_cnt; ++i)
		{
			targetBubbles[i].SetActive(false);
		}

		shootBubble.gameObject.SetActive(false);

		yield return new WaitForSeconds(0.1f);
	}

	void Update()
	{
		if(isDown == true)
		{
			directionRoot.gameObject.SetActive(true);

			Vector3 targetPos = hand.transform.position;
			Vector3 startPos = shooter.gameObject.transform.position;

			SetShooterDirection(targetPos,startPos);
		}

		// Resetting this every frame keeps the shot bubble sprite upright while its parent shooter
		// rotates.
		shootBubble.transform.rotation = Quaternion.Euler(0,0,0);
	}

	void SetShooterDirection(Vector3 touchPos, Vector3 startPos) 
	{
		// Angle in degrees from the shooter to the touch point. For example, a touch straight
		// above gives 90°, which becomes a rotation of 0.
		float angle = 180.0f / Mathf.PI * Mathf.Atan2( touchPos.y - startPos.y, touchPos.x - startPos.x);
		// An angle of 5° or -5° becomes 10°, and -175° becomes 170°. Angles between -170° and -10°
		// stay negative and leave the rotation unchanged.
		if(Mathf.Abs(angle) < 10.0f){
			angle = 10.0f;
		}

		if(Mathf.Abs(angle) > 170.0f){
			angle = 170.0f;
		}

		if(angle < 0)
			return;
		
		shooter.transform.transform.localRotation = Quaternion.Euler (0, 0, angle - 90.0f);
	}
}
