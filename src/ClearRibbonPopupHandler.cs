/*
 * Plays a timed celebration and closes itself. OnEnterPopup resets the character, text and four
 * particles and starts CoCompleteEffect, and OnDidEnterPopup schedules ClosePopup 2.8 s later.
 * OnLeavePopup cancels that scheduled close so it cannot fire after the popup has gone.
 */
using System.Collections;
using System.Collections.Generic;
using PriveLio;
using UnityEngine;

public class ClearRibbonPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    [SerializeField]
    private Camera cam;

    [SerializeField]
    private GameObject curtain;

	public GameObject chaAni;
	
	public GameObject textAni;
	
	public tk2dSprite text;

	public GameObject[] particles;

    public void DoDataExchange()
    {

    }

    public void OnEnterPopup(object _param)
    {
    	InitUI();
    	
    	StartCoroutine("CoCompleteEffect");
    }

    public void OnDidEnterPopup()
    {
     	Invoke("ClosePopup", 2.8f);
    }

    public void OnLeavePopup()
    {
    	CancelInvoke("ClosePopup");
    }
    
    void ClosePopup()
    {
     	Scene.ClosePopup("ClearRibbonPopup");	
    }
    
    /// <summary>
    /// Sets the starting points of the tweens in CoCompleteEffect: the character below its place at
    /// 0.9 scale, the text at 0.01 scale, and the text fully opaque.
    /// </summary>
    void InitUI()
    {
    	chaAni.SetActive(false);
    	textAni.SetActive(false);
    	
    	chaAni.transform.localPosition = new Vector3(0, -18f, 0);
    	chaAni.transform.localScale = new Vector3(0.9f, 0.9f, 1f);

		textAni.transform.localPosition = Vector3.zero;
		textAni.transform.localScale = new Vector3(0.01f, 0.01f, 1f);

		text.color = Color.white;

		for ( int i = 0; i < 4; i++ )
		{
			particles[i].SetActive(false);
		}    	
    }
    
    IEnumerator CoCompleteEffect()
    {
    	// Timeline from entry: fireworks at 0.25, 0.55 and 0.85 s; the character rises and grows
    	// from about 1.15 s; the text bounces in with the fourth particle at about 1.95 s; the
    	// exit tweens start at about 2.95 s.
    	yield return new WaitForSeconds(0.25f);
		for (int i = 0; i < 3; i++)
		{
			particles[i].SetActive(true);
			// Sound names come from the index, giving clear_firework01 to clear_firework03.
			BMSoundHelper.Play("clear_firework0" + (i + 1));
			yield return new WaitForSeconds(0.3f);
		}
		
		chaAni.SetActive(true);
		Holoville.HOTween.TweenParms parms = new Holoville.HOTween.TweenParms().Prop("localPosition", Vector3.zero).Ease(Holoville.HOTween.EaseType.EaseOutBack);
		Holoville.HOTween.HOTween.To(chaAni.transform, 0.5f, parms);
		
		parms = new Holoville.HOTween.TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f)).Ease(Holoville.HOTween.EaseType.EaseOutBack);
		Holoville.HOTween.HOTween.To(chaAni.transform, 0.8f, parms);

		yield return new WaitForSeconds(0.8f);

		textAni.SetActive(true);
		particles[3].SetActive(true);
		parms = new Holoville.HOTween.TweenParms().Prop("localScale", Vector3.one).Ease(Holoville.HOTween.EaseType.EaseOutBounce);
		Holoville.HOTween.HOTween.To(textAni.transform, 0.5f, parms);

		yield return new WaitForSeconds(1f);
		
		// Exit: the text drifts up and fades out while the character drops back to its starting
		// height.
		parms = new Holoville.HOTween.TweenParms().Prop("localPosition", new Vector3(0,  6f, 0));
		Holoville.HOTween.HOTween.To(textAni.transform, 0.2f, parms);
		
		parms = new Holoville.HOTween.TweenParms().Prop("color", new Color(1f, 1f, 1, 0f));
		Holoville.HOTween.HOTween.To(text, 0.2f, parms);
		
		parms = new Holoville.HOTween.TweenParms().Prop("localPosition", new Vector3(0,  -18f, 0));
		Holoville.HOTween.HOTween.To(chaAni.transform, 0.25f, parms);
    }
}
