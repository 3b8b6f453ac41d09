/*
 * Drives one player character in a Unity 2D platformer as a state machine. Update calls tick each
 * frame once bReady is set, and tick advances curState: falling with glide, ballistic jumping,
 * stuck to floor, wall or ceiling, and dead. Touch input arrives through DragStart, DragMove and
 * DragEnd, which aim a jump and draw its preview arc (setJump with jumpX/jumpY), and through
 * DragFall/setInputControl, which steer while falling. The logical position lives in x and y and
 * reaches the goPlayer sprite only through setPosition. OnTriggerEnter handles pickups, hazards,
 * mushrooms, cannons, the exit and wormholes. UpdatePowerUp must run before setJump, because it
 * allocates the arc arrays.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Player : MonoBehaviour
{
	/// <summary>
	/// Field initializers copy these _Global settings once, when the component is created. Later
	/// changes to _Global are not seen, except bStick and maxArc, which UpdatePowerUp reads again.
	/// </summary>
	int MIN_ANGLE = _Global.MIN_ANGLE;
	int MAX_ANGLE = _Global.MAX_ANGLE;
	
	float Gravity = _Global.GARVITY;
	float fallSpeed = _Global.FALL_SPEED;
	float MAX_FALL_DY = _Global.MAX_FALL_DY;
	int maxArc  = _Global.MAX_ARC;
	float maxVel = _Global.MAX_VEL;
	
	float fallGlideSpeed = _Global.FALL_GLIDE_SPEED;
	float jumpGlideSpeed = _Global.JUMP_GLIDE_SPEED;
	float shroomGlideSpeed = _Global.SHROOM_GLIDE_SPEED;
	float jumpTimeStep = _Global.JUMP_TIME_STEP;
	
	/// <summary>
	/// bStick decides whether a wall hit sticks the player (STATE_BREATH_WALL) or only pushes it
	/// back. bTick switches TimeDelta to the fixed dTime and makes jump and glide timing use tick
	/// counters instead of Time.time.
	/// </summary>
	bool bStick = _Global.bStick;
	bool bTick = _Global.bTick;
	
	public string strDeadReason = string.Empty;
	
    float fallGlideSpeedReduction = _Global.FALL_GLIDE_REDUCTION_SPEED;
	/// <summary>
	/// Fixed step of 0.02 s used when bTick is set. The glide and jump counters advance by dTime*3
	/// = 0.06 per tick.
	/// </summary>
	float dTime = (1f/50f);
    float dTimeCounter = 0f;
    float dTimeCounterGlide = 0f;

    /// <summary>
    /// Set to Time.time by setInputControl. In the non-bTick path, glide speed decays by the time
    /// elapsed since this moment.
    /// </summary>
    float fallGlideSpeedTime = 0f;
	float jumpTimeStart = -1f;

	/// <summary>
	/// Length of the axis probe rays. jumpingCollisionCheck2 overwrites this field with 30, so
	/// later UpdateAttachFalling and jumpingCollisionCheck3 calls also probe 30 units.
	/// </summary>
	float rOffset = 7f; 
	
	/// <summary>
	/// Probe distances for linecasts and the snap offsets after a hit. init replaces both with one
	/// sixth of the sprite's scale, so a scale of 18 gives 3.
	/// </summary>
	float xOffset = 3f;
	float yOffset = 3.75f;
	
	/// <summary>
	/// Contact thresholds for the collision checks: playerSize for axis rays and playerSizeD for
	/// diagonal rays. After a contact, the player is pushed out to exactly playerSize from the hit
	/// point.
	/// </summary>
	float playerSize = 3.33f;
	float playerSizeD = 2.5f;

    /// <summary>
    /// Star streak state: the time of the previous pickup and how many pickups came in quick
    /// succession. OnTriggerEnter uses both to award BonusPoints.
    /// </summary>
    float LastTimeCollectedStar = 0;
    int CollectedStarCount = 0;
    public float BonusPoints = 0;
	
    /// <summary>
    /// One-slot template array. init fills it with an inactive clone that is later instantiated at
    /// each collected star.
    /// </summary>
    GameObject[] goSparkle = new GameObject[1];
    GameObject pfMagnet;

    public bool bReady = false;
	/// <summary>
	/// While false (after JumpReset), tick ends by re-anchoring to goAttachMoving. The Move*
	/// methods set it true, which stops that following.
	/// </summary>
	bool bMove = true;
	Camera cam;

	bool bShroomMode;
	public bool bShroomGlide;
	public bool bJumpGlide;
	public bool bJumpAfterTouch;
	public bool bJumpAfterTouched;
	bool bTerminalVel;
	float timeTerminalVel;

	RaycastHit hitUp;
	RaycastHit hitDown;
	RaycastHit hitLeft;
	RaycastHit hitRight;
	RaycastHit hitHorizontal;
	RaycastHit hitUpLR;
	RaycastHit hitDownLR;

	bool bStopHorizontal;
	GameObject goCurCannon;
	GameObject goAttachMoving;
	/// <summary>
	/// vAttachMoving is the player's offset from the attached object at attach time. vAttachPrevPos
	/// is that object's last seen position, used to detect when it moves.
	/// </summary>
	Vector2 vAttachMoving;
	Vector3 vAttachPrevPos;
	tk2dAnimatedSprite animSprite;

	GameObject goAwesome;
	GameObject goExitSparkle;

	Vector3 lTopStart;
	Vector3 lTopEnd;
	Vector3 lSideStart;
	Vector3 lSideEnd;
	Vector3 lSideStartTop;
	Vector3 lSideEndTop;
	Vector3 lBottomStart;
	Vector3 lBottomEnd;
	Vector3 lBottomStartSide;
	Vector3 lBottomEndSide;
	
	/// <summary>
	/// Returns the fixed step in tick mode, otherwise Unity's smoothed frame time. All per-frame
	/// movement is scaled by this value.
	/// </summary>
	private float TimeDelta() {
		if(bTick)
			return dTime;
		
		return Time.smoothDeltaTime;
    }
	
	void Start()
	{
		// The object named "asBlob" skips init, so it gets no sparkle, magnet or effect templates
		// and no starting reset.
		if(name != "asBlob")
			init();
    }
	void Update()
	{
		// No physics or state logic runs until other code sets bReady.
		if(bReady) tick();
	}
	void Awake(){
		
    }
	
	/// <summary>
	/// Re-reads power-up settings: stickiness, magnet size and arc length. It reallocates
	/// jumpArrayX/jumpArrayY to the new maxArc, because setJump indexes them from 0 to maxArc-1.
	/// For a non-AI player, it destroys the old arc markers and creates maxArc hidden clones of
	/// goArc.
	/// </summary>
	public void UpdatePowerUp(){
		bStick = _Global.bStick;

        if (pfMagnet != null)
        {
            pfMagnet.GetComponent<PlayerMagnet>().setMagnet(_Global.MagnetSize);
        }
		
		maxArc = _Global.MAX_ARC;
        jumpArrayX = new float[maxArc];
        jumpArrayY = new float[maxArc];
		
		if(!bAI){
			if(goArcs != null)
				foreach (GameObject g in goArcs) Destroy(g);
	        goArcs = new GameObject[maxArc];
	        for (int i=0; i<maxArc; i++)
	        {
	            goArcs[i] = Instantiate(goArc) as GameObject;
	            goArcs[i].renderer.enabled = false;
	        }
		}

        ClearArc();
    }
	
    void init()
    {
		// A temporary instance of the loaded prefab is cloned into each goSparkle slot, renamed
		// and deactivated, then destroyed. The slot clones are what the star pickup instantiates.
		GameObject goSparkleO = (GameObject)Instantiate(Resources.Load("pfStarSparkle"));
        for (int i=0; i<goSparkle.Length; i++)
        {
            goSparkle[i] = Instantiate(goSparkleO) as GameObject;
            goSparkle[i].gameObject.active = false;
			goSparkle[i].name = "pfStarSparkle"+i;
        }
        Destroy(goSparkleO);
		
		// _Global.bValentine picks heart-themed effect prefabs. Both variants are kept inactive as
		// templates for Instantiate in OnTriggerEnter.
		if(_Global.bValentine){
        	goAwesome = (GameObject)Instantiate(Resources.Load("pfAwesomeHeart"));
        	goAwesome.gameObject.active = false;
			
	        goExitSparkle = (GameObject)Instantiate(Resources.Load("pfExitFireWorkHeart"));
	        goExitSparkle.gameObject.active = false;
		}else{
			goAwesome = (GameObject)Instantiate(Resources.Load("pfAwesome"));
        	goAwesome.gameObject.active = false;
			
	        goExitSparkle = (GameObject)Instantiate(Resources.Load("pfExitFireWork"));
	        goExitSparkle.gameObject.active = false;
		}
		
		// The magnet is parented to the player at the local origin with unit scale. Its clone name
		// starts with "pfMagnet", so bIgnoreCollider keeps its collider from counting as a wall,
		// floor or ceiling.
		pfMagnet = (GameObject)Instantiate(Resources.Load("pfMagnet"));
		pfMagnet.transform.parent = transform;
		pfMagnet.transform.localPosition = new Vector3(0, 0, 0);
		pfMagnet.transform.localScale = new Vector3(1, 1, 1);
		pfMagnet.GetComponent<PlayerMagnet>().setMagnet(_Global.MagnetSize);
		
		// Seeds x and y from where the sprite was placed. setPosition changes nothing when
		// goPlayer is null, so x and y would then stay 0.
		if(goPlayer != null)
			setPosition(goPlayer.gameObject.transform.position.x, goPlayer.gameObject.transform.position.y);
		
		
        JumpReset();
        
		if(goPlayer != null){
			xOffset = goPlayer.gameObject.transform.localScale.x/6;
			yOffset = goPlayer.gameObject.transform.localScale.y/6;
		}
		
		// These are iTween's global defaults, so they affect every iTween call made afterwards,
		// not only this player's.
		iTween.Defaults.easeType = iTween.EaseType.linear;
		iTween.Defaults.delay = 0f;
		iTween.Defaults.loopType = iTween.LoopType.none;
        iTween.Defaults.easeType = iTween.EaseType.linear;
        iTween.Defaults.isLocal = false;
        iTween.Defaults.space = Space.Self;
		
        // The player starts in the falling state with the glide animation, and its jump and star
        // counters are zeroed.
        Play("glide");
        curState = PlayerState.STATE_FALLING;
		
		ResetStats();
    }

	/// <summary>
	/// Null-guarded wrapper around the sprite animation. The PlaySplat* methods still use goPlayer
	/// directly for their callbacks.
	/// </summary>
	void Play(string s)
	{
		if(goPlayer != null)
			goPlayer.Play(s);
	}
	public void SetCamera(Camera c)
	{
		cam = c;
	}
	
	void shakeCamera(bool bVertical)
	{
	}
	
    /// <summary>
    /// Per-frame state machine. States without a case here (for example STATE_TELEPORTING) do
    /// nothing each frame and are left through callbacks or trigger handlers.
    /// </summary>
    void tick() {
		
		switch (curState)
        {
	        // STATE_DEAD is never left here. bDead is raised every frame for outside code to read.
	        case PlayerState.STATE_DEAD:
				bDead = true;
				break;
			case PlayerState.STATE_BREATH_STAND:
                break;
            case PlayerState.STATE_BREATH_WALL:
                break;
			// While the ceiling-splat animation plays, the player is held below the ceiling.
			// SplatTopComplete then switches it to falling.
			case PlayerState.STATE_SPLAT_TOP:
                UpdateAttachFalling();
                break;
            case PlayerState.STATE_FALLING:
				// The horizontal glide speed decays linearly while input is NEUTRAL and is clamped
				// at 0. In tick mode the counter grows 0.06 per tick, so after 10 ticks f =
				// fallGlideSpeed - 0.6*fallGlideSpeedReduction. Any non-neutral input calls
				// TickReset, which restores full speed.
				float f = fallGlideSpeed;
				if (ic == InputControl.NEUTRAL){
					if(bTick){
						dTimeCounterGlide+=dTime*3f;
						f -= dTimeCounterGlide * fallGlideSpeedReduction;
					}else{
                    	f -= ((Time.time - fallGlideSpeedTime) * fallGlideSpeedReduction);
					}
                    if (f < 0)
                    {
                        f = 0;
                    }
                }else{
                    TickReset();
                }

                // curIC keeps the last direction pressed even after ic returns to NEUTRAL. The
                // player therefore keeps drifting that way while the speed decays.
                if (curIC == InputControl.LEFT_PRESSED)
                {
                    jumpDir = -1;
					RaycastHit hit2;
					// A linecast one xOffset ahead blocks the step when a collider is there.
					// Facing is still updated either way.
					if (!Physics.Linecast(new Vector2(x,y), new Vector2(x - xOffset, y),out hit2)) {
                    	x -= f * TimeDelta();
					}
                    setFacing();
                }
                else if (curIC == InputControl.RIGHT_PRESSED)
                {
                    jumpDir = 1;
					RaycastHit hit2;
					if (!Physics.Linecast(new Vector2(x,y), new Vector2(x + xOffset, y),out hit2)) {
                    	x += f * TimeDelta();
					}
                    setFacing();
                }

                fallingCheck();
                break;
			case PlayerState.STATE_JUMP_CHARGE:
            case PlayerState.STATE_JUMP_WALL_CHARGE:
                break;
            case PlayerState.STATE_CANNON:
                break;
            case PlayerState.STATE_CANNON_SPIN:
                break;
            // A one-frame transition: it drops any attachment, plays the jump sound, hides the
            // preview arc and stamps jumpTimeStart. The next frame starts STATE_JUMPING.
            case PlayerState.STATE_JUMP_RELEASE:
                goAttachMoving = null;
                SoundManger.PlaySound(SoundManger.AC_JUMP);
                ClearArc();
				jumpTimeStart = Time.time;
                curState = PlayerState.STATE_JUMPING;
                bJumpAfterTouch = false;
                break;
            case PlayerState.STATE_JUMPING:
                // jumpCounter counts jumping frames. On the first frame prev is zeroed, so the
                // first delta is measured from the launch point. The collision checks wait until
                // jumpCounter > 1.
                jumpCounter++;
                dTimeCounter+=dTime*3f;
			    if(jumpCounter==1){
					prevX = 0;
					prevY = 0;
                }
				// The jump time parameter is the tick counter in tick mode (0.06 per tick).
				// Otherwise it is real elapsed time since release, scaled by jumpTimeStep.
				float t = 0;
				
				if(bTick){
					t = dTimeCounter;
				
				}else{
					t = (Time.time - jumpTimeStart)*jumpTimeStep;
				}
				
				// px and py are cumulative offsets from the launch point along the analytic arc.
				// dx and dy are this frame's step, taken as the difference from the previous
				// frame's offsets.
				float px = jumpDir * jumpX(t,jumpVel, jumpAng);
                float py = jumpY(t,jumpVel, jumpAng);
                dx = px - prevX;
                dy = py - prevY;

                // A fast descent is replaced by a step scaled to frame time. prevY below still
                // records the unclamped py, so the next delta is measured against the true curve.
                if (dy < -MAX_FALL_DY)
                {
                    dy = -MAX_FALL_DY*60*TimeDelta();
                }
    			prevX = px;
                prevY = py;
				// bStopHorizontal is set after a non-sticky wall hit. It caps each horizontal step
				// at MAX_HORIZONTAL_MOVE in the jumpDir direction.
				if (bStopHorizontal){
					if (Mathf.Abs(dx) > _Global.MAX_HORIZONTAL_MOVE) {
	                    dx = _Global.MAX_HORIZONTAL_MOVE * jumpDir;
					}
				}



                // Air steering with jumpGlideSpeed when the global option and the flag are both
                // on. If a collider is within xOffset, x snaps to xOffset from that hit instead of
                // moving.
                if (bJumpAfterTouch && _Global.bJumpAfterTouch)
                {
                    jumpGlideChoiceIC = curIC;

                    if (jumpGlideChoiceIC == InputControl.LEFT_PRESSED)
                    {
                        jumpDir = -1;
    					RaycastHit hit3;
    					if (!Physics.Linecast(new Vector2(x,y), new Vector2(x - xOffset, y),out hit3)) 
						{
							x -= jumpGlideSpeed * TimeDelta();
                    	}else{
							x = hit3.point.x + xOffset;
						}
						
                        setFacing();
                    }
                    else if (jumpGlideChoiceIC == InputControl.RIGHT_PRESSED)
                    {
                        jumpDir = 1;
    					RaycastHit hit3;
    					if (!Physics.Linecast(new Vector2(x,y), new Vector2(x + xOffset, y),out hit3)) 
						{
							x += jumpGlideSpeed * TimeDelta();
                    	}else{
							x = hit3.point.x - xOffset;
						}
                        setFacing();
                    }
                }

				// Movement is resolved horizontally first, then vertically from the
				// possibly-snapped x. The diagonal is tested only when both single-axis casts were
				// clear. A hit sets x to xOffset back against jumpDir from the hit point, and y to
				// yOffset above it.
				RaycastHit hit6;

				bool hh = true;
				if (Physics.Linecast(new Vector2(x,y), new Vector2(x + dx, y),out hit6)) {
					hh = false;
					x = hit6.point.x - xOffset * jumpDir;
				}

				bool vv = true;
				if (Physics.Linecast(new Vector2(x,y), new Vector2(x, y + dy),out hit6)) {
					vv = false;
					y = hit6.point.y + yOffset;
				}
				if(hh && vv) {
					if (Physics.Linecast(new Vector2(x,y), new Vector2(x + dx, y + dy),out hit6)) {
						hh = false;
						vv = false;
						x = hit6.point.x - xOffset * jumpDir;
						y = hit6.point.y + yOffset;
					}
				}

				// During a jump glide the arc's horizontal step is dropped, and x changes only
				// through the glide steering below. The vertical arc still applies.
				if(bJumpGlide){

				}else if(hh){
					x += dx;
				}
				if(vv){
					y += dy;
				}


				// An outside request (bJumpAfterTouched) turns the jump into a falling glide with
				// bJumpAfterTouch armed, unless a mushroom launched it. Otherwise both flags are
				// cleared every frame.
				if (!bShroomMode && bJumpAfterTouched)
                {
                    bJumpAfterTouched = false;
                    bJumpAfterTouch = true;
					
					Play("glide");
					curState = PlayerState.STATE_FALLING;
                }
                else
                {
                    bJumpAfterTouched = false;
                    bJumpAfterTouch = false;
                }
				
				// A straight-up mushroom launch sets bShroomGlide and steers at shroomGlideSpeed.
				// A jump glide uses jumpGlideSpeed.
				if (bJumpGlide || bShroomGlide)
                {
                    float jumpGlideSpeedR = jumpGlideSpeed;
                    if (bShroomGlide)
                    {
                        jumpGlideSpeedR = shroomGlideSpeed;
                    }
                    jumpGlideChoiceIC = curIC;

                    if (jumpGlideChoiceIC == InputControl.LEFT_PRESSED)
                    {
                        jumpDir = -1;
    					RaycastHit hit3;
    					if (!Physics.Linecast(new Vector2(x,y), new Vector2(x - xOffset, y),out hit3)) 
						{
							x -= jumpGlideSpeedR * TimeDelta();
                    	}else{
							x = hit3.point.x + xOffset;
						}
                        setFacing();
                    }
                    else if (jumpGlideChoiceIC == InputControl.RIGHT_PRESSED)
                    {
                        jumpDir = 1;
    					RaycastHit hit3;
    					if (!Physics.Linecast(new Vector2(x,y), new Vector2(x + xOffset, y),out hit3)) 
						{
							x += jumpGlideSpeedR * TimeDelta();
                    	}else{
							x = hit3.point.x - xOffset;
						}
                        setFacing();
                    }
                }
				
                // The collision check commits the position itself when it lands, sticks or hits a
                // ceiling. Otherwise the moved x and y are committed here.
                if (!jumpingCollisionCheck2())
                {
                    setPosition(x,y);
                }
            
                break;
        }

        // Keeps a resting player riding a moving platform or wall until a Move* call sets bMove.
        if (!bMove)
        {
            UpdateAttachMoving();
        }
    }
	
    /// <summary>
    /// Probes diagonally down-right, then down-left, each reaching yOffset plus one frame of fall.
    /// Because || short-circuits, the left probe runs only when the right one misses, so at most
    /// one of hit and hit2 has a collider. hit2 is default-initialised so its collider reads null
    /// when the left probe is skipped.
    /// </summary>
    void fallingCheck()
    {
        RaycastHit hit;
		RaycastHit hit2 = default(RaycastHit);
		if(Physics.Linecast(new Vector2(x, y), new Vector2(x+ xOffset/2f, y - yOffset - fallSpeed * TimeDelta()), out hit) ||
			Physics.Linecast(new Vector2(x, y), new Vector2(x- xOffset/2f, y - yOffset - fallSpeed * TimeDelta()), out hit2))
        {
			if(hit.collider != null)
				setPosition(x,hit.point.y + yOffset);
			if(hit2.collider != null)
				setPosition(x,hit2.point.y + yOffset);
            JumpReset();

            // On landing the player rests standing, records its offset from the ground object so
            // it can ride it, and plays the floor splat.
            curState = PlayerState.STATE_BREATH_STAND;
			if(hit.collider != null)
            	SetAttach(hit);
			if(hit2.collider != null)
            	SetAttach(hit2);
            UpdateAttachMoving();
			
			PlaySplatDown();
			shakeCamera(true);
        }
        else
        {
            // With no ground within reach, it descends at the constant fallSpeed. There is no
            // acceleration while falling.
            y-= (fallSpeed * TimeDelta());
            setPosition(x,y);
        }
    }



    /// <summary>
    /// A four-direction variant of the jump collision check. It probes left and right independently
    /// and pushes with fixed signs (left contact moves +x, right contact moves -x), rather than
    /// probing only along jumpDir.
    /// </summary>
    bool jumpingCollisionCheck3()
    {
        bool b = false;

		float dUp = 0f;
		
		float dDown = 0f;
		
		float dLeft = 0f;
		
		float dRight = 0f;
		
		float dLeftRightUp = 0f;
		
		float dLeftRightDown = 0f;
		
		Vector2 P = new Vector2(x, y);
		
        if (jumpCounter > 1)
		{
			if(Physics.Raycast(P, Vector3.up, out hitUp, rOffset)){
				dUp = Vector2.Distance(P, hitUp.point);
			}
			
			if(Physics.Raycast(P, Vector3.down, out hitDown, rOffset)){
				dDown = Vector2.Distance(P, hitDown.point);
			}
			
			if(Physics.Raycast(P, Vector3.left, out hitLeft, rOffset)){
				dLeft = Vector2.Distance(P, hitLeft.point);
			}
			
			if(Physics.Raycast(P, Vector3.right, out hitRight, rOffset)){
				dRight = Vector2.Distance(P, hitRight.point);
			}
			
			// The diagonal rays are cast only when no axis ray hit within rOffset. They take no
			// max distance, so they reach any range, and only a hit within playerSizeD counts.
			if(dUp==0f && dDown==0f && dLeft==0f && dRight==0f){
				if(Physics.Raycast(P, new Vector2(rOffset*jumpDir, rOffset), out hitUpLR)){
					dLeftRightUp = Vector2.Distance(P, hitUpLR.point);
				}
				
				if(Physics.Raycast(P, new Vector2(rOffset*jumpDir, -rOffset), out hitDownLR)){
					dLeftRightDown = Vector2.Distance(P, hitDownLR.point);
				}
			}
			
			bool vv = false;
			
			// Left contact when the ray hit is within playerSize, or the diagonal-up hit is within
			// playerSizeD. With dLeft = 2, x += 1.33, which leaves the player playerSize from the
			// wall.
			if((dLeft!=0f && dLeft<=playerSize)||
				(dLeftRightUp!=0f && dLeftRightUp<=playerSizeD))
			{
				if(!bIgnoreCollider(hitLeft.collider)){
					if(dLeft==0f) dLeft = dLeftRightUp;
					if(bStick){
						curState = PlayerState.STATE_BREATH_WALL;
						b = true;
						vv = true;
						
						jumpDir = -jumpDir;
						setFacing();
						PlaySplatSide();
						shakeCamera(true);
						
						x += (playerSize - dLeft);					
						
						if(hitLeft.collider != null){
							SetAttach(hitLeft);
		                	UpdateAttachMoving();
						}
					}else{
						x += (playerSize - dLeft);
						setPosition(x,y);
						bStopHorizontal = true;
					}
				}
			}
			if((dRight!=0f && dRight<=playerSize)||
				(dLeftRightUp!=0f && dLeftRightUp<=playerSizeD))
			{
				if(!bIgnoreCollider(hitRight.collider)){
					if(dRight==0f) dRight = dLeftRightUp;
					if(bStick){
						curState = PlayerState.STATE_BREATH_WALL;
						b = true;
						vv = true;
						
						jumpDir = -jumpDir;
						setFacing();
						PlaySplatSide();
						shakeCamera(true);
						
						x -= (playerSize - dRight);					
						
						if(hitRight.collider != null){
							SetAttach(hitRight);
		                	UpdateAttachMoving();
						}
					}else{
						x -= (playerSize - dRight);
						setPosition(x,y);
						bStopHorizontal = true;
					}
				}
			}
			if((dDown!=0f && dDown<=playerSize)||
				(dLeftRightDown!=0f && dLeftRightDown<=playerSizeD))
			{
				if(!bIgnoreCollider(hitDown.collider)){
					if(dDown==0f) dDown = dLeftRightDown;
					curState = PlayerState.STATE_BREATH_STAND;

					b = true;

					PlaySplatDown();
					shakeCamera(true);
					
					y += playerSize - dDown;
					vv = true;
					
					if(hitDown.collider != null){
						SetAttach(hitDown);
						UpdateAttachMoving();
					}
				}
			}
			// The ceiling only counts while rising (dy > 0). A descending player passing under a
			// ceiling is not stopped.
			if(dUp!=0f && dUp<=playerSize &&
				dy>0)
			{
				if(!bIgnoreCollider(hitUp.collider)){
	                curState = PlayerState.STATE_SPLAT_TOP;
	                b = true;
					
					PlaySplatTop();
					shakeCamera(true);
					
					vv = true;
	                y -= playerSize - dUp;
					goAttachMoving = null;
				}
			}

			if(b){
				setPosition(x, y);
				if(vv)JumpReset();
			}
		}
		return b;
    }
	
    /// <summary>
    /// The collision check tick uses. It casts one horizontal ray toward jumpDir plus up and down
    /// rays. It returns true when it changed state and already committed the position.
    /// </summary>
    bool jumpingCollisionCheck2()
    {
        bool b = false;

		float dUp = 0f;
		
		float dDown = 0f;
		
		float dHorizontal = 0f;
		
		float dLeftRightUp = 0f;
		
		float dLeftRightDown = 0f;
		
		Vector2 P = new Vector2(x, y);
		
        if (jumpCounter > 1)
		{
			// Writes the shared field, so every later rOffset probe uses 30 from now on.
			rOffset = 30f;
			
			if(Physics.Raycast(P, Vector3.up, out hitUp, rOffset)){
				dUp = Vector2.Distance(P, hitUp.point);
			}
			
			if(Physics.Raycast(P, Vector3.down, out hitDown, rOffset)){
				dDown = Vector2.Distance(P, hitDown.point);
			}
			
			if(Physics.Raycast(P, jumpDir < 0 ? Vector3.left : Vector3.right, out hitHorizontal, rOffset)){
				dHorizontal = Vector2.Distance(P, hitHorizontal.point);
			}
			
			if(dUp==0f && dDown==0f && dHorizontal==0f){
				if(Physics.Raycast(P, new Vector2(rOffset*jumpDir, rOffset), out hitUpLR)){
					dLeftRightUp = Vector2.Distance(P, hitUpLR.point);
				}
				
				if(Physics.Raycast(P, new Vector2(rOffset*jumpDir, -rOffset), out hitDownLR)){
					dLeftRightDown = Vector2.Distance(P, hitDownLR.point);
				}
			}
			
			bool vv = false;
			
			// Wall contact. When sticking, jumpDir is flipped before the push, so the push uses
			// the new direction. Moving right into a wall 2 units away: jumpDir becomes -1 and x
			// += 1.33 * -1, which moves the player 3.33 from the wall. The non-stick branch uses
			// the original direction with a minus sign, giving the same push-out.
			if((dHorizontal!=0f && dHorizontal<=playerSize)||
				(dLeftRightUp!=0f && dLeftRightUp<=playerSizeD))
			{
				if(!bIgnoreCollider(hitHorizontal.collider)){
					// When only the diagonal ray triggered, its distance is used for the push-out
					// amount.
					if(dHorizontal==0f) dHorizontal = dLeftRightUp;
					if(bStick){
						curState = PlayerState.STATE_BREATH_WALL;
						b = true;
						vv = true;
						
						jumpDir = -jumpDir;
						setFacing();
						PlaySplatSide();
						shakeCamera(true);
						
						x += (playerSize - dHorizontal) * jumpDir;
						
						if(hitHorizontal.collider != null){
							SetAttach(hitHorizontal);
		                	UpdateAttachMoving();
						}
					}else{
						x -= (playerSize - dHorizontal) * jumpDir;
						setPosition(x,y);
						bStopHorizontal = true;
					}
				}
			}
			// Floor contact: the player rests standing and y is raised to playerSize above the
			// hit. For example, dDown = 1 raises y by 2.33.
			if((dDown!=0f && dDown<=playerSize)||
				(dLeftRightDown!=0f && dLeftRightDown<=playerSizeD))
			{
				if(!bIgnoreCollider(hitDown.collider)){
					if(dDown==0f) dDown = dLeftRightDown;
					curState = PlayerState.STATE_BREATH_STAND;

					b = true;

					PlaySplatDown();
					shakeCamera(true);
					
					y += playerSize - dDown;
					vv = true;
					
					if(hitDown.collider != null){
						SetAttach(hitDown);
						UpdateAttachMoving();
					}
				}
			}
			// Ceiling contact while rising: the player enters STATE_SPLAT_TOP and y is lowered to
			// playerSize below the hit. The attachment is dropped so the ceiling is not followed.
			if(dUp!=0f && dUp<=playerSize &&
				dy>0)
			{
				if(!bIgnoreCollider(hitUp.collider)){
	                curState = PlayerState.STATE_SPLAT_TOP;
	                b = true;
					
					PlaySplatTop();
					shakeCamera(true);
					
					vv = true;
	                y -= playerSize - dUp;
					goAttachMoving = null;
				}
			}

			// JumpReset zeroes jumpCounter, which pauses these checks until the next jump. It also
			// clears bMove, so tick starts following the attached object.
			if(b){
				setPosition(x, y);
				if(vv)JumpReset();
			}
		}
		
		return b;
    }

    /// <summary>
    /// Returns true only for colliders named with the "pfMagnet" prefix, such as the player's own
    /// magnet. A null collider returns false.
    /// </summary>
    bool bIgnoreCollider(Collider c){
		if(c!=null && c.name.StartsWith("pfMagnet")){
			return true;
		}
		return false;
	}
	
    /// <summary>
    /// While falling, when nothing lies directly below within yOffset plus one frame of fall, it
    /// restarts falling with the glide animation and resets the glide counters.
    /// </summary>
    void GroundCheck()
    {
        if ((curState == PlayerState.STATE_FALLING) &&
            (!Physics.Linecast(new Vector2(x,y), new Vector2(x,y-yOffset-fallSpeed * TimeDelta()))))
        {
			Play("glide");
            curState = PlayerState.STATE_FALLING;
            TickReset();
        }
    }
    void playerCollisionCheck()
    {
    }
    /// <summary>
    /// Each splat plays its animation and registers a one-shot completion callback. The callback
    /// clears the delegate after running.
    /// </summary>
    void PlaySplatSide()
    {
        Play("splatWall");
		goPlayer.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(SplatWallComplete);
    }
    void PlaySplatTop()
    {
        Play("splatTop");
		goPlayer.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(SplatTopComplete);
    }
    void PlaySplatDown()
    {
        Play("splatDown");
		goPlayer.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(SplatDownComplete);
    }

	void SplatWallComplete(tk2dAnimatedSprite sprite, int n){
		Play("standwall");
		goPlayer.animationCompleteDelegate = null;
    }
	/// <summary>
	/// After the ceiling splat finishes, the player drops into falling. TickReset makes the glide
	/// decay start again from full speed.
	/// </summary>
	void SplatTopComplete(tk2dAnimatedSprite sprite, int n){
        curState = PlayerState.STATE_FALLING;
       	TickReset();
		goPlayer.animationCompleteDelegate = null;
    }
	void SplatDownComplete(tk2dAnimatedSprite sprite, int n){
		Play("stand");
		goPlayer.animationCompleteDelegate = null;
    }
	
    /// <summary>
    /// Stores the player's offset from the hit object's transform so UpdateAttachMoving keeps the
    /// same relative placement. A player at (10,5) on a platform at (8,4) gets offset (2,1). If the
    /// platform moves to (9,4), the player is set to (11,5).
    /// </summary>
    void SetAttach(RaycastHit hit)
    {
        goAttachMoving = hit.collider.gameObject;
        vAttachMoving = new Vector2(x - goAttachMoving.gameObject.transform.position.x,
            y - goAttachMoving.gameObject.transform.position.y);
    }
    void UpdateAttachMoving()
    {
        if (goAttachMoving != null)
        {
            setPosition(goAttachMoving.transform.position.x + vAttachMoving.x,
                goAttachMoving.transform.position.y + vAttachMoving.y);
			
			// When the attached object has moved and a jump is being charged, setJump is re-run so
			// the preview arc follows the player's new launch point.
			if(goAttachMoving.transform.position != vAttachPrevPos) {
				vAttachPrevPos = goAttachMoving.transform.position;
				if (curState == PlayerState.STATE_JUMP_CHARGE ||
		                    curState == PlayerState.STATE_JUMP_WALL_CHARGE)
					setJump(jumpVel, jumpAng, jumpDir);
			}
        }
    }
    /// <summary>
    /// Probes up from this component's transform rather than from x and y. If a ceiling is within
    /// playerSize, the player is pushed down to playerSize below it.
    /// </summary>
    void UpdateAttachFalling()
    {
		float dUp = 0f;
		RaycastHit hitU;
		
		if(Physics.Raycast(transform.position, Vector3.up, out hitU, rOffset)){
			dUp = Vector2.Distance(transform.position, hitU.point);
		}
		
		if(dUp!=0f && dUp<=playerSize)
		{
			y -= playerSize - dUp;
			setPosition(x, y);
		}
    }
    void ObjectsCollisionCheck()
    {
    }
    void TickReset()
    {
        dTimeCounterGlide = 0;
        dTimeCounter = 0;
    }
    /// <summary>
    /// Clears jump progress, glide and mushroom flags, terminal-velocity state and all input.
    /// Setting bMove false makes tick follow any attached object.
    /// </summary>
    void JumpReset()
    {
		bStopHorizontal = false;
        jumpCounter = 0;
        TickReset();
        bJumpGlide = false;
        bJumpAfterTouch = false;
        bShroomMode = false;
        bShroomGlide = false;
        bMove = false;
		bTerminalVel = false;
		timeTerminalVel = 0;

        jumpGlideChoiceIC = InputControl.NEUTRAL;
        curIC = InputControl.NEUTRAL;
        ic = InputControl.NEUTRAL;
    }
    /// <summary>
    /// Hides the first maxArc markers. It does nothing when goArcs has not been created yet (the AI
    /// case).
    /// </summary>
    void ClearArc()
    {
        for (int i = 0; i < maxArc; i++)
        {
            if(goArcs != null && goArcs[i] != null)
            goArcs[i].renderer.enabled = false;
        }
    }
    static Dictionary<string, int> al;
	
	int jumpHitTime = 0;
    /// <summary>
    /// Stores the jump parameters, then samples the arc at t = i*0.3 for i from 0 to maxArc-1;
    /// maxArc = 10 covers t = 0 to 2.7. Markers are shown from i = 1. Sampling stops at the first
    /// segment a linecast finds blocked, whose index goes into jumpHitTime. Later markers stay
    /// hidden because ClearArc ran first.
    /// </summary>
    void setJump(float vel, float angle, int dir)
    {
        jumpVel = vel;
        jumpAng = angle;
        jumpDir = dir;

        ClearArc();
        
        for (int i = 0; i < maxArc; i++)
        {
            float time = i * .3f;

            // Absolute points: the launch position plus the arc offset, with jumpDir mirroring x
            // for leftward jumps.
            jumpArrayX[i] = x + (jumpDir * jumpX(time, vel, angle));
            jumpArrayY[i] = y + jumpY(time, vel, angle);

            if (i > 0)
            {
				if(!bAI && goArcs[i] != null){
	                goArcs[i].transform.position = new Vector2(jumpArrayX[i], jumpArrayY[i]);
	                goArcs[i].renderer.enabled = true;
				}

                Vector3 a = new Vector3(jumpArrayX[i - 1] + (0 * jumpDir), jumpArrayY[i - 1], 0);
                Vector3 b = new Vector3(jumpArrayX[i] + (0 * jumpDir), jumpArrayY[i], 0);

                if (Physics.Linecast(a, b)) 
				{
					jumpHitTime = i;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Projectile offsets: x = v·cos(a)·t and y = v·sin(a)·t − G·t². Gravity multiplies t² with no
    /// ½ factor, so the apex is at t = v·sin(a)/(2G).
    /// </summary>
    float jumpX(float t, float v, float a)
    {
        return (v * Utils.Cos(a) * t);
    }
    float jumpY(float t, float v, float a)
    {
        return (v * Utils.Sin(a) * t) - (Gravity * t * t);
    }

	/// <summary>
	/// Only LEFT_PRESSED and RIGHT_PRESSED are stored in curIC and steer movement. The other values
	/// only reach ic.
	/// </summary>
	public enum InputControl
	{
		NEUTRAL,
		LEFT_PRESSED,
		LEFT_RELEASED,
		RIGHT_PRESSED,
		RIGHT_RELEASED
	}
	
	public enum PlayerState
	{
		STATE_BREATH_STAND,
		STATE_BREATH_WALL,
		STATE_JUMP_CHARGE,
		STATE_JUMP_WALL_CHARGE,
		STATE_JUMP_RELEASE,
		STATE_JUMPING,
		STATE_SPLAT_GROUND,
		STATE_SPLAT_WALL,
		STATE_SPLAT_TOP,
		STATE_FALLING,
		STATE_FALLING_GLIDE,
		STATE_FALLING_GLIDE_RELEASE,
		STATE_TELEPORTING,
		STATE_AI_JUMPING,
        STATE_CANNON,
        STATE_CANNON_SPIN,
        STATE_CANNON_SHOOT,
        STATE_DEAD,
		STATE_CORRECT
	}
	/// <summary>
	/// Wormhole guard. READY becomes START on entry, START becomes END in CompleteTeleport, and END
	/// becomes READY when leaving a wormhole trigger. Arriving on the partner wormhole therefore
	/// does not send the player straight back.
	/// </summary>
	private enum TeleportState{
		STATE_READY,
		STATE_START,
		STATE_END
	}
	
    /// <summary>
    /// ic is the latest raw input. curIC is the last direction pressed. jumpGlideChoiceIC is the
    /// direction sampled for steering during a jump.
    /// </summary>
    InputControl ic = InputControl.NEUTRAL;
    InputControl curIC = InputControl.NEUTRAL;
    InputControl jumpGlideChoiceIC = InputControl.NEUTRAL;

    public const int AI_STATE_OFF = 0;
    public const int AI_STATE_ITERATE = 1;
    const int AI_STATE_ITERATE_FINISH = 2;
    const int AI_STATE_CONTROL = 3;
    const int AI_STATE_CONTROL_FINISH = 4;

    public PlayerState curState = PlayerState.STATE_FALLING;

    GameObject[] goArcs;
    float[] jumpArrayX;
    float[] jumpArrayY;

    float jumpVel;
    float jumpAng;
    int jumpDir;
    public int jumpCounter;

    int arcIndex;

    /// <summary>
    /// iSize is the sprite's x scale the first time setFacing runs, used as the baseline for facing
    /// flips.
    /// </summary>
    float iSize;
    int WallDir;
    bool bJump;
    bool bDrag;

	TeleportState stateTeleport = TeleportState.STATE_READY;

    public int nJumps = 0;
    public int nStars = 0;

    public tk2dAnimatedSprite goPlayer;
    public GameObject goArc;

    /// <summary>
    /// x and y are the logical position that all physics code reads and writes. dx and dy are the
    /// last jump step, and the ceiling check reads dy for direction.
    /// </summary>
    public float x, y, dx, dy;
    float prevX, prevY;

    /// <summary>
    /// Records raw input and latches only direction presses into curIC. It also restamps
    /// fallGlideSpeedTime, which restarts the real-time glide decay.
    /// </summary>
    public void setInputControl(InputControl input)
    {
		ic = input;
        if (input == InputControl.LEFT_PRESSED ||
            input == InputControl.RIGHT_PRESSED)
            curIC = input;
	
        fallGlideSpeedTime = Time.time;
    }

    /// <summary>
    /// When goPlayer is null, neither x, y nor any transform changes.
    /// </summary>
    public void setPosition(float sx, float sy)
    {
		if(goPlayer != null){
	        x = sx;
	        y = sy;
	        goPlayer.transform.position = new Vector3(x, y, 0);
		}
    }
    /// <summary>
    /// Restores the baseline scale first, then negates x for jumpDir &lt; 0. With iSize 2, facing
    /// right gives 2 and facing left gives -2.
    /// </summary>
    void setFacing()
    {
		
		if(goPlayer != null){
			if(iSize==0)
			iSize = goPlayer.gameObject.transform.localScale.x;
			goPlayer.transform.localScale = new Vector3(iSize, goPlayer.gameObject.transform.localScale.y, goPlayer.gameObject.transform.localScale.z);
			
	        if (jumpDir < 0)
	        {
	           		if (goPlayer.gameObject.transform.localScale.x>0) goPlayer.transform.localScale = new Vector3(-goPlayer.gameObject.transform.localScale.x, goPlayer.gameObject.transform.localScale.y, goPlayer.gameObject.transform.localScale.z);
	        }
		}
    }

    /// <summary>
    /// Moves 200 units per second of TimeDelta and sets bMove, so the player stops following an
    /// attached object.
    /// </summary>
    public void MoveLeft()
    {
        x -= 200f * TimeDelta();
		setPosition(x,y);
		bMove = true;
    }
    public void MoveRight()
    {
        x += 200f * TimeDelta();
		setPosition(x,y);
		bMove = true;
    }
    public void MoveUp()
    {
        y += 200f * TimeDelta();
		setPosition(x,y);
		bMove = true;
    }
    public void MoveDown()
    {
        y -= 200f * TimeDelta();
		setPosition(x,y);
		bMove = true;
    }
	
    /// <summary>
    /// Starts a drag only from resting, wall-charging or cannon states. Standing becomes a jump
    /// charge, wall resting becomes a wall charge, and a cannon starts spinning. WallDir is zeroed
    /// so the next DragMove latches it.
    /// </summary>
    public void DragStart()
    {
        if (curState == PlayerState.STATE_CANNON
            || curState == PlayerState.STATE_BREATH_STAND
            || curState == PlayerState.STATE_BREATH_WALL
            || curState == PlayerState.STATE_JUMP_WALL_CHARGE)
        {
            bDrag = true;
            if (curState == PlayerState.STATE_BREATH_STAND)
            {
                curState = PlayerState.STATE_JUMP_CHARGE;
            }
            if (curState == PlayerState.STATE_BREATH_WALL)
            {
                curState = PlayerState.STATE_JUMP_WALL_CHARGE;
            }
            if (curState == PlayerState.STATE_CANNON)
            {
                curState = PlayerState.STATE_CANNON_SPIN;
            }
            WallDir = 0;
            ic = InputControl.NEUTRAL;
        }
    }
	
    /// <summary>
    /// The drag distance is scaled by DistRatio. In a wall charge, WallDir latches jumpDir (already
    /// flipped away from the wall), and dragging the other way cancels the jump and hides the arc.
    /// Otherwise the angle is clamped to [MIN_ANGLE, MAX_ANGLE] and velocity is dist/7 capped at
    /// maxVel, so a scaled dist of 70 gives 10.
    /// </summary>
    public void DragMove(float dist, float angle, int dir)
    {
        dist *= _Global.DistRatio;

        if (curState == PlayerState.STATE_CANNON_SPIN)
        {
            DragMoveCannon(dist, angle, dir);
        }
        else if (bDrag)
        {
            ic = InputControl.NEUTRAL;
            bJump = true;
            if (curState == PlayerState.STATE_JUMP_WALL_CHARGE)
            {
                if (WallDir == 0){
                    WallDir = jumpDir;
				}
                if (WallDir != 0 && WallDir != dir)
                {
                    bJump = false;
                    ClearArc();
                }
            }
            if (bJump)
            {
                jumpDir = dir;
                setFacing();

                if (angle > MAX_ANGLE) angle = MAX_ANGLE;
                if (angle < MIN_ANGLE) angle = MIN_ANGLE;

                float jv = dist / 7f;
               	if (jv > maxVel) {
                    jv = maxVel;
				}
                setJump(jv, angle, jumpDir);
            }
        }
		
    }
	
    /// <summary>
    /// Launches only if the last DragMove left bJump true. The sprite is re-shown (a cannon hid
    /// it), and the next tick launches from STATE_JUMP_RELEASE. nJumps counts launches.
    /// </summary>
    public void DragEnd()
    {
        setInputControl(InputControl.NEUTRAL);
        if (bDrag)
        {
            ic = InputControl.NEUTRAL;
            bDrag = false;
            if (bJump)
            {
				goPlayer.renderer.enabled = true;
				
                Play("jump");
                curState = PlayerState.STATE_JUMP_RELEASE;
                nJumps++;
            }
        }
    }

    /// <summary>
    /// Cannon aiming always uses CANNON_VEL and rotates the cannon stored at trigger time. At angle
    /// 60, dir &gt; 0 gives a z rotation of -30 and dir &lt; 0 gives 30.
    /// </summary>
    public void DragMoveCannon(float dist, float angle, int dir)
    {
        if (bDrag)
        {
            ic = InputControl.NEUTRAL;
            bJump = true;

            jumpDir = dir;
            setFacing();

            setJump(_Global.CANNON_VEL, angle, jumpDir);

            if (dir > 0)
            {
                angle -= 90;
            }
            else
            {
                angle = 90 - angle;
            }
            goCurCannon.transform.eulerAngles = new Vector3(0, 0, angle);
        }
    }

    /// <summary>
    /// The sign of dir picks the steering direction. A dir of 0 leaves input unchanged.
    /// </summary>
    public void DragFall(float dir)
    {
        {
            if (dir < 0)
            {
                setInputControl(InputControl.LEFT_PRESSED);
            }
            if (dir > 0)
            {
                setInputControl(InputControl.RIGHT_PRESSED);
            }
        }
    }

    /// <summary>
    /// Cancels a pending launch so DragEnd will not jump, and hides the preview.
    /// </summary>
    public void TouchReset()
    {
        bJump = false;
        ClearArc();
    }

    public bool bDead = false;
	public bool bExit = false;
	
	public bool bAI=false;

    /// <summary>
    /// Ignored before bReady and during a teleport. The trigger object's name encodes its type and
    /// data: "shroom,R_12_45" gives type "shroom" and data "R_12_45". Names starting with
    /// "pfBaddie" without a comma become "baddie".
    /// </summary>
    public void OnTriggerEnter(Collider trigger)
    {
        if (!bReady) return;
		if(stateTeleport == TeleportState.STATE_START) return;
		
        string type = trigger.gameObject.name.ToString();
        String data = "0";
        if (type.Contains(","))
        {
            String[] a = type.Split(',');
            type = a[0];
            data = a[1];
        }
        else if(type.StartsWith("pfBaddie")){
            type = "baddie";
		}
		
        switch (type)
        {
            case "shroom":

                // Mushroom data is direction_velocity_angle. "R_12_45" launches right at velocity
                // 12 and angle 45. "U" forces angle 90 and enables mushroom glide steering.
                String[] s = data.Split('_');

                jumpCounter = 0;
                TickReset();
                JumpReset();
                // Unless _Global.bShroomAfterTouch is set, shroom mode blocks bJumpAfterTouched
                // from turning this launch into a glide.
                if(!_Global.bShroomAfterTouch)
                {
                    bShroomMode = true;
                }
                if (s[0] == "L") jumpDir = -1;
                if (s[0] == "R") jumpDir = 1;
                if (s[0] == "U"){
                    s[2] = "90";
                    bShroomGlide = true;
                }

                setFacing();
                setJump(Convert.ToSingle(s[1]), Convert.ToSingle(s[2]), jumpDir);

                Play("jump");

                // The mushroom needs a ShroomWobble component. Its collider is disabled so the
                // same mushroom cannot fire again mid-launch.
                trigger.GetComponent<ShroomWobble>().Wobble();
                trigger.collider.enabled = false;

                SoundManger.PlaySound(SoundManger.AC_BOING_JUMP);

                curState = PlayerState.STATE_JUMP_RELEASE;
                break;
            case "pfStar":
				
                Instantiate(goSparkle[0], trigger.transform.position, Quaternion.identity);

                trigger.gameObject.SetActiveRecursively(false);
                SoundManger.PlaySound(SoundManger.AC_PICKUP);
				
				nStars++;
				
                // Streak counting: a star within StarCollectTime of the previous one increments
                // the count, and the first star of a streak leaves it at 0. Bonuses fire when the
                // count reaches the tier size minus one. With StarCollectCount1 = 3, the third
                // quick star pays StarCollectBonus1. The third tier restarts the streak, and a
                // slow pickup resets it.
                if (Time.time - LastTimeCollectedStar < _Global.StarCollectTime)
                {
                    CollectedStarCount++;
                    if (CollectedStarCount == _Global.StarCollectCount1-1)
                    {
                    	SoundManger.PlaySound(SoundManger.AC_YEAH);
						Instantiate(goAwesome, trigger.transform.position, Quaternion.identity);
                        BonusPoints += _Global.StarCollectBonus1;
                    }
                    else if (CollectedStarCount == _Global.StarCollectCount2-1)
                    {
                    	SoundManger.PlaySound(SoundManger.AC_AWESOME);
						Instantiate(goAwesome, trigger.transform.position, Quaternion.identity);
                        BonusPoints += _Global.StarCollectBonus2;
                    }
                    else if (CollectedStarCount == _Global.StarCollectCount3-1)
                    {
                    	SoundManger.PlaySound(SoundManger.AC_AMAZING);
						Instantiate(goAwesome, trigger.transform.position, Quaternion.identity);
                        BonusPoints += _Global.StarCollectBonus3;
                        CollectedStarCount = 0;
                    }
                }
                else
                {
                    CollectedStarCount = 0;
                }

                LastTimeCollectedStar = Time.time;

                break;
            // The cannon hides the sprite, snaps the player to the cannon's centre and stores it
            // for DragMoveCannon.
            case "pfCannon":
                curState = PlayerState.STATE_CANNON;
				goPlayer.renderer.enabled = false;
                goCurCannon = trigger.gameObject;
                JumpReset();
                setPosition(trigger.gameObject.transform.position.x, trigger.gameObject.transform.position.y);
                break;

			// Hazards kill unless _Global.bInvincible is set. The death reason and sound are
			// recorded only on the first hit, and tick then raises bDead.
			case "baddie":
			case "spikes":
			case "pfBuzzSaw":
			case "pfSpikes":
			case "pfSpikeH":
			case "pfSpikeV":
			case "pfSpikeX":
			case "pfFire":
			case "pfFireMove":
                if(!_Global.bInvincible){
				if(curState != PlayerState.STATE_DEAD){
	                strDeadReason = type;
                    SoundManger.StopSound();
                    SoundManger.PlaySound(SoundManger.AC_UPSET);
				}
                Play("glide");
                curState = PlayerState.STATE_DEAD;
                }
                break;
            // DeadZone kills regardless of invincibility.
            case "DeadZone":
				if(curState != PlayerState.STATE_DEAD){
	                strDeadReason = type;
                    SoundManger.StopSound();
                    SoundManger.PlaySound(SoundManger.AC_UPSET);
				}
                Play("glide");
                curState = PlayerState.STATE_DEAD;
                break;
            // The exit tweens the sprite toward (1000,1000). UpdateTeleport mirrors each step into
            // x and y, and CompleteTeleport runs at the end. The START state blocks any further
            // trigger handling meanwhile.
            case "pfExit":
                bExit = true;

                Hashtable h = new Hashtable();
                h.Add("x", 1000);
                h.Add("y", 1000);
                h.Add("speed", 90);
                h.Add("onupdate", "UpdateTeleport");
                h.Add("oncomplete", "CompleteTeleport");
                h.Add("onupdatetarget", goPlayer.gameObject);
                h.Add("easetype", "easeOutSine");
                iTween.MoveTo(goPlayer.gameObject, h);

                goPlayer.renderer.enabled = false;

                SoundManger.PlaySound(SoundManger.AC_YIPEE);
                curState = PlayerState.STATE_TELEPORTING;
                stateTeleport = TeleportState.STATE_START;
				
                
				Instantiate(goExitSparkle, trigger.transform.position, Quaternion.identity);
				
                break;
            default:
                break;
        }
		
		// Wormhole names have the form pfWormHole_<id>_<end>. The partner has the same id and the
		// other end, so "pfWormHole_3_1" finds "pfWormHole_3_2". This runs only in READY, so
		// arriving in the partner does not trigger a return trip.
		if(stateTeleport == TeleportState.STATE_READY && type.StartsWith("pfWormHole")){
			
			String[] s = type.Split('_');
            int n = 0;
            if (s[2] == "1")
            {
                n = 2;
            }
            else
            {
                n = 1;
            }

            GameObject go = GameObject.Find("pfWormHole_" + s[1] + "_" + n);
            if (go != null)
            {
                Hashtable h = new Hashtable();
                h.Add("x", go.transform.position.x);
                h.Add("y", go.transform.position.y);
                h.Add("speed", _Global.TELEPORT_VEL);
                h.Add("onupdate", "UpdateTeleport");
                h.Add("oncomplete", "CompleteTeleport");
                h.Add("onupdatetarget", goPlayer.gameObject);
                h.Add("easetype", "easeOutSine");
                iTween.MoveTo(goPlayer.gameObject, h);

                goPlayer.renderer.enabled = false;

                curState = PlayerState.STATE_TELEPORTING;
                stateTeleport = TeleportState.STATE_START;

                JumpReset();
            }
		}
    }

    /// <summary>
    /// Copies the tweened transform into x and y so the logical position stays in step with the
    /// sprite.
    /// </summary>
    void UpdateTeleport()
    {
        setPosition(goPlayer.gameObject.transform.position.x, goPlayer.gameObject.transform.position.y);
    }
    /// <summary>
    /// Marks the teleport finished and resumes falling with the sprite visible. The wormhole guard
    /// re-arms only in OnTriggerExit.
    /// </summary>
    void CompleteTeleport()
    {
        stateTeleport = TeleportState.STATE_END;
        curState = PlayerState.STATE_FALLING;
        goPlayer.renderer.enabled = true;
    }

    public void OnTriggerExit(Collider trigger)
    {
		if(stateTeleport == TeleportState.STATE_END && trigger.gameObject.name.StartsWith("pfWormHole")){
			stateTeleport = TeleportState.STATE_READY;
		}
    }

    public void OnCollisionEnter(Collision collision)
    {
    }


    /// <summary>
    /// Sparkle completion callback: it detaches itself and deactivates the sparkle's whole
    /// hierarchy.
    /// </summary>
    void SparkleFinish(tk2dAnimatedSprite sprite, int n)
    {
        sprite.animationCompleteDelegate = null;
        sprite.gameObject.SetActiveRecursively(false);
    }

    void ResetStats()
    {
		nJumps = 0;
		nStars = 0;
    }
	
	void OnDestroy(){
	}
}
