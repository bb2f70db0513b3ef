/*
 * Drives one pooled puzzle bubble or cover. SetBubble, SetCover and SetCarrot each begin with
 * Reset, then set the sprite, collider and, for special types, a pooled Spine skeleton, using a
 * BubbleDefinition looked up by type in the game grid. One-shot skeleton clips hook the skeleton's
 * Complete event, and the handler returns the clip to an idle loop and removes itself. The carrot
 * type listens to GameUtils.GM.onProgress and grows in stages as progress rises. ShowDrop,
 * ShowClear and CoShowDestroyBoss tween the object and hand it, or its skeleton, back to BMPool,
 * and OnDisable undoes subscriptions and pooled children so the instance can be reused.
 */
using UnityEngine;
using System.Collections;
using PriveLio.Diagnostics;
using Holoville.HOTween;
using Data;
using Spine.Unity;

/// <summary>
/// Pooled bubble or cover. SetBubble, SetCover and SetCarrot reuse the instance after Reset.
/// </summary>
public class Bubble : BMRecycler
{
	public tk2dSprite				sprite;
    public tk2dSprite               fgSprite;
    public tk2dSprite               bgSprite;
    public tk2dSpriteAnimator		tk2dAnimator;
    [HideInInspector]public int 	typeIndex;
	[HideInInspector]public int 	colorIndex;
	[HideInInspector]public int 	strength;

	/// <summary>
	/// Source of sprite names, scale, drop and destroy effects; SetBubble takes it from BubbleTypes
	/// and SetCover from CoverTypes.
	/// </summary>
	public BubbleDefinition	bd;
	public CircleCollider2D			collider;
	
	[HideInInspector]public bool bulbOn = true;
    public tk2dTextMesh blindText;

    public SkeletonAnimation skeletonAnimator;


    public UnityEngine.Animation animator;

    public PuddingAnimation puddingAni;

    /// <summary>
    /// Letters shown in blind mode, indexed by colorIndex, so any colorIndex that reaches
    /// SetBlindText must lie between 0 and 9.
    /// </summary>
    private string[] colorTexts = { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J" };

    /// <summary>
    /// Non-null only while CoShowAttackSpaceBubble runs; Update checks it so its per-frame rotation
    /// does not fight the attack tween.
    /// </summary>
    private IEnumerator rotateCoroutine;
    public bool isKilled = false;

    private bool isCover = false;
    private bool isClearBubble = false;
    private bool isCalledFail = false;

    /// <summary>
    /// Carrot growth stage from 1 to 3; OnProgress only ever moves it forward.
    /// </summary>
    private int carrotStep = 0;

    private CarrotBubble carrotBubble;

    /// <summary>
    /// Last bubbleCenter rotation value applied, so Update rewrites the rotation only when that
    /// value changes.
    /// </summary>
    private float prevAngle;

    void OnDisable()
    {
        // Only the carrot type subscribes to onProgress in SetBubble, so only that type
        // unsubscribes here.
        if(this.typeIndex == 8)
        {
			GameUtils.GM.onProgress -= OnProgress;
        }

        if(this.skeletonAnimator != null)
        {
			// Handlers still attached because a one-shot clip never completed are removed before
			// the skeleton returns to the pool, where another bubble may reuse it.
			this.skeletonAnimator.state.Complete -= EndBossAttack;
			this.skeletonAnimator.state.Complete -= EndChangeMiniCarrot;
			this.skeletonAnimator.state.Complete -= EndChangeBigCarrot;
			
			BMPool.Abandon(this.skeletonAnimator.gameObject);
			this.skeletonAnimator = null;
        }

		// Stops tweens still running on this transform, such as ShowClear's flight, so they cannot
		// move the object after it is recycled.
		HOTween.Kill(this.transform);

        this.animator = null;

        this.puddingAni.enabled = false;

        this.tk2dAnimator.StopAndResetFrame();
        this.tk2dAnimator.gameObject.SetActive(false);

        // A child named Effect left under this bubble goes back to the pool on its own instead of
        // staying attached to the recycled bubble.
        Transform effectTr = this.transform.Find("Effect");

        if(effectTr != null)
        {
            BMPool.Abandon(effectTr.gameObject);
        }
    }

    /// <summary>
    /// Returns the instance to a plain bubble: no skeleton, opaque white sprite, collider on with
    /// radius 0.4, no overlays, blind letter or bomb fire, and zero rotation. It leaves typeIndex,
    /// colorIndex, strength and bd for the caller to set.
    /// </summary>
    void Reset()
    {
        if (this.skeletonAnimator != null)
        {
            BMPool.Abandon(this.skeletonAnimator.gameObject);
            this.skeletonAnimator = null;
        }

		HOTween.Kill(this.transform);

        this.animator = null;

		this.isCover = false;
		this.isClearBubble = false;
        
        this.bulbOn = true;
        this.sprite.color = Color.white;
        this.collider.enabled = true;

        this.bgSprite.gameObject.SetActive(false);
        this.fgSprite.gameObject.SetActive(false);
        this.collider.radius = 0.4f;
		
		this.transform.rotation = Quaternion.Euler(0, 0, 0);
		this.prevAngle = 0;

        this.blindText.gameObject.SetActive(false);

        this.puddingAni.enabled = false;

        this.rotateCoroutine = null;

        this.tk2dAnimator.StopAndResetFrame();

        this.tk2dAnimator.gameObject.SetActive(false);

        this.isCalledFail = false;
        this.isKilled = false;
    }

    public void SetBlindText()
    {
        // The letter appears only for colored bubbles; covers and colorless bubbles (colorIndex
        // -1) hide it.
        if (DataContainer<Data.Root>.Data.options.record.isBlindMode == true && this.colorIndex > -1)
        {
            this.blindText.gameObject.SetActive(true);
            this.blindText.text = this.colorTexts[this.colorIndex];
            this.blindText.Commit();
        }
        else
        {
            this.blindText.gameObject.SetActive(false);
        }
    }
	
	public void SetBubble(int _typeIndex, int _colorIndex, int _strength)
	{
        Reset();

        // The lookup runs before the fields are assigned, so _typeIndex must be a valid index into
        // BubbleTypes.
        this.bd = GameUtils.GM.grid.BubbleTypes[_typeIndex];
		this.typeIndex	= _typeIndex;
		this.colorIndex	= _colorIndex;
		this.strength	= _strength;

        // Colored bubbles pick their sprite by color and colorless ones by strength; GetSprite
        // clamps either value into the range of the sprite list.
        if(this.colorIndex > -1)
        {            
			sprite.spriteName	= this.bd.GetSprite(this.colorIndex);
        }
        else
        {			
			sprite.spriteName	= this.bd.GetSprite(this.strength);
        }

        if(this.typeIndex == 0)
		{
			this.isClearBubble = true;
        } 
		else if(this.typeIndex == 8)
		{
			// Starts at the sprout stage, which OnProgress advances.
			this.carrotStep = 1;
			GameUtils.GM.onProgress += OnProgress;
            GetAnimator("CarrotBubble", 2.5f);
			// Both components sit on the pooled skeleton, so they can only be fetched after
			// GetAnimator has attached it.
			this.animator = this.skeletonAnimator.GetComponent<UnityEngine.Animation>();
			this.carrotBubble = this.skeletonAnimator.GetComponent<CarrotBubble>();
            SetAnimation("sprout-idle", true);
			this.isClearBubble = true;
			// The base sprite turns invisible so the skeleton and crystal overlays carry the look,
			// and the collider widens to radius 1.1 to fit the larger figure.
			this.sprite.color = new Color(1,1,1,0);
			this.bgSprite.gameObject.SetActive(true);
			this.fgSprite.gameObject.SetActive(true);
			this.fgSprite.spriteName = "crystal_top";
			this.collider.radius = 1.1f;
		}
        else if(this.typeIndex == 1)
        {
            // Boss follows the carrot pattern with a crystal foreground, but it has no background
            // sprite and no progress subscription.
            GetAnimator("BossBubble", 2f);
            this.animator = this.skeletonAnimator.GetComponent<UnityEngine.Animation>();
            SetAnimation("cha_boss_idle", true);
            this.isClearBubble = true;
            this.collider.radius = 1.1f;
            this.sprite.color = new Color(1, 1, 1, 0);
            this.fgSprite.gameObject.SetActive(true);
            this.fgSprite.spriteName = "crystal_boss";
        }
		else if(this.typeIndex == (int)BUBBLE_TYPE.BOMB)
		{
            this.tk2dAnimator.StopAndResetFrame();
            // Places the fire animation at a fixed offset from the center, slightly in front of
            // the bubble (z -0.1).
            this.tk2dAnimator.transform.localPosition = new Vector3(0.335f, 0.375f, -0.1f);
            this.tk2dAnimator.gameObject.SetActive(true);
            this.tk2dAnimator.Play("BombFire");
        }

        // Scale comes from the definition for every type, after the type-specific branches.
        sprite.scale = this.bd.GetScale();

        SetBlindText();

        this.isCover = false;
	}

    public void SetCarrot()
    {
        // Only resets and swaps the sprite; typeIndex, colorIndex and strength keep whatever
        // values they held before.
        Reset();
		this.sprite.spriteName = "mission_carrot";
    }
    
    void GetAnimator(string moldName, float size)
    {
        this.skeletonAnimator = BMPool.GetItem<SkeletonAnimation>(moldName);
		// A pooled skeleton may still carry tweens from its last owner, such as the shrink and
		// spin from CoShowDestroyBoss. Killing them first keeps them from overriding the position,
		// scale and rotation set below.
		HOTween.Kill(this.skeletonAnimator.transform);
        this.skeletonAnimator.gameObject.SetActive(true);
        this.skeletonAnimator.transform.parent = this.transform;
        this.skeletonAnimator.transform.localPosition = Vector3.zero;
        this.skeletonAnimator.transform.localScale = new Vector3(size, size, 1);
		this.skeletonAnimator.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
    }
		
	public int GetStrength()
	{
		// Example: colorIndex 3 returns 0 whatever strength holds; colorIndex -1 with strength -2
		// returns 0, and with strength 3 returns 3.
		if(this.colorIndex > -1)
			return 0;

		return Mathf.Max(0, this.strength);
	}

	public void SetCover(int _typeIndex, int _strength)
    {
        Reset();

		bd	 = GameUtils.GM.grid.CoverTypes[_typeIndex];
		this.typeIndex	= _typeIndex;
		// Covers are always colorless, so SetSprite and GetStrength go by strength and
		// SetBlindText hides the letter.
		this.colorIndex	= -1;
		this.strength	= _strength;
		sprite.spriteName	= this.bd.GetSprite(this.strength);

        // An invader cover starts at zero scale and grows to full size in 0.3 seconds.
        if (this.typeIndex == (int)BUBBLE_TYPE.INVADER)
        {
            sprite.scale = Vector3.zero;
            this.puddingAni.enabled = true;
            ShowSpaceBubble();
        }
        else
        {
            sprite.scale = this.bd.GetScale();
        }

        this.isCover = true;
	}

    void ShowSpaceBubble()
    {
        // Zeroing first makes the tween always grow from nothing, including when it is called
        // again at the end of the attack move.
        this.sprite.scale = Vector3.zero;
        HOTween.To(this.sprite, 0.3f, "scale", this.bd.GetScale());
    }
		
	public void SetSprite ()
    {
        // Call after colorIndex or strength changes to refresh the sprite and blind letter by the
        // same rule SetBubble uses.
        if (colorIndex > -1)
        {
			sprite.spriteName	= this.bd.GetSprite(this.colorIndex);
        }
        else
        {
			sprite.spriteName	= this.bd.GetSprite(this.strength);
        }

        SetBlindText();
	}
	
	public void SetBulb()
	{
		// Each call flips the state: off means half-transparent with the collider disabled, and on
		// restores white and collisions.
		bulbOn = !bulbOn;
		if (bulbOn)
			sprite.color = Color.white;
		else
			sprite.color = new Color(1,1,1, 0.5f);
		
		collider.enabled = bulbOn;
	}
	
	void OnCollisionEnter2D(Collision2D col)
	{
		// Reacts only when this object's name contains "Bubble" and the other object's name
		// contains "Plane". It then clears the grid cell at this bubble's position and calls Drop,
		// but only if that cell holds a bubble.
		if(gameObject.name.Contains("Bubble") == false)
			return;
		
		if(col.gameObject.name.Contains("Plane"))
		{
				Point p  = Coordinate.WorldToPuzzle(transform.localPosition);
				Grid g  = GameUtils.GM.grid.Get(p);
				Bubble bubble = (g == null ? null : g.GetBubble());
				
				if(bubble != null)
				{
					g.DestroyGridByWall(BUBBLE_TYPE.NORMAL);
					GameUtils.GM.Drop();
				}
		}
	}
    
	void Update()
	{
        // Nothing turns while the bubble has failed or been killed, the game is over, or an attack
        // move is running.
        if (this.isCalledFail == true || this.isKilled == true)
            return;

		if(GameUtils.GM.State == GAMESTATE.OVER)
			return;

        if (this.rotateCoroutine != null)
            return;

        if (this.isCover == true && this.isClearBubble == true)
        {
            if (this.prevAngle != GameUtils.GM.bubbleCenter.transform.rotation.z)
            {
                this.prevAngle = GameUtils.GM.bubbleCenter.transform.rotation.z;
                this.skeletonAnimator.transform.rotation = Quaternion.Euler(0f, 0f, -this.prevAngle);
            }
            return;
        }

        // The shooter is kept upright; every other bubble counter-rotates against bubbleCenter,
        // rewriting only when the value changed since the last frame.
        if (this.gameObject.name == "Shooter")
        {
            this.transform.rotation = Quaternion.Euler(0, 0, 0);
        }
        else if (this.prevAngle != GameUtils.GM.bubbleCenter.transform.rotation.z)
        {
            this.prevAngle = GameUtils.GM.bubbleCenter.transform.rotation.z;
            this.transform.rotation = Quaternion.Euler(0f, 0f, -this.prevAngle);
        }
    }
	
	public bool IsSafety(bool isExceptBottom)
	{
		float l = GameUtils.GM.leftPlane.transform.position.x;
		float r = GameUtils.GM.rightPlane.transform.position.x;
		float b = GameUtils.GM.bottomPlane.transform.position.y;
		float t = GameUtils.GM.topPlane.transform.position.y;
		Vector3 p = transform.position;
		// The margin d is one cell width scaled by Coordinate.ratio and is applied inside each
		// checked edge.
		float d = Coordinate.sizeX * Coordinate.ratio;
		
		// Example: with l = -5, r = 5 and d = 0.5, x must lie strictly between -4.5 and 4.5. When
		// isExceptBottom is true, the bottom margin is not checked.
		if(p.x > l+d && p.x < r-d && p.y < t-d)
		{
			if(isExceptBottom || (!isExceptBottom && p.y > b+d))
				return true;
			else
				return false;
		}
        else
        {
            return false;
        }
	}
    
    public void SetAnimation(string animationName, bool isLoop)
    {
        // Always uses track 0, so a new clip replaces the one playing.
        this.skeletonAnimator.state.SetAnimation(0, animationName, isLoop);
    }

    public void BossAttack()
    {
        SetAnimation("cha_boss_bubble", false);
        this.skeletonAnimator.state.Complete += EndBossAttack;
    }
    
    /// <summary>
    /// Runs when the one-shot attack clip finishes, goes back to the idle loop, and removes itself
    /// so later clips do not trigger it.
    /// </summary>
    void EndBossAttack(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        SetAnimation("cha_boss_idle", true);
        this.skeletonAnimator.state.Complete -= EndBossAttack;
    }

    public void DestroyBoss()
    {
        this.fgSprite.gameObject.SetActive(false);
        SetAnimation("cha_boss_hurt", true);
        StartCoroutine(CoShowDestroyBoss());
    }

    IEnumerator CoShowDestroyBoss()
    {
		// Over one second the skeleton shrinks to 1% while spinning without end (-1 loops, linear
		// 360 degrees). The wait then kills both tweens, pools the skeleton and spawns a cloud
		// effect under bubbleRoot; the bubble object itself stays.
		HOTween.To(this.skeletonAnimator.transform, 1f, "localScale", new Vector3(0.01f, 0.01f, 1f));

		this.animator.Play();

        TweenParms tp = new TweenParms().Prop("localRotation", new Holoville.HOTween.Plugins.PlugQuaternion(new Vector3(0, 0, 360), EaseType.Linear, false).Beyond360())
                                    .Loops(-1, LoopType.Restart);
            
        HOTween.To(this.skeletonAnimator.transform, 1f, tp);
        yield return new WaitForSeconds(1f);
		HOTween.Kill(this.skeletonAnimator.transform);
        BMPool.Abandon(this.skeletonAnimator.gameObject);
        this.skeletonAnimator = null;

        Effect effect = BMPool.GetItem<Effect>("Effect", GameUtils.GM.bubbleRoot.transform);
        effect.ShowEffectCloud(this.animator.transform.position);
    }
	
	public void ShowDrop(float aniTime)
	{
        StartCoroutine(CoShowDrop(aniTime));
	}

    IEnumerator CoShowDrop(float aniTime)
    {
        // The definition's drop handling gets the current position, strength and color before the
        // fade starts.
        bd.Drop(transform.position, strength, colorIndex); 

        this.blindText.gameObject.SetActive(false); 
        
        HOTween.To(this.sprite, aniTime, "color", new Color(1, 1, 1, 0));
        // Example: with aniTime 0.5 and localScale (1,1,1), over 0.5 s the alpha goes from 1 to 0
        // and the scale to (1.2,1.2,1.2), then the whole bubble returns to the pool.
        Vector3 scale = this.transform.localScale * 1.2f;
        HOTween.To(this.transform, aniTime, "localScale", scale);
        yield return new WaitForSeconds(aniTime);
        BMPool.Abandon(gameObject);
    }

    public void ShowAttackSpaceBubble(Vector3 pos)
    {
        // Stored so Update sees the running attack and leaves the rotation alone until the
        // coroutine clears it.
        this.rotateCoroutine = CoShowAttackSpaceBubble(pos);
        StartCoroutine(rotateCoroutine);
    }
    
	IEnumerator CoShowAttackSpaceBubble(Vector3 pos)
    {
        string spriteName = this.sprite.spriteName;
        
        this.sprite.spriteName = "fx_debbie";
        HOTween.To(transform, 1f, "localPosition", pos);
        // The facing angle is taken from the start position, so the sprite turns within 0.8 s
        // while the move takes 1 s.
        TweenParms tp = new TweenParms().Prop("localRotation", Quaternion.Euler(0, 0, GetAngle(transform.localPosition, pos)));
        HOTween.To(transform, 0.8f, tp);

        yield return new WaitForSeconds(1f);
        this.sprite.spriteName = spriteName;
        // After one second the original sprite is back and regrows from zero scale.
        ShowSpaceBubble();
        this.rotateCoroutine = null;
    }

    float GetAngle(Vector3 from, Vector3 to)
    {
        float dx = to.x - from.x;
        float dy = to.y - from.y;
        float deg = RadianToDegree(Mathf.Atan2(dy, dx));
        // Example: a target straight above gives Atan2 90 and returns 360, which is upright; a
        // target to the right gives 0 and returns 270, turning the sprite's up side toward +x.
        return deg + 270;
    }

    float RadianToDegree(float rad)
    {
        return rad * (180 / Mathf.PI);
    }

	public void ShowClear()
	{
		// Running tweens jump to their end values first, so the flight starts from a settled
		// position and scale.
		HOTween.Complete(this.transform);

		Effect effect = BMPool.GetItem<Effect>("Effect", transform);
        effect.ShowEffectShoot(transform.position);
		// The effect sits behind the bubble (z 1) at 0.77 scale and is recycled by InvokeRecycle
		// once the 0.4 s flight ends.
		effect.transform.localPosition = new Vector3(0,0,1);
		effect.transform.localScale = new Vector3(0.77f, 0.77f, 1);

		Sequence seq = new Sequence(new SequenceParms()
	                            .OnComplete(() => 
	                            {   
	                                this.bd.ShowDestroyEffect(BUBBLE_TYPE.NORMAL, this.transform.position, -1, this.colorIndex);
									GameUtils.GM.ComboCount = 1;
									GameUtils.GM.IncreaseScore(500, this.transform.position, 1f);

	                                BMPool.Abandon(base.gameObject);
	                            } ));

		float time = 0.4f;
		// The flight target is random, with x between -3 and 6, y between 9 and 12 and z -7.
		// Moving and scaling by 1.3 take 0.4 s, then the fade inserted at 0.4 s takes 0.1 s, so
		// the completion callback fires at 0.5 s.
		Vector3 shootPoint = new Vector3(Random.Range(-3f, 6f), Random.Range(9f, 12f), -7f);
		Vector3 scale = transform.localScale;
		scale *= 1.3f;
        
		seq.Insert(0, HOTween.To(gameObject.transform, time, new TweenParms().Prop("localPosition", shootPoint)));
        seq.Insert(0, HOTween.To(gameObject.transform, time, new TweenParms().Prop("localScale", scale)));     
		seq.Insert(time, HOTween.To(this.sprite, 0.1f, "color", new Color(1,1,1,0)));
		seq.Play();

        effect.InvokeRecycle(time);
	}

    // 싹 -> 미니 당근
    public void ChangeMiniCarrot()
    {
        this.carrotBubble.SetGlow(true);
        SetAnimation("sprout-minicarrot", false);
        // The handler ends the glow, loops minicarrot-idle, and removes itself.
        this.skeletonAnimator.state.Complete += EndChangeMiniCarrot;
    }

    void EndChangeMiniCarrot(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        this.carrotBubble.SetGlow(false);
        SetAnimation("minicarrot-idle", true);
        this.skeletonAnimator.state.Complete -= EndChangeMiniCarrot;
    }

    // 미니 당근 -> 당근
    public void ChangeBigCarrot()
    {
        this.carrotBubble.SetGlow(true);
        // The final stage also hides the crystal overlays and plays the clear sound and effect.
        ShowClearEffect(this.transform.position);
        SetAnimation("minicarrot-bigcarrot", false);
        this.skeletonAnimator.state.Complete += EndChangeBigCarrot;
    }

    void ShowClearEffect(Vector3 pos)
    {
		BMSoundHelper.Play("clear_crystal");
        this.fgSprite.gameObject.SetActive(false);
        this.bgSprite.gameObject.SetActive(false);
        // The effect is taken without a parent, scaled to the bubble scale and placed one unit
        // nearer in z (pos.z - 1).
        Effect effect = BMPool.GetItem<Effect>("Effect");
		effect.transform.localScale = Coordinate.GetLocalBubbleScale();
        pos.z -= 1;

        effect.ShowEffectClear(pos);
    }

    void EndChangeBigCarrot(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        this.carrotBubble.SetGlow(false);
        SetAnimation("bigcarrot-idle", true);
        this.skeletonAnimator.state.Complete -= EndChangeBigCarrot;
    }

    void OnProgress(float _progress)
    {
        _progress = Mathf.Min(_progress, 1f);
        _progress = Mathf.Max(0, _progress);

        // Progress is clamped to 0..1, then below 0.5 maps to step 1, below 1 to step 2, and
        // exactly 1 to step 3.
        int step = _progress < 0.5f ? 1 : _progress < 1f ? 2 : 3;

        // Steps only move forward, so repeated or lower progress does nothing. A jump from 0.3 to
        // 1.0 goes straight to step 3 and ChangeBigCarrot, skipping the mini stage.
        if(this.carrotStep >= step)
        {
            return;
        }

		this.carrotStep = step;

        if(this.carrotStep == 3)
        {
            ChangeBigCarrot();
        }
        else if(this.carrotStep == 2)
        {
            ChangeMiniCarrot();
        }
    }
}
