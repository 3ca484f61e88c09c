/*
 * Drives a third-person player character each frame. It reads the keyboard, the mouse, on-screen
 * buttons and the virtualJoystick and touchRotation values, turns them into smoothed speeds and
 * flags, and mirrors those flags into Animator parameters. Update runs the input handling and then
 * a set of Wait* polls; these watch the current state tag on Animator layers 0 and 2 to finish
 * actions that span many frames, such as cover, step-over, pick-up, slide, roll, heal and hit.
 * FixedUpdate adds gravity forces to the Rigidbody, and LateUpdate turns the body toward the
 * camera. Private flags such as processCharRotation, wasFalling, isPassingOver and wasHealing are
 * shared by these methods and act as locks that canInteract, WeaponCheck and HandleInput check.
 * Weapon, inventory, camera and GUI work goes to the referenced TPSA_* components.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.Advertisements.Android;

public class TPSA_PlayerController : MonoBehaviour 
{
	/* Public variables *************************************/	
	public CapsuleCollider PCollider;
	public TPSA_AimController AimController;
	public TPSA_IKArmSolver IKArmSolverLeft;
	public TPSA_IKArmSolver IKArmSolverRight;
	public TPSA_WeaponController PWController;
	public TPSA_PlayerCamera PCamera;
	public TPSA_PlayerInventory PInventory;	
	public Animator PAnimator;
	public GameObject RagDoll;	
	public LayerMask WalkableLayer;
	public LayerMask Default;
	public GameObject next;
	public GameObject prev;
	public GameObject fireDisabled;
	/// <summary>
	/// Smoothed forward/backward speed built by ApplySpeed and sent to the Animator as
	/// VerticalSpeed. It also sets the body's turn speed, the extra gravity in FixedUpdate, and
	/// whether Space slides or rolls.
	/// </summary>
	public float CurrentSpeed;
	public float CurrentHorizontalSpeed;
	/// <summary>
	/// Eased toward touchRotation.xRot at 10% of the gap per frame. Above 0.1 in either direction
	/// it can enable turning on the spot (CanTurn).
	/// </summary>
	public float TurnRate;
	/// <summary>
	/// Written to the Animator's Weapon integer when interaction is allowed. Aiming, melee use and
	/// weapon holding all require a value above 0.
	/// </summary>
	public int WeaponId;
	public float Health = 100.0f;
	public float MaxHealth = 100.0f;
	public float GravityForce = 70.0f;
	public bool IsDead;	
	public bool IsAimed; 
	public bool IsAimedInCover;
	public bool IsCrouched;
	public bool CanTurn;
	public bool CanPickup;	
	public bool IsHoldingWeapon;
	public bool IsShooting;
	public bool IsReloading;
	public bool IsGrounded;
	public bool IsAttacking;
	public bool IsHealing;	
	public bool UseMelee;
	public bool IsInCover;
	public bool IsHoldingGrenade;
	public bool IsPushing;
	public bool IsClimbingLadder;
	/// <summary>
	/// Lets HandleInput enter aim-from-cover without any aim input.
	/// </summary>
	public bool ForceAimForTesting;
	public bool ForceSpeedUp;
	public static bool hitted;
	public LineRenderer PredictionLine;
	/// <summary>
	/// When false, Update zeroes the Animator's movement floats and returns before any input.
	/// FixedUpdate and LateUpdate also stop doing work.
	/// </summary>
	public bool CanControll = true;
	/* Private variables ************************************/
	private Transform PTransform;	
	private Rigidbody PRigidBody;
	/// <summary>
	/// Set by WaitStepOver once the Jump-tagged state plays. While it is set, FixedUpdate holds
	/// back gravity until 65% of that animation, so the vault is not pulled down early.
	/// </summary>
	private bool startedJump;	
	/// <summary>
	/// True from the moment an obstacle is accepted until StepOverEnd passes 60% of the jump
	/// animation. It blocks aiming, pushing, interaction and weapon holding.
	/// </summary>
	private bool isPassingOver;	
	private bool isRolling;	
	private bool RollingStarted;	
	private bool isPickingObject;
	/// <summary>
	/// Latched true on the first frame in the air and cleared only once the Land-tagged state is
	/// reached. Until then canInteract returns false and aiming is refused.
	/// </summary>
	private bool wasFalling;
	/// <summary>
	/// Guards Heal against repeats and marks the first part of the heal animation, so that
	/// UseBandage runs once per heal.
	/// </summary>
	private bool wasHealing;
	/// <summary>
	/// Set by Uncover and cleared by WaitUncover. While set, LimitCoverMovement does no edge
	/// checks.
	/// </summary>
	private bool wasUncovering;	
	private TPSA_PickObject objectToPickup;	
	private float lastShootTime;	
	/// <summary>
	/// Collider height saved in Start. Slide and step-over shrink the collider to 0.15 and compare
	/// against this value to know when to restore it.
	/// </summary>
	private float oldColliderHeight;	
	/// <summary>
	/// World Y that ApplyJumpHeight eases the body toward during a step-over, worked out in
	/// checkOrPassOverObstacle.
	/// </summary>
	private float jumpHeight;	
	private bool landed;
	/// <summary>
	/// True while LimitCoverMovement finds no wall on one side, meaning the player is at the edge
	/// of the cover. A standing player can only aim out of cover here.
	/// </summary>
	private bool reachCoverLimit;
	private bool isSliding;
	private bool climbingLadder;
	/// <summary>
	/// True for 0.19 s after aiming starts from cover. During that time HandleInput keeps IsAimed
	/// false.
	/// </summary>
	private bool isAimingTransitionInCover;
	/// <summary>
	/// Hit from the last Cover raycast. waitAimInCoverEnd reuses its normal to face the wall again
	/// after aiming.
	/// </summary>
	private RaycastHit coverHit;	
	private float currentVerticalInput;
	private float currentHorizontalInput;
	/// <summary>
	/// IK look-at weight, eased each OnAnimatorIK call toward 0 or toward 0.51.
	/// </summary>
	private float lookWeight;
	/// <summary>
	/// Set on the first push and never cleared. From then on, every frame that checkPush finds no
	/// push turns rotation processing back on.
	/// </summary>
	private bool wasPushing;	
	private TPSA_PushObject pushObject;
	/* Animator HashTags ************************************/
	private int NoWeaponHashTag = Animator.StringToHash("NoWeapon");
	private int PickObjectHashTag = Animator.StringToHash("PickObject");
	private int JumpHashTag = Animator.StringToHash("Jump");
	private int FallHashTag = Animator.StringToHash("Fall");
	private int LandHashTag = Animator.StringToHash("Land");
	private int RollHashTag = Animator.StringToHash("Roll");
	private int SlideHashTag = Animator.StringToHash("Slide");
	private int HealHashTag = Animator.StringToHash("Heal");
	private int StartCoverHashTag = Animator.StringToHash("StartCover");	
	private int CoverHashTag = Animator.StringToHash("Cover");
	private int HitHashTag = Animator.StringToHash("Hit");
	private int GrenadeHashTag = Animator.StringToHash("Grenade");		
	private int AttackHashTag = Animator.StringToHash("Attack");
	private int ReloadHashTag = Animator.StringToHash("Reload");
	public Button reloadButton;
	public Button sitButton;
	public Button actionButton;
	public Button runButton;
	public Button aimButton;
	public Slider hpBar;
	public Image interactImage;
	public Image fireImage;
	public Image aimImage;
	/// <summary>
	/// One-frame flags set by the action and reload buttons. HandleInput reads them like a key
	/// press, and the end of Update clears them.
	/// </summary>
	bool eKey;
	bool rKey;
	private int LadderHashTag = Animator.StringToHash("Ladder");
	/* Private variables *************************************/	
	private string jumpType = string.Empty;	
	private Vector3 oldColliderVector = Vector3.zero;	
	/// <summary>
	/// Gate for ProcessCharacterRotation. Cover, pushing, slides and step-overs switch it off so
	/// the body keeps facing a surface, and the matching end steps switch it back on.
	/// </summary>
	private bool processCharRotation = true;
	private bool run;
	/// <summary>
	/// Static toggle flipped by the aim button. Start resets it, since a static value outlives this
	/// component.
	/// </summary>
	public static bool aim;
	/// <summary>
	/// Held true between Shoot and NotToDO. While it stays set, HandleInput keeps firing at the
	/// weapon's ShootTimeout rate.
	/// </summary>
	public bool fire;
	private bool wasCrouched;
	/// <summary>
	/// Position saved when aiming from cover starts. waitAimInCoverEnd moves the player back here.
	/// </summary>
	private Vector3 coverPositionBeforeAim;
	/// <summary>
	/// Ray origins above the character's feet, used for obstacle, cover and push checks. They are
	/// rebuilt by setPlayerPoints before each use because the player moves.
	/// </summary>
	private Vector3 pTop = Vector3.zero, pMiddle = Vector3.zero, pDown = Vector3.zero;
	/// <summary>
	/// Grenade launch velocity in units per second, recomputed each frame while a grenade is held.
	/// It is exposed through GetStartingVelocity.
	/// </summary>
	private Vector3 startingVelocity = Vector3.zero;
	/// <summary>
	/// Fraction of one second of physics steps that the grenade arc should take (see
	/// GetTrajectoryVelocity). It is kept between 0.1 and 1.5.
	/// </summary>
	private float lob = 0.75f;

    private static UnityAction br;
    /********************************************************/	
    void Start()
	{
		// The collider's starting center and height are captured here so waitSlide can restore the
		// exact shape after shrinking it.
		if( PCollider != null )
		{
			oldColliderVector = PCollider.center;
			oldColliderHeight = PCollider.height;
		}
		if( PRigidBody == null )
			PRigidBody = this.GetComponent<Rigidbody>();
		PTransform = this.transform;
		PredictionLine.SetWidth(0.2f, 0.2f);
		startingVelocity = PTransform.position;
		// Each button only flips or sets a flag. The flags take effect the next time ApplySpeed or
		// HandleInput reads them.
		sitButton.onClick.AddListener(() =>
		{
			IsCrouched = !IsCrouched;
		});
		actionButton.onClick.AddListener(() =>
		{
			eKey = true;
		});
		reloadButton.onClick.AddListener(() =>
		{
			rKey = true;
		});

        runButton.onClick.AddListener(() =>
        {
            run = !run;
        });

        aimButton.onClick.AddListener(() =>
        {
            aim = !aim;
        });

        // The interaction and aim icons are taken from the buttons' own Image components,
        // replacing any inspector value.
        interactImage = actionButton.GetComponent<Image>();
        aimImage = aimButton.GetComponent<Image>();
		aim = false;
		hitted = false;
		
		
	}
	
	/********************************************************/
	void Awake()
	{
		if( AimController == null )
			AimController = this.gameObject.GetComponent<TPSA_AimController>();
		if( PAnimator == null )
			PAnimator = this.gameObject.GetComponent<Animator>();
	   // Awake runs before Start, so the transform and the three ray origins are ready before any
	   // other callback. Example: scale 1 at y 0 gives pTop y 3, pMiddle y 2 and pDown y 0.5.
	   PTransform = this.transform;
		float characterHeight = PTransform.lossyScale.y ;
		float centerMargin =  characterHeight / 2;

		Vector3 topMargin = new Vector3(0, characterHeight + 1, 0);
		Vector3 downMargin = new Vector3(0, 0.5f, 0);
		Vector3 middleMargin = new Vector3(0, centerMargin + 0.5f, 0);
		
		this.pTop =( PTransform.position + Vector3.up + topMargin);
		this.pMiddle = ( PTransform.position + Vector3.up + middleMargin);
		this.pDown = ( PTransform.position + Vector3.up - downMargin);
		
	}
	
	/********************************************************/
	void Update ()
	{
		
		// Forces the Player tag back each frame, so code that looks this object up by tag can find
		// it.
		if (this.gameObject.tag != "Player")
		{
			this.gameObject.tag = "Player";
			
		}
		hpBar.value = Health;
		// End of game drops aiming before the rest of the frame. HandleInput, which runs later in
		// the same frame, sets it again from the aim flag.
		if(GameObject.Find("GameManager").GetComponent<GameManager>().isGameWon == true || GameObject.Find("GameManager").GetComponent<GameManager>().isGameOver == true)
		{
			IsAimed = false;
		}


		if(Health <= 0)
            Die();		

		if (Health <= 0)
			IsDead = true;
			
		// Once dead, camera control is turned off and the whole update stops, so no Animator
		// parameter changes after death.
		if( IsDead )
		{
			PCamera.CanControll = false;
			return;
		}
		
		// Only the Animator floats are zeroed. CurrentSpeed and the other fields keep their values
		// and take effect again when control returns.
		if( !CanControll )
		{
			PAnimator.SetFloat("VerticalSpeed", 0);
			PAnimator.SetFloat("HorizontalSpeed", 0);
			PAnimator.SetFloat("TurnRate", 0);
			PAnimator.SetBool("Turn", false);			
			return;
		}	

		// ApplySpeed runs before HandleInput, so the slide, roll and turn checks in HandleInput
		// use this frame's smoothed speeds.
		ApplySpeed();
		
		WeaponCheck();			
		
		if( CanControll )
			HandleInput();
			
		// The polls run after input. An action requested this frame is picked up only once the
		// Animator has entered its tagged state, usually on a later frame.
		WaitStartCover ();
		WaitPickObject ();
		WaitStepOver();
		WaitUncover();
		waitSlide();
		waitRoll();
		WaitHeal();
		WaitHit ();
			
		/* Set animation statuses */	
		if(PAnimator.GetBool ("Aim") != IsAimed)
			PAnimator.SetBool("Aim", IsAimed);		
		// Like Aim just above, each Animator bool is written only when it differs from its flag,
		// which avoids setting unchanged parameters every frame.
		if(PAnimator.GetBool ("CoverAim") != IsAimedInCover)
			PAnimator.SetBool("CoverAim", IsAimedInCover);			
		if(PAnimator.GetBool ("Grenade") != IsHoldingGrenade)
			PAnimator.SetBool("Grenade", IsHoldingGrenade);
		if(PAnimator.GetBool ("Push") != IsPushing)
			PAnimator.SetBool("Push", IsPushing);
		if( PAnimator.GetBool ("UseLadder") != climbingLadder)
			PAnimator.SetBool("UseLadder", climbingLadder);
		if(PAnimator.GetBool("InLadder") != IsClimbingLadder)
			PAnimator.SetBool("InLadder", IsClimbingLadder);
			
		/* Set up the grenade predictiong path */		
		if( IsHoldingGrenade )
		{
			// While a grenade is held, the prediction line is switched on and rebuilt each frame
			// from the camera's LookAt point toward AimTarget.
			if( PredictionLine.enabled == false )
				PredictionLine.enabled = true;
				
			startingVelocity = GetTrajectoryVelocity
			(
				PCamera.LookAt.position, 
				PCamera.AimTarget.position, 
				lob, 
				new Vector3(0, -9.8f, 0)
			);	
			
			// The clamp runs after the velocity is computed, so it affects only later frames.
			lob= Mathf.Clamp(lob, 0.1f, 1.5f);
			UpdatePredictionLine ();
	
			
		}
		else if( PredictionLine.enabled == true )
		{
			PredictionLine.enabled = false;
		}
		
		if(PAnimator.GetBool ("Turn") != CanTurn)
			PAnimator.SetBool("Turn", CanTurn);
		
		// Grounding uses a 0.22-radius capsule on WalkableLayer, from the collider center to 0.98
		// below its bottom. It runs after HandleInput, so this frame's input used last frame's
		// result.
		IsGrounded = checkIsGrounded ();
				
		// Aiming normally or from cover both switch on the aim controller and the camera's aim
		// mode.
		if(IsAimed || IsAimedInCover)			
			this.AimController.Active = true;
		else			
			this.AimController.Active = false;
		
		// The left-arm IK solver follows IsHoldingWeapon, as decided by WeaponCheck earlier this
		// frame.
		if( IKArmSolverLeft != null )
			IKArmSolverLeft.IsActive = IsHoldingWeapon;
		
		if( PCamera != null )
		{
			if(IsAimed || IsAimedInCover)
				PCamera.IsAimed = true;					
			else			
				PCamera.IsAimed = false;
				
			PCamera.IsCrouched = IsCrouched;
			
		}
		
		// Cover edge limits, pushing and ladder state are updated after the Animator flags are
		// written, so their effects show on the next frame.
		LimitCoverMovement ();
		
		checkPush();
		updateClimbing();
		

        // The button flags are cleared here so that each click counts as a single key press.
        eKey = false;
		rKey = false;
		
	}
	
	/********************************************************/
	void LateUpdate () 
	{
		// Rotation runs after animation, so the slerp toward the camera is applied on top of the
		// animated pose.
		if( !IsDead && CanControll && PCamera != null && this.processCharRotation == true )
			ProcessCharacterRotation();		
			

	}
	

	
	/********************************************************/
	bool checkIsGrounded()
	{
		/* Check if the player is grounded*/
		
		return Physics.CheckCapsule(PCollider.bounds.center, new Vector3(PCollider.bounds.center.x, PCollider.bounds.min.y - 0.98f, PCollider.bounds.center.z), 0.22f, WalkableLayer);
	}
	
	/********************************************************/
	void setPlayerPoints()
	{
		// Same layout as in Awake, but measured from the current position.
		float characterHeight = PTransform.lossyScale.y ;
		float centerMargin =  characterHeight / 2;

		Vector3 topMargin = new Vector3(0, characterHeight + 1, 0);
		Vector3 downMargin = new Vector3(0, 0.5f, 0);
		Vector3 middleMargin = new Vector3(0, centerMargin + 0.5f, 0);
		
		this.pTop =( PTransform.position + Vector3.up + topMargin);
		this.pMiddle = ( PTransform.position + Vector3.up + middleMargin);
		this.pDown = ( PTransform.position + Vector3.up - downMargin);
	}
	
	/********************************************************/
	void FixedUpdate()
	{
		// Physics stops for a dead or uncontrolled player, so the Rigidbody gets no gravity force
		// from this script.
		if(IsDead || !CanControll)
			return;
		
		if( startedJump)
		{
			if(currentStateInfoTag(0) == JumpHashTag)
			{
				// During a step-over jump, gravity is held back until the jump animation is past
				// 65%. ApplyJumpHeight lifts the body during the first 10%.
				float nTime = currentAnimationTime(0);
				
				if( nTime > 0.65f  )
				{
					ApplyGravity();	
				}
			}		
			else
			{
				// Leaving the Jump-tagged state ends the jump window, and normal gravity resumes
				// on the next step.
				startedJump = false;
			}
		}
		else if( !IsGrounded )
		{
			// In the air, gravity is applied and the fall and land states are tracked. On the
			// ground, FallLand still runs so a landing can be finished.
			ApplyGravity();	
			FallLand();
		}
		else
		{
			FallLand();
		}
		
		// Extra gravity pass whenever the player is not in the jump window, is moving forward and
		// is not in a slide state. In the air this doubles the downward push for that step.
		if( !startedJump && CurrentSpeed > 0 && currentStateInfoTag(0) != SlideHashTag)
			ApplyGravity();			
		
		
		 
	}
	
	/********************************************************/
	void OnAnimatorIK(int layerIndex)
	{
		
		// Look weight fades toward 0 when pushing or in cover, unless both IsAimed and
		// IsAimedInCover are true. Example: with deltaTime 0.02, each call closes 4% of the
		// remaining gap.
		if((IsPushing || IsInCover) && (IsAimed == false || IsAimedInCover == false))
		{
			lookWeight = Mathf.Lerp(lookWeight, 0.0f, Time.deltaTime * 2);			
			PAnimator.SetLookAtWeight(lookWeight);
		}
		else
		{
			
			// Otherwise the head eases toward 0.51 weight and looks at the camera's AimTarget.
			lookWeight =  Mathf.Lerp(lookWeight, 0.51f, Time.deltaTime * 2);
			PAnimator.SetLookAtWeight(lookWeight);
			PAnimator.SetLookAtPosition(PCamera.AimTarget.position);
		}

		
		
		// While pushing, both hands are pinned to the push object's hand transforms. Only the
		// right hand also follows its rotation.
		if(this.IsPushing && this.pushObject != null)
		{
			
			PAnimator.SetIKPosition(AvatarIKGoal.LeftHand, this.pushObject.LeftHandPosition.position);
			PAnimator.SetIKPositionWeight( AvatarIKGoal.LeftHand, 1.0f);
			
			PAnimator.SetIKPosition(AvatarIKGoal.RightHand, this.pushObject.RightHandPosition.position);
            PAnimator.SetIKRotation(AvatarIKGoal.RightHand, this.pushObject.RightHandPosition.rotation);
            PAnimator.SetIKPositionWeight(AvatarIKGoal.RightHand, 1.0f);
            PAnimator.SetIKRotationWeight(AvatarIKGoal.RightHand, 1F);
            
		}
		
		GrabLadder();
	}	
	
	/********************************************************/
	void ProcessCharacterRotation()
	{
		// PTransform is set in Awake, so this guard matters only if rotation runs before Awake.
		if( PTransform == null )
			return;		
		
		Quaternion temp = Quaternion.identity;
		
		if( IsAimed )
		{
			// Combat aim
			temp = new Quaternion(PTransform.rotation.x, PCamera.MCamera.rotation.y, PTransform.rotation.z, PCamera.MCamera.rotation.w);
			// The target quaternion takes the character's x and z components and the camera's y
			// and w components, so it follows the camera's heading. With a rate of 28 × deltaTime,
			// it closes about half the gap per frame at 0.02 s.
			PTransform.rotation  = Quaternion.Slerp(PTransform.rotation ,temp, Time.deltaTime * 28);
		
		}
		else
		{
			// Without aiming, the body turns toward the camera only while there is stick input, so
			// a still player keeps its facing.
			if( currentHorizontalInput != 0 || currentVerticalInput != 0 )
			{				
				// sx is the absolute forward speed, or the absolute sideways speed when the
				// forward speed is exactly 0. Example: CurrentSpeed −1 and deltaTime 0.02 give a
				// slerp rate of 0.02 × (4.5 + 1) = 0.11.
				float sx = 0;
				
				if( CurrentSpeed < 0)
				{
					sx = -CurrentSpeed;
				}
				else
				if( CurrentSpeed > 0)
				{
					sx = CurrentSpeed;
				}
				else				
				{				
					if( CurrentHorizontalSpeed < 0)
					{
						sx = -CurrentHorizontalSpeed;
					}
					else
					if( CurrentHorizontalSpeed > 0)
					{
						sx = CurrentHorizontalSpeed;		
					}

					if( CurrentSpeed > 0.7)
					{
						sx = sx + 7;	
					}
				}
				
				temp = new Quaternion(PTransform.rotation.x, PCamera.MCamera.rotation.y, PTransform.rotation.z, PCamera.MCamera.rotation.w);
	            PTransform.rotation = Quaternion.Slerp(PTransform.rotation, temp, (Time.deltaTime * (4.5f + sx)));
			}

			
		}
	}
	
	/********************************************************/
	void ApplySpeed()
	{
		// Caps per mode: middle mouse ±0.5; aiming while running −1 to 100; aiming while walking
		// ±0.5; running −1 to 1.5; otherwise −1 to 0.5.
		bool incrementSpeed = false;		
		float moveCap = 0.5f;
		float negCap = -1;
		
		if(Input.GetMouseButton(2))
        {
            incrementSpeed = false;
            moveCap = 0.5f;
			negCap = -0.5f;
		}
		else if( IsAimed)
		{
			if( Input.GetKey(KeyCode.LeftShift) || run == true)
			{
				moveCap = 100.0f;
				negCap = -1f;
				
			}
			else
			{
				negCap = -0.5f;
				moveCap = 0.5f;
			}
		}
		else if( Input.GetKey(KeyCode.LeftShift) || run == true)
		{
				// Play Animation faster!
				incrementSpeed = true;		
				// Running lifts the forward cap to 1.5. This is the only mode that can reach the
				// 1.3 speed HandleInput needs for a slide.
				moveCap = 1.5f;
				negCap = -1;
		}
		
		
		// Stick values are scaled by 2.5 before clamping. Example: vertical 1 gives 2.5, clamped
		// to 0.5 when walking or 1.5 when running.
		float vInput = virtualJoystick.vertical * 2.5f;
		currentVerticalInput = vInput;
        float hInput = virtualJoystick.horizontal * 2.5f;
        currentHorizontalInput = hInput;
		
		
		// The raw scaled inputs are kept in currentVerticalInput and currentHorizontalInput for
		// rotation and evade side. Only the copies used for speed are clamped.
		if( vInput != 0 )			
		vInput = Mathf.Clamp(vInput, negCap, moveCap);
		
		if( hInput != 0 )			
		hInput = Mathf.Clamp(hInput, negCap, moveCap);				
		
		// When turning in place (CanTurn), forward speed jumps straight to the input. Otherwise it
		// is smoothed.
		if( !CanTurn )
		{
			if( vInput != 0 )
			{	
				// Running straight ahead above 0.1 eases toward the 1.5 cap at only 1.6% per
				// frame, which gives a gradual sprint build-up.
				if( incrementSpeed && CurrentHorizontalSpeed == 0 && CurrentSpeed > 0.1f)
				{
                    CurrentSpeed = Mathf.Lerp(CurrentSpeed, moveCap, 0.016f); 
				}
				else
				{
					// Normal easing closes 9% of the gap per frame. Example: from 0 toward 0.5
					// gives 0.045, then about 0.086.
					CurrentSpeed = Mathf.Lerp(CurrentSpeed, vInput, 0.09f); 
				}
					
			}
			else 
			if( CurrentSpeed < -0.01f || CurrentSpeed > 0.01f )
			{
				// With no input, speed decays by 9% per frame and snaps to exactly 0 inside ±0.01.
				// Several checks rely on speed being exactly 0.
				CurrentSpeed = Mathf.Lerp(CurrentSpeed, 0, 0.09f); 
			}
			else 
				CurrentSpeed = 0;
		}
		else
			CurrentSpeed = vInput;
			
			
		// Sideways speed uses the same 9% easing and the ±0.01 snap, but there is no turn-in-place
		// shortcut.
		if( hInput != 0 )
		{			
			CurrentHorizontalSpeed = Mathf.Lerp(CurrentHorizontalSpeed, hInput, 0.09f); 
		}		
		else
		if( CurrentHorizontalSpeed < -0.01f || CurrentHorizontalSpeed > 0.01f )
		{
			CurrentHorizontalSpeed = Mathf.Lerp(CurrentHorizontalSpeed, 0, 0.09f); 
		}
		else 
			CurrentHorizontalSpeed = 0;
		
		
	
		PAnimator.SetFloat("VerticalSpeed", CurrentSpeed);
		PAnimator.SetFloat("HorizontalSpeed", CurrentHorizontalSpeed);
		
        // TurnRate closes 10% of the gap to touchRotation.xRot each frame and feeds both the
        // Animator and the CanTurn decision.
        TurnRate = Mathf.Lerp(TurnRate, touchRotation.xRot, 0.1f);
		PAnimator.SetFloat("TurnRate", TurnRate);	
		
        // Crouch is pushed here as well as in Cover, so both the sit button and the C key reach
        // the Animator.
        if (PAnimator.GetBool("Crouch") != IsCrouched)
            PAnimator.SetBool("Crouch", IsCrouched);		
    }
	
	/********************************************************/
	void ApplyGravity()
	{		
		/* Apply the force down */
		if(currentStateInfoTag(0) == FallHashTag)
		{
			// In the Fall state the force also carries forward momentum. Example: GravityForce 70
			// and CurrentSpeed 0.5 give (vx × 70, −70, 105), applied once in world space and once
			// in local space.
			Vector3 downFall = new Vector3(PRigidBody.velocity.x, -1, CurrentSpeed * 3);
			
			PRigidBody.AddForce( downFall * GravityForce );
			PRigidBody.AddRelativeForce( downFall * GravityForce );
		}
		else
		{
			// Outside Fall, a straight −GravityForce world force is applied, plus a local one
			// while moving forward.
			Vector3 downFall = new Vector3(0, -1, 0);
			
			PRigidBody.AddForce( downFall * GravityForce );
			if(CurrentSpeed > 0)
				PRigidBody.AddRelativeForce( downFall * GravityForce );
		}
	}
	
	/********************************************************/
	void FallLand()
	{
		
		// Rolling, sliding and climbing a ladder do not count as falling, even without ground
		// under the feet.
		bool falling = false;
		
		if(!IsGrounded && currentStateInfoTag(0) != RollHashTag && currentStateInfoTag(0) != SlideHashTag && !(IsClimbingLadder) )
		{
				landed = false;
				
				falling = true;
		}
			
		// wasFalling is latched here and stays set after the feet touch the ground, until the Land
		// state is reached.
		if(falling && !wasFalling)
		{
			this.wasFalling = true;
		}		
		
		if(PAnimator.GetBool ("Fall") != falling)
			PAnimator.SetBool("Fall", falling );
			
		// Land is requested only once per fall, using the landed flag and the current Animator
		// value.
		if( wasFalling && IsGrounded )
		{
			
			if( !landed && !PAnimator.GetBool("Land"))
			{
				
				landed = true;
				PAnimator.SetBool("Land", true);	
			}
			
			// Reaching the Land-tagged state ends the fall and lifts the interaction lock.
			if(currentStateInfoTag(0) == LandHashTag)
			{				
				
				
				PAnimator.SetBool("Land", false);
				this.wasFalling = false;
			}
		}
		
	}
	
	/********************************************************/
	void HandleInput()
	{
		// Guard for callers other than Update, which already returns before this point when dead.
		if( IsDead )
			return;
		
		// Aiming needs the aim toggle, a weapon, ground under the feet and no fall, vault, slide,
		// roll, reload or heal in progress. Failing any of these clears both aim and grenade hold.
		if(aim && WeaponId > 0 && !wasFalling  && IsGrounded && !isPassingOver && !isSliding && currentStateInfoTag(0) != RollHashTag && !isRolling && !IsReloading && currentStateInfoTag(2) != HealHashTag)
		{					
			// In cover, normal aim stays off unless aim-from-cover is active and its 0.19 s
			// transition has ended.
			if( (currentStateInfoTag(0) == CoverHashTag && !IsAimedInCover) || isAimingTransitionInCover)
			{				
				IsAimed = false;
			}
			else
			if( PWController.CurrentSelectedWeapon != null && PWController.CurrentSelectedWeapon.BulletType != TPSA_BulletType.Type.Melee) 
			{
				// The scope switches on only if IsAimed was already true from an earlier frame, so
				// it starts one frame after aim.
				if( PWController.CurrentSelectedWeapon.UseScope && IsAimed )
				{
					this.PWController.ActivateScope = true;
				}
				// A grenade weapon never aims. It sets IsHoldingGrenade instead, which shows the
				// prediction line.
				if(PWController.CurrentSelectedWeapon.BulletType == TPSA_BulletType.Type.Grenade)
				{
					this.IsAimed = false;
					IsHoldingGrenade = true;
				}
				else
				{
					this.IsHoldingGrenade = false;
					IsAimed = true;
				}
			}
			else
			{
				IsHoldingGrenade = false;
				IsAimed = false;
			}
				
		}
		else
		{
			IsAimed = false;
			IsHoldingGrenade = false;
		}
		
		if(canInteract() &&  Input.GetKeyDown(KeyCode.C))		
		{
			IsCrouched = !IsCrouched;
		}

		
		// Grenades count as melee here, so their throw goes through the attack branch below, not
		// the firing branch.
		if(WeaponId > 0 && this.PWController.CurrentSelectedWeapon != null &&  
			(PWController.CurrentSelectedWeapon.BulletType == TPSA_BulletType.Type.Melee || PWController.CurrentSelectedWeapon.BulletType == TPSA_BulletType.Type.Grenade))
			UseMelee = true;
		else
		UseMelee = false;
		
		// Firing needs aim, the fire flag, enough distance from the target (ReachMinimumDistance
		// false) and no roll or heal state.
		if( IsAimed && !this.PWController.ReachMinimumDistance && fire && currentStateInfoTag(0) != RollHashTag && currentStateInfoTag(2) != HealHashTag)
		{
			if(PWController.CurrentSelectedWeapon.BulletsLeft > 0)
			{
				// lastShootTime stores the next time a shot is allowed. Example: a shot at 10.0
				// with ShootTimeout 0.2 blocks shots until after 10.2.
				if(lastShootTime < Time.time)
				{
					lastShootTime = Time.time + PWController.CurrentSelectedWeapon.ShootTimeout;				
					PWController.WhileShooting();
					IsShooting = true;
				}
			}
			else
			{
				// With an empty magazine, a reload starts if bullet boxes remain. Otherwise the
				// weapon controller is still called with the trigger held.
				IsShooting = false;
				if(PWController.CurrentSelectedWeapon.BulletBoxCount > 0 && !IsReloading)
				{
					this.ReloadWeapon();
				}
				else
					PWController.WhileShooting();
			}
			
				
		}
		else
		{
			IsShooting = false;
			
			// Without aiming, holding fire with a melee weapon keeps IsAttacking true. A grenade
			// weapon instead throws at most once per ShootTimeout and not while already in the
			// Grenade state.
			if(!(IsAimed) &&  PWController.CurrentSelectedWeapon != null && UseMelee && fire)
			{
				if( PWController.CurrentSelectedWeapon.BulletType == TPSA_BulletType.Type.Grenade )
				{
					if(lastShootTime < Time.time && IsHoldingGrenade )
					{						
						
						// The throw itself happens 0.09 s later in waitThrowGrenade, giving the
						// animation a head start.
						if(currentStateInfoTag(0) != GrenadeHashTag)
						{
							lastShootTime = Time.time + PWController.CurrentSelectedWeapon.ShootTimeout;
							IsAttacking = true;
							StartCoroutine( waitThrowGrenade() );
						}
					}
					else					
					{
						IsAttacking = false;
					}
				}
				else
					IsAttacking = true;
			}
			else
			{
				IsAttacking = false;
			}
		}
		
		if(PAnimator.GetBool("UseMelee") != UseMelee)
			PAnimator.SetBool("UseMelee", UseMelee);
			
		// While a grenade is held, the Shoot bool follows IsAttacking, so the throw animation uses
		// the same parameter as gunfire.
		if(IsHoldingGrenade)
		{
			if(PAnimator.GetBool("Shoot") != IsAttacking)
				PAnimator.SetBool("Shoot", IsAttacking);
		}
		else
		{
			if(PAnimator.GetBool("Shoot") != IsShooting)
				PAnimator.SetBool("Shoot", IsShooting);
		}
		
		if(PAnimator.GetBool("Attack") != IsAttacking)
			PAnimator.SetBool("Attack", IsAttacking);
		
		if(PAnimator.GetBool("Heal") != IsHealing)
			PAnimator.SetBool("Heal", IsHealing);
		
		if(Input.GetKeyDown(KeyCode.Alpha1))
		{
			this.PWController.SelectPrevWeapon();
		}
		
		if(Input.GetKeyDown(KeyCode.Alpha2))
		{
			this.PWController.SelectNextWeapon();
		}
		
		// E or the action button picks up when pickup is possible, and the same press below also
		// tries a step-over.
		if( CanPickup)
		{
			if(Input.GetKeyDown(KeyCode.E) || eKey == true)
			{
				if(canInteract() )
				{
					PickObject();
				}
			}
		}
		// Controller UI
		if (CanPickup == false)
		{
			// The interaction icon is only switched off here. Other code must switch it on when
			// CanPickup becomes true.
			interactImage.enabled = false;
		}

		/* Step over */
		if(Input.GetKeyDown(KeyCode.E) || eKey == true)
		{
			// The same press tries a step-over first. The ladder is tried only when no step-over
			// was started.
			if(canInteract() )
			{
				/* Step over action for short fences - short heights  */
				stepOver();
				
				// stepOver leaves isPassingOver false when no marked obstacle was accepted.
				if( !isPassingOver )
				{
					climbLadder();
				}
				
			}
		}
		
		if(Input.GetKeyDown(KeyCode.X))
		{
			if(canInteract() )
			{
				Cover ();
			}
		}
		
		if(Input.GetKeyDown(KeyCode.R) || rKey == true)
		{
			if(canInteract() )
			{	
				ReloadWeapon();
			}
		}				

		// Cover handling runs every frame while IsInCover is true. It manages aiming from cover,
		// leaving cover, and evading at the edges.
		if( IsInCover )
		{
	
			
			/* Shoot from whitin the cover */
			if( (Input.GetMouseButton(1) || aim || ForceAimForTesting) &&
				this.PWController.CurrentSelectedWeapon != null && this.PWController.CurrentSelectedWeapon.BulletType != TPSA_BulletType.Type.Melee)
			{
					// A standing player can aim only at a cover edge, while a crouched player can
					// aim anywhere along the cover.
					bool canBeFired = true;
					if(!IsCrouched && !reachCoverLimit)
						canBeFired = false;
					
					
					
					if(canBeFired)
					{						
						// The first aiming frame saves the crouch state and position and starts
						// the 0.19 s transition that re-enables rotation.
						if( !IsAimedInCover )
						{
							this.wasCrouched = IsCrouched;
							this.coverPositionBeforeAim = PTransform.position;
							
							this.isAimingTransitionInCover = true;
							this.StartCoroutine( waitAimInCoverStart() );
						}
						
						IsAimedInCover = true;
						// Aiming from cover always stands the player up. The saved crouch state is
						// restored when aiming ends.
						IsCrouched = false;
					}
			}
			else
			{
				
				if(IsAimedInCover)
				{
					// Leaving aim restores crouch and, after 0.28 s, moves the player back to the
					// saved spot facing the wall.
					IsCrouched = wasCrouched;
					this.StartCoroutine( waitAimInCoverEnd() );
				}
				
				IsAimedInCover = false;
				// This runs every frame in cover without aim, which keeps body rotation off so the
				// player stays facing the wall.
				this.processCharRotation = false;
				
			}

			/* Uncover action */
			if(Input.GetKeyDown(KeyCode.S) || virtualJoystick.vertical < -1)
			{
				// S or pulling the stick below −1 (raw, before the 2.5 scale) leaves cover without
				// an evade.
				Uncover(false);
			}
			
			/* Uncover reaching left and right side limit - outside cover */
			if(reachCoverLimit == true)
			{
				// At an edge while moving sideways, forward input leaves cover and Space evades.
				// Only one of the two can fire in this branch; when standing still, both are
				// checked.
				if(CurrentHorizontalSpeed != 0)
				{			
					if(Input.GetKeyDown(KeyCode.W) || virtualJoystick.vertical > 1)
					{
						Uncover(false);
					}
					else
					if(Input.GetKeyDown(KeyCode.Space))
					{							
						Uncover(true);
					}
				}
				else
				{
					if(Input.GetKeyDown(KeyCode.W) || virtualJoystick.vertical > 1)
					{
						Uncover(false);
					}					
					if(Input.GetKeyDown(KeyCode.Space))
					{							
						Uncover(true);
					}
				}	
			}	
	
			
		} // If is in cover
		
		
		/* Get bandage to heal */
		if(Input.GetKeyDown(KeyCode.G) )
		{
			// G starts a heal only when interaction is allowed; Heal checks health and bandages
			// itself.
			if(canInteract() )
			{
				Heal();
			}
		}
		
		if(Input.GetKeyDown(KeyCode.Space) )
		{
            if(canInteract() )
            {
                // Space slides only at 1.3 speed or more, straight ahead; otherwise it rolls. A
                // slide is therefore only possible while running.
                if (CurrentSpeed >= 1.3f && CurrentHorizontalSpeed == 0)
                {
                    slide();
                }
                else
                {
                    roll();
                }
            }
		}	

		if( !IsAimed )
        {
            // Turning on the spot is allowed only when not aimed, when TurnRate is outside ±0.1,
            // when not attacking, and when both speeds are exactly 0.
            if (TurnRate > 0.1f || TurnRate < -0.1f)
            {
                if (!IsAttacking && CurrentSpeed == 0 && CurrentHorizontalSpeed == 0)
				{
					CanTurn = true;
				}
				else
				{
					CanTurn = false;	
				}	
			}
			else
			{
				CanTurn = false;
			}	
		}
		else
		{
			CanTurn = false;
		}
		
	}
	
	
	/********************************************************/
	IEnumerator waitAimInCoverStart( float time = 0.19f )
	{
		yield return new WaitForSeconds(time);	
		// After the delay, normal aim is allowed again and the body may turn with the camera.
		isAimingTransitionInCover = false;
		
		this.processCharRotation = true;
	}
	
	
	/********************************************************/
	IEnumerator waitAimInCoverEnd( float time = 0.28f )
	{		
		yield return new WaitForSeconds(time);
		
		// Uses the coverHit saved by the last Cover call, so the player snaps back to that wall's
		// facing.
		PTransform.position = coverPositionBeforeAim;
		PTransform.forward = -coverHit.normal;
	}
	
	/********************************************************/
	void Cover()
	{
		// Entering cover again while already in cover does nothing, so the first wall hit stays in
		// coverHit.
		if(IsInCover == true)
			return;
			
		setPlayerPoints();		
		// Cover needs a surface within 0.5 ahead of the feet ray. Without one nothing changes.
		if(Physics.Raycast(pDown, PTransform.forward, out coverHit, 0.5f))
		{
			
			// The middle ray keeps no hit, so the feet hit's normal is used for facing.
			if(!Physics.Raycast(pMiddle, PTransform.forward, 0.5f))
			{
				// When the middle ray finds nothing, the cover is low and the player crouches.
				this.IsCrouched = true;
			}

			// Facing is set opposite the surface normal, and rotation is locked so the camera does
			// not turn the player away from the wall.
			PTransform.forward = -coverHit.normal;
			this.processCharRotation = false;
			IsInCover = true;
			this.reachCoverLimit = false;
			// StartCover is a one-shot request that WaitStartCover clears once its state plays.
			// InCover stays set until Uncover.
			PAnimator.SetBool("Crouch", IsCrouched);
			PAnimator.SetBool("StartCover", true);
			PAnimator.SetBool("InCover", true);			
			PAnimator.SetInteger("EvadeSide", 0);
		}
		
	}
	
	
	/********************************************************/
	void Uncover(bool Evade)
	{
		
		if(IsInCover == false)
			return;
			
		// wasUncovering keeps LimitCoverMovement from locking movement while the exit animation
		// plays.
		this.wasUncovering = true;
		IsInCover = false;
		
		// Evade side comes from the raw horizontal input with a 0.1 dead zone: right gives 1, left
		// gives −1, otherwise 0 for a plain exit.
		int evadeSide = 0;
		if(Evade)
		{
			if( currentHorizontalInput > 0.1f)
			{
				evadeSide = 1;
			}					
			else
			if( currentHorizontalInput < -0.1f)
			{
				evadeSide = -1;
			}
		}
        PAnimator.SetInteger("EvadeSide", evadeSide);
		PAnimator.SetBool("InCover", false);
	
		
	}
	
	/********************************************************/
	void WaitStartCover()
	{
		
		if(IsInCover == false || IsDead)		
			return;
			
		// While StartCover plays, VerticalSpeed is damped to 0 over a long damp time, and the
		// StartCover bool is cleared so the state is not entered again.
		if(StartCoverHashTag == currentStateInfoTag (0))
		{
			/* Use transition until animation will show idle to prevent player from stopping the movement. */
			PAnimator.SetFloat("VerticalSpeed", 0, 5, Time.deltaTime);

			
			if(PAnimator.GetBool("StartCover"))	
				PAnimator.SetBool("StartCover", false);
			
		}		
	}
	
	
	/********************************************************/
	void WaitUncover()
	{
		
		if(IsInCover == true || wasUncovering == false || IsDead)		
			return;
			
		// Once back in a Cover-tagged state past 15%, the exit is treated as done and body
		// rotation is turned back on.
		if(CoverHashTag == currentStateInfoTag (0))
		{				
			float animationTime = currentAnimationTime(0);			
			
			if(animationTime > 0.15f)			
			{
				this.wasUncovering = false;
				this.processCharRotation = true;
			}
		}		
	}
	
	
	/********************************************************/
	void LimitCoverMovement()
	{
		
		if(IsInCover == false ||  wasUncovering == true)		
			return;
			
		// Side probes start 0.9 to the left and right and 0.8 up, and cast forward 1.0. A miss
		// means the wall ends on that side.
		Vector3 rayRight = PTransform.position + (PTransform.right*0.9f);		
		rayRight.y += 0.8f;
		
		Vector3 rayLeft = PTransform.position + (-PTransform.right*0.9f);		
		rayLeft.y += 0.8f;
		
		
		RaycastHit hitCenter;
		bool movementLocked = false;
		
		if(!Physics.Raycast(rayRight, PTransform.forward, out hitCenter, 1.0f))		
		{
			movementLocked = true;
			
			PAnimator.SetFloat("HorizontalSpeed", 0, 1, Time.deltaTime);
			PAnimator.SetInteger("CoverSide", 1);		
			
			// At the right edge, movement stays locked unless the player is already moving left
			// (below −0.05), away from the edge.
			if(CurrentHorizontalSpeed < -0.05f)
			{
				movementLocked = false;
			}
							
		}

		// The left probe runs second, so when both miss, CoverSide ends at −1.
		if(!Physics.Raycast(rayLeft, PTransform.forward, out hitCenter, 1.0f))		
		{
			movementLocked = true;
			
			PAnimator.SetFloat("HorizontalSpeed", 0, 1, Time.deltaTime);
			PAnimator.SetInteger("CoverSide", -1);				
			
			if(CurrentHorizontalSpeed > 0.05f)
			{
				movementLocked = false;
			}
			
		}
		
		// The middle probe moves the player forward at 1.2 units per second when the wall hit is
		// more than 2.878 from the player's origin.
		this.setPlayerPoints();		
		if(Physics.Raycast(pMiddle, PTransform.forward, out hitCenter, 1.7f) )
		{
			
				Debug.DrawRay(pMiddle, PTransform.forward, Color.yellow);
			
				/* Upper side */			
			float dist = Vector3.Distance(PTransform.position, hitCenter.point);
			
			if(dist > 2.878f)
			{

				PTransform.Translate(new Vector3(0, 0, 1.2f) * Time.deltaTime);
				
			}	
		}
		
		// CoverSide returns to 0 whenever neither edge locks movement.
		if(!movementLocked)
		{
			PAnimator.SetInteger("CoverSide", 0);
		}
		
		
		// The edge result drives both aiming from cover and the edge exits in HandleInput.
		this.reachCoverLimit = movementLocked;
	}
	
	
	/********************************************************/
	public void ReloadWeapon()
	{
		
		if(IsReloading )
			return;
			
		
		// Only magazine weapons reload. Melee, grenade and rocket launcher types, and a missing
		// weapon, return without change.
		if( this.PWController.CurrentSelectedWeapon == null || this.PWController.CurrentSelectedWeapon.BulletType == TPSA_BulletType.Type.Melee ||  this.PWController.CurrentSelectedWeapon.BulletType == TPSA_BulletType.Type.Grenade || PWController.CurrentSelectedWeapon.BulletType == TPSA_BulletType.Type.RocketLauncher)
			return;
			
		
		// A full magazine does nothing.
		if(PWController.CurrentSelectedWeapon.BulletsLeft >= PWController.CurrentSelectedWeapon.MaxBullets)
			return;
			
				
		// Ammo comes from the inventory's bullet box for this weapon's id. A missing or empty box
		// stops the reload.
		TPSA_InventoryItem weaponBox = PInventory.GetInventoryItemByType(TPSA_Object.Type.BulletBox, PWController.CurrentSelectedWeapon.WeaponId);
		
		if(weaponBox == null || weaponBox.Qtd <= 0)
			return;

		// IsReloading is set before the animation starts and cleared only by waitReload. It blocks
		// aiming, interaction and weapon holding until then.
		IsReloading = true;
			
		PAnimator.SetBool("Reload", true);


        if (PWController.CurrentSelectedWeapon.ReloadSound != null)
		TPSA_Utils.PlaySoundAtPosition(PWController.CurrentSelectedWeapon.ReloadSound, PWController.CurrentSelectedWeapon.MuzzleFlashPosition.transform.position, 0.6f, PWController.CurrentSelectedWeapon.MuzzleFlashPosition, 1);
		
		// The ammo is transferred only when the reload animation ends, in waitReload.
		StartCoroutine( waitReload() );
		
	}
	
	/********************************************************/
	IEnumerator waitReload()
	{
		bool waitReload = true;
		
		// Polls every 0.1 s rather than every frame. It keeps polling until layer 2 has played its
		// Reload-tagged state past 15% and is in a transition.
		while(waitReload)
		{
			if( currentStateInfoTag(2) == ReloadHashTag)
			{
				
				// The Reload bool is cleared once its state is entered, so the animation plays
				// only once.
				if(PAnimator.GetBool("Reload"))
					PAnimator.SetBool("Reload", false);	
					
				if(PAnimator.GetCurrentAnimatorStateInfo(2).normalizedTime > 0.15f && PAnimator.IsInTransition(2))
				{
					waitReload = false;
				}
			}
			
			if(waitReload)
				yield return new WaitForSeconds(0.1f);
		}
		
		// The weapon controller refills only after the animation, and IsReloading is released
		// right after.
		PWController.WhileReloading();
		IsReloading = false;
	}
	
	/********************************************************/
	IEnumerator waitThrowGrenade()
	{		
		yield return new WaitForSeconds(0.09f);
		ThrowGrenade();
	}
	
	/********************************************************/
	void ThrowGrenade()
	{
		PWController.WhileShooting();
	}
	

	
	/********************************************************/
	public Vector3 GetStartingVelocity()
	{
		// Returns the velocity from the last frame a grenade was held, or the value set in Start
		// before that.
		return startingVelocity;
	}
	
	/********************************************************/
	void UpdatePredictionLine()
	{		
		// Each vertex is one physics step. Example: with fixedDeltaTime 0.02, 180 steps cover 3.6
		// s of flight.
		PredictionLine.SetVertexCount(180);
		Vector3 lastPosition = PCamera.LookAt.position;
		
		for (int i=0; i<180; i++) 
		{
			Vector3 progress = GetTrajectoryPoint
			(
				PCamera.LookAt.position, 
				startingVelocity, 
				i, 
				1,
				new Vector3(0, -9.8f, 0)
			);
			
			Vector3 rayDirection = progress - lastPosition;
			rayDirection.Normalize();
			
			// Each segment between neighbouring steps is raycast, so the line stops at the first
			// surface the arc would cross.
			float dist = Vector3.Distance(progress, lastPosition);
			
			RaycastHit hit;
			
			if (Physics.Raycast(lastPosition, rayDirection, out hit, dist)) 
			{
				PredictionLine.SetPosition(i, hit.point);
				// The vertex count keeps the hit point just written at index i, so the line ends
				// at the hit.
				PredictionLine.SetVertexCount(i + 1);
				break;
			}

			
			// A segment without a hit adds its end point and becomes the start of the next
			// segment.
			lastPosition = progress;
			PredictionLine.SetPosition(i, progress);
		}
	}
	
	/********************************************************/
	Vector3 GetTargetPosition()
	{
		// Point 1.8 above and 2.8 along world Z from the camera's AimTarget.
		return new Vector3(PCamera.AimTarget.position.x, PCamera.AimTarget.position.y + 1.8f, PCamera.AimTarget.position.z + 2.8f);
	}
	
	
	/********************************************************/
	Vector3 GetTrajectoryPoint( Vector3 startingPosition, Vector3 initialVelocity, float timestep, float lob, Vector3 gravity)
	{
		// Velocity and Gravity are given per second, but Unity's physics is 
		// calculated in fixed timesteps, so we have to scale our values
		float physicsFPS = Time.fixedDeltaTime;
		Vector3 velocityPerPhysicsFrame = initialVelocity * physicsFPS;
		Vector3 gravityPerPhysicsFrame = gravity * physicsFPS * physicsFPS;
		// This is a step-by-step sum in which velocity picks up gravity before each move. Example:
		// dt 0.02, v (0, 5, 10), n 50 gives a horizontal shift of 10 and a vertical shift of 5 −
		// 2550 × 0.00392 / 2 ≈ 0.002.
		return startingPosition + timestep * velocityPerPhysicsFrame + (timestep * timestep + timestep) * gravityPerPhysicsFrame / 2f;
	}
	
	/********************************************************/
	public static Vector3 GetTrajectoryVelocity( Vector3 startingPosition, Vector3 targetPosition, float lob, Vector3 gravity)
	{
		// Lob defines how high off the ground the latest part of the trajectory should be. 
		// 1 would mean the highest part of the ball's arc can be as high as the ball was thrown from.
		// 0 would mean on a perfectly flat surface the ball travels in a straight line.
		float physicsFPS = Time.fixedDeltaTime;
		float physicsMaxTimesteps = Mathf.Ceil(1f / physicsFPS);
		// The flight lasts lob times one second of physics steps. Example: dt 0.02 gives 50 steps,
		// and lob 0.75 gives 37.5.
		float totalTimesteps = lob * physicsMaxTimesteps;
		Vector3 gravityPerPhysicsFrame = (physicsFPS * physicsFPS) * gravity;
		Vector3 target = targetPosition;
		Vector3 origin = startingPosition;
		// Inverts GetTrajectoryPoint: the gap to the target, minus the gravity drop after T steps,
		// divided by T. Example: a target 10 ahead at the same height with T 37.5 gives about (0,
		// 0.0755, 0.267) per step.
		Vector3 velocity = ((origin + (totalTimesteps * totalTimesteps + totalTimesteps) 
								* gravityPerPhysicsFrame / 2f) - target) * -1 / totalTimesteps;
		// Dividing by dt turns the per-step value into units per second. The example becomes about
		// (0, 3.77, 13.3).
		velocity /= physicsFPS;
		return velocity;
	}

		
	/********************************************************/
	void checkPush()
	{
		
		// No push check while vaulting, in cover, airborne, aiming or attacking, so IsPushing
		// keeps its last value then.
		if( this.isPassingOver || IsInCover || !IsGrounded || IsAimed || IsAimedInCover || IsAttacking)
			return;
			
		
		RaycastHit hit;	
		TPSA_PushObject temPushObject = null;
		this.setPlayerPoints();
		// A push needs forward speed above 0.4 and a surface within 1 of the middle ray, even
		// though the ray reaches 1.8.
		if(Physics.Raycast(pMiddle, PTransform.forward, out hit, 1.8f ) && CurrentSpeed > 0.4f )
		{
			
			if(hit.collider == null)
				return;

			if(hit.distance > 1)
				return;

			
			if(CurrentSpeed > 0.4f)
			{
				
				GameObject gam = hit.collider.gameObject;

				if(gam == null)
					return;
				
				// Only colliders carrying TPSA_PushObject are pushed. Any other hit clears
				// IsPushing.
				temPushObject = hit.collider.gameObject.GetComponent<TPSA_PushObject>();
				
				if(temPushObject != null)
				{
					/* Slide the object when physics can't work */
					if(PRigidBody.velocity.magnitude <= 0.9f)
					{
						// When the player's own body moves slowly (speed 0.9 or less), its
						// velocity is copied onto the object's parent Rigidbody.
						temPushObject.ParentRigidbody.velocity = PRigidBody.velocity;
					}					
					
					// Facing is set opposite the hit surface and rotation is locked for the whole
					// push.
					PTransform.forward = -hit.normal;					
				
						this.processCharRotation = false;
						IsPushing = true;
						this.wasPushing = true;
				}
				else
				{
					IsPushing = false;					
				}
				
			}
			else
			{
				IsPushing = false;
			}

		}
		else
		{
			IsPushing = false;
		}
		
		// After the first push, every frame without a push turns rotation processing back on.
		if(wasPushing == true && IsPushing == false)
		{
			this.processCharRotation = true;
		}

		if(IsPushing && temPushObject != null)
		{
			
			// On the first frame of a push, the player snaps to one unit in front of the object
			// along the object's forward axis, keeping the player's own height.
			if(pushObject == null)
			{
				this.pushObject = temPushObject;
				
				Vector3 force = this.pushObject.transform.position+ this.pushObject.transform.forward;
				
				PTransform.position = new Vector3(force.x, PTransform.position.y, force.z);
			}
		}
		else
		{
			if(pushObject != null)
			{
				this.pushObject = null;					
			}
		}
	}
	
	/********************************************************/
	void climbLadder()
	{
	}
	
	/********************************************************/
	void updateClimbing()
	{
		// The ladder request is cleared once the Ladder-tagged state is reached, like other
		// one-shot Animator bools here.
		if(climbingLadder && currentStateInfoTag(0) == LadderHashTag)
		{
			climbingLadder = false;
		}
		
	}
	
	/********************************************************/
	void ClimbLockHands(int side)
	{
	}
	
	/********************************************************/
	void GrabLadder()
	{
	}

	/********************************************************/
	void OnDrawGizmos()
	{
	}
	
	/********************************************************/
	void slide()
	{
		// A slide cannot start during another slide, a roll, or cover.
		if(isSliding || isRolling || IsInCover == true)
			return;
			
		isSliding = true;
		
		PAnimator.SetBool("Slide", isSliding);
	}
	
	/********************************************************/
	void waitSlide()
	{
		// Past 10% of the Slide state, the request bool is cleared. Between 10% and 75% the
		// collider is shrunk; after 75% it is restored.
		if(currentStateInfoTag(0) == SlideHashTag && currentAnimationTime(0) > 0.1f )
		{
			PAnimator.SetBool("Slide", false);
			
			if(currentAnimationTime(0) > 0.75f )
			{
				isSliding = false;
				
				// The height comparison makes the restore run once: the look-at point goes back up
				// 2.5 and the collider shape saved in Start returns.
				if(PCollider.height != oldColliderHeight)
				{
					PCamera.LookAt.position = new Vector3(PCamera.LookAt.position.x, PCamera.LookAt.position.y + 2.5f, PCamera.LookAt.position.z);
					
					PCollider.height = oldColliderHeight;
					PCollider.center = oldColliderVector;				
					this.processCharRotation = true;
				}
			}
			else				
			{	
				// The shrink also runs once: height 0.15, center lowered to 0, look-at point
				// lowered 2.5, and rotation locked.
				if(PCollider.height == oldColliderHeight)
				{
					this.processCharRotation = false;
					PCollider.height = 0.15f;
					PCollider.center = new Vector3(PCollider.center.x, 0, PCollider.center.z);
					PCamera.LookAt.position = new Vector3(PCamera.LookAt.position.x, PCamera.LookAt.position.y - 2.5f, PCamera.LookAt.position.z);
				}
			}		
		} 		
	}
	
	/********************************************************/
	void roll()
	{
		
		// Rolls read the raw stick, not the 2.5-scaled value used for speed.
		if(isRolling || IsInCover == true)
			return;
		
		float vInput = virtualJoystick.vertical;
        float hInput = virtualJoystick.horizontal;

        if ( vInput < 0)
		{
			return; // Can't roll backwards
		}
		
		// Roll sides: left and forward −2, left only −1, right and forward 2, right only 1, none
		// 0. A sideways roll also drops aim and weapon hold.
		int evadeSide = 0;		
		isRolling = true;
		RollingStarted = this.isRolling;
			
		if( hInput != 0)
		{
			IsAimed = false;
			IsHoldingWeapon = false;
			
			if(hInput < 0)
			{
				
				
				if(vInput > 0)
				{
					evadeSide = -2;
				}
				else
				{
					evadeSide = -1;
				}
			}
			else
			if( hInput > 0)
			{
				
				if(vInput > 0)
				{
					evadeSide = 2;
				}
				else
				{
					evadeSide = 1;
				}
			}
		}
		
		// Rolling always leaves cover, without the InCover Animator bool or the exit bookkeeping
		// that Uncover does.
		IsInCover = false;
		
		
		PAnimator.SetInteger("RollSide", evadeSide);
		PAnimator.SetBool("Roll", isRolling);
			
	}
	
	/********************************************************/
	void waitRoll()
	{
		// The Roll request is cleared once its tagged state plays. RollingStarted stays true until
		// then so WeaponCheck keeps the weapon lowered.
		if(isRolling && currentStateInfoTag(0) == RollHashTag)
		{
			isRolling = false;
			PAnimator.SetBool("Roll", isRolling);
				
			RollingStarted = false;
		}
		else
		if( isRolling )
		{
			RollingStarted = true;
		}
	}

	/********************************************************/
	void stepOver()
	{
		if(isPassingOver)
			return;
			
		// The obstacle check also sets jumpType, jumpHeight and the player's facing when it
		// accepts an obstacle.
		bool has = checkOrPassOverObstacle ();
				
		if(!has)			
			return;
			
		this.processCharRotation = false;
		isPassingOver = has;
		// The Animator bool named after the jump type starts the matching vault. WaitStepOver
		// clears it once the Jump state plays.
		PAnimator.SetBool (jumpType, has);
		IsInCover = false;
	
	}
	
	/********************************************************/
	bool checkOrPassOverObstacle()
	{		
		if(isPassingOver == true)
			return false;
			
		RaycastHit hit;
		float rayDistance = 1.0f;
				
		float characterHeight = PTransform.lossyScale.y ;

		this.setPlayerPoints();
		
		// Only a TPSA_JumpObject hit within 1.0 of the feet ray counts. Anything else rejects the
		// step-over.
		if(Physics.Raycast(pDown, PTransform.forward, out hit, rayDistance))
		{
			if(hit.collider == null)
				return false;
				
			TPSA_JumpObject jumpObject = hit.transform.GetComponent<TPSA_JumpObject>();
			
			if(jumpObject == null)
				return false; // Not tagged
				
			// The enum value's name is used directly as jumpType and as an Animator bool, so the
			// enum names must match the Animator parameters.
			string jumpName = Enum.GetName(typeof(TPSA_Jump.Type), jumpObject.JumpType);
				
			if(jumpName.Length > 1)
			{
				
				// Target height is the player's y plus half the player's scale minus half the
				// obstacle's scale. Example: both scales 1 at y 0 give 0, so a JumpOver aims for y
				// 0.8.
				jumpHeight = characterHeight / 2;				
				Transform objTransform = hit.transform;
				float obstacleHalfHeight = objTransform.lossyScale.y / 2;
		
				jumpHeight = jumpHeight - obstacleHalfHeight;
				jumpHeight = PTransform.position.y + jumpHeight;
				
				jumpType = jumpName;				
						
				
				// JumpOver and StepUp need a clear middle ray (a low obstacle). JumpWall needs the
				// middle ray blocked and the top ray clear.
				bool hasMiddle = Physics.Raycast(pMiddle, PTransform.forward, rayDistance);
				
				if(!hasMiddle && jumpType == "JumpOver")
				{
					jumpHeight += 0.8f;
					PTransform.forward = -hit.normal;	
					
					return true;
				}
				else
				if(!hasMiddle && jumpType == "StepUp")
				{	
					// StepUp adds 0.2 and JumpWall adds 4.6 to the target height, and each faces
					// the hit surface before returning true.
					jumpHeight += 0.2f;	
					PTransform.forward = -hit.normal;
					return true;						
				}
				
				bool hasTop = Physics.Raycast(pTop, PTransform.forward, rayDistance);
				
				if(!hasTop && hasMiddle && jumpType == "JumpWall")
				{
					jumpHeight += 4.6f;		

					PTransform.forward = -hit.normal;
					return true;
				}
			}
			
		}
		
		return false;
		
	}
	
	/********************************************************/
	void WaitStepOver()
	{
		
		// All step-over progress is driven from the Jump-tagged state on layer 0, once per Update.
		if(currentStateInfoTag(0) == JumpHashTag)
		{
			ApplyJumpHeight();
			
			if(!startedJump)
			{
				// For StepUp and JumpWall the gravity window in FixedUpdate starts only after the
				// animation time is above 0. Other types start it at once.
				if(jumpType == "StepUp" || jumpType == "JumpWall")
				{
					float nTime = currentAnimationTime(0);
					
					if(nTime > 0)
					{
						startedJump = true;
					}
				}
				else
					startedJump = true;
			}
			
			// The vault bool is cleared every frame the Jump state plays, so the vault does not
			// start again.
			isPassingOver = true;
			PAnimator.SetBool (jumpType, false);
			StepOverEnd ();
		}
		
	}
	
	/********************************************************/
	void ApplyJumpHeight()
	{		
		float nTime = currentAnimationTime(0);
		
		// The lift runs only in the first 10% of the animation: 2% of the gap per frame for a wall
		// and 9% for others.
		if(nTime > 0F && nTime < 0.1F)
		{
			Vector3 restTo = new Vector3(PTransform.position.x, this.jumpHeight, PTransform.position.z);
			
			if(jumpType == "JumpWall")
				PTransform.position = Vector3.Lerp(PTransform.position, restTo , 0.02f);
			else
				PTransform.position = Vector3.Lerp(PTransform.position, restTo , 0.09f);
		}
	}
	
	/********************************************************/
	void StepOverEnd()
	{
		if(currentStateInfoTag(0) == JumpHashTag)
		{
			float nTime = currentAnimationTime(0);
			
			// During 0–30% the collider is 0.15 tall so the body passes over the obstacle. After
			// 60% the saved height, rotation and interaction return.
			if(nTime > 0F && nTime < 0.3F)
			{
				PCollider.height = 0.15f;
			}
			
			if(nTime > 0.6F)
			{
				if(isPassingOver)
				{
					isPassingOver = false;
				}
				PCollider.height = oldColliderHeight;
				this.processCharRotation = true;
				
			}			
		}
	}
	
	/********************************************************/
	public void SetPickObject( TPSA_PickObject obj)
	{
	
		// Ignored during a pick-up animation, so the item being picked cannot be swapped. A null
		// argument leaves the current target.
		if( isPickingObject )
			return;
	
		if( obj != null)
		{		
			this.objectToPickup = obj;
		}
	}
	
	/********************************************************/
	void PickObject()
	{
		
		if(CanPickup == false)
			return;
			
		string pick = "Down";
		
		if(objectToPickup != null )
		{
			// The bool name is "Pick" plus the TPSA_PickPosition name. WaitPickObject clears
			// PickDown, PickMiddle and PickUp once the state plays.
			pick = Enum.GetName(typeof(TPSA_PickPosition.Position), objectToPickup.PickPosition);
			if( !PAnimator.GetBool("Pick" + pick) )
				PAnimator.SetBool("Pick" + pick, true);
		}
		
	}
	
	/********************************************************/
	void WaitPickObject()
	{
	
		if(currentStateInfoTag(0) == PickObjectHashTag)
		{
			isPickingObject = true;
			// All three pick bools are cleared on entering the state, whichever one started it.
			PAnimator.SetBool("PickDown", false);
			PAnimator.SetBool("PickMiddle", false);
			PAnimator.SetBool("PickUp", false);
			
			PickUpEnd ();
		}
		else
		if(isPickingObject)
		{
			
			isPickingObject = false;

		}
		
	}
	
	/********************************************************/
	void PickUpEnd()
	{	
		
		// The item is taken once the PickObject state passes 42%. Clearing objectToPickup
		// afterwards keeps it from being taken twice.
		if(this.currentStateInfoTag(0) == PickObjectHashTag && this.currentAnimationTime(0) > 0.42f)	
		{
			
			if(objectToPickup != null  && objectToPickup.ShowPickupMessage == true)
			{				
				TPSA_PlayerGUI.Instance.ShowPickupObject(objectToPickup.Texture, objectToPickup.Name);				
			}
			
			if(objectToPickup != null && objectToPickup.Type == TPSA_Object.Type.Weapon)
			{				
				
				// A picked weapon replaces the active one: all weapons are deactivated first, then
				// the new id is taken and recorded in the inventory.
				PWController.DeactivateAllWeapons();
				PWController.PickUpWeapon (objectToPickup.Id);
				PInventory.AddWeapon(objectToPickup.Id, objectToPickup.Description, objectToPickup.Texture, string.Empty );
				Destroy (objectToPickup.gameObject);
				
			}
			else
			if( objectToPickup != null )
			{
				if( objectToPickup.Type == TPSA_Object.Type.BulletBox)
				{
					
					// A bullet box is stored under the id of a weapon with the matching bullet
					// type. With no such weapon it is not stored, but it is still destroyed below.
					TPSA_WeaponConfig weap = PWController.SelectWeaponByType( objectToPickup.BulletType );
					
					if(weap != null)
					{						
						PInventory.AddItem(
							objectToPickup.Name, 
							weap.WeaponId, 
							TPSA_Object.Type.BulletBox, 
							objectToPickup.Description, 
							objectToPickup.Quantity, 
							objectToPickup.Texture,
							true
						);		
						
					}

				}
				else
				{
					PInventory.AddItem(
						objectToPickup.Name, 
						objectToPickup.Id, 
						objectToPickup.Type, 
						objectToPickup.Description, 
						objectToPickup.Quantity, 
						objectToPickup.Texture,
						true
					);					
				}
				
				Destroy (objectToPickup.gameObject);
			}
			
			// Pickup ends here. Something outside this method must call SetPickObject and set
			// CanPickup true again.
			CanPickup = false;
			objectToPickup = null;
		}
		
	}

	/********************************************************/
	public void Heal()
	{
		// Heal refuses at full health, while a heal is running, or with no bandage of id 0 left.
		if(Health >= MaxHealth)
			return;
			
		if(this.wasHealing)
			return;
			
			TPSA_InventoryItem bandage = PInventory.GetInventoryItemByType(TPSA_Object.Type.Bandage, 0);
			
			if(bandage == null || bandage.Qtd <= 0)
				return;
				
			// IsHealing becomes the Heal Animator bool in HandleInput. WaitHeal clears it once the
			// layer 2 Heal state plays.
			this.wasHealing = true;
			IsHealing = true;
	}
	
	/********************************************************/
	void WaitHeal()
	{
		if(currentStateInfoTag(2) == HealHashTag)
		{
			
			IsHealing = false;
			float nTime = currentAnimationTime(2);
			
			// Before 53% wasHealing is held true. After that the bandage is used once, and
			// wasHealing is cleared so later frames do nothing.
			if(nTime > 0.53f )
			{
				
				if( wasHealing == true )
					UseBandage();
				
				wasHealing = false;
			}
			else
			{
				wasHealing = true;
			}
			
		}
	}
	
	/********************************************************/
	void UseBandage()
	{
		TPSA_InventoryItem bandage = PInventory.GetInventoryItemByType(TPSA_Object.Type.Bandage, 0);
		
		if(bandage == null || bandage.Qtd <= 0)
			return;
			
		
		// A bandage restores half of MaxHealth, capped at the maximum. Example: MaxHealth 100
		// takes Health 30 to 80, and Health 70 to 100.
		Health +=  MaxHealth / 2;
		
		if(Health > MaxHealth)
			Health = MaxHealth;
		
		// Quantity −1 removes one bandage.
		PInventory.UseItem(bandage.Name, bandage.Id, bandage.Type, -1);
		
	}
	
	/********************************************************/
	void WeaponCheck()
	{
		
		/* Set the animator with the specific weapons - nore than one can make it lag */
		
		if(!canInteract() || currentStateInfoTag(0) == RollHashTag || currentStateInfoTag(0) == SlideHashTag || IsReloading || IsPushing)
		{
			// The Animator's weapon pose drops to 0 whenever interaction is blocked, or during a
			// roll, slide, reload or push.
			PAnimator.SetInteger("Weapon", 0);
		}
		else			
		if(PAnimator.GetInteger ("Weapon") != WeaponId)
			PAnimator.SetInteger("Weapon", WeaponId);


		
		
		// Holding a weapon for arm IK needs a weapon, a layer 1 state not tagged NoWeapon, ground
		// under the feet, and no pick, vault, fall, reload, push, heal or roll.
		if( WeaponId > 0 && currentStateInfoTag(1) != NoWeaponHashTag && (!isPickingObject && !isPassingOver && !wasFalling && !IsReloading && !IsPushing && IsGrounded && !wasHealing && (currentStateInfoTag(2) != HealHashTag && !RollingStarted && currentStateInfoTag(0) != RollHashTag && currentStateInfoTag(0) != SlideHashTag)))
		{			
			// Weapons without a LeftHandIK target never count as held.
			if(PWController.CurrentSelectedWeapon != null && PWController.CurrentSelectedWeapon.LeftHandIK != null)
            {
                IsHoldingWeapon = true;
            }
            else
                IsHoldingWeapon = false;
		}
		else
		{
			IsHoldingWeapon = false;
		}
		
		// CantAim mirrors the weapon controller's minimum-distance flag, which also blocks firing
		// in HandleInput.
		if(PAnimator.GetBool("CantAim") != PWController.ReachMinimumDistance)		
			PAnimator.SetBool("CantAim", PWController.ReachMinimumDistance);	

		// The next and previous weapon buttons are shown only when there is more than one weapon.
		if(PWController.HowManyWeaponsPlayerHas() > 1)
        {
            next.SetActive(true);
        }
        else
        {
            next.SetActive(false);
        }
            
        if (PWController.HowManyWeaponsPlayerHas() > 1)
        {
            prev.SetActive(true);
        }
        else
        {
            prev.SetActive(false);
        }

        // With at least one weapon, the aim icon and the GameManager's obj1Done image are shown,
        // and the fire icon follows the aim toggle.
        if (PWController.HowManyWeaponsPlayerHas() > 0)
        {
            aimImage.enabled = true;
            GameObject.Find("GameManager").GetComponent<GameManager>().obj1Done.enabled = true;
            if (aim == true)
            {
                fireImage.enabled = true;
            }
            else
            {
                fireImage.enabled = false;
            }
        }
            
        else
        {
            aimImage.enabled = false;
            fireDisabled.SetActive(false);
            GameObject.Find("GameManager").GetComponent<GameManager>().obj1Done.enabled = false;
        }



    }
	
	/********************************************************/
	bool canInteract()
	{
		
		// Central gate for C, E, X, R, G, Space, the Weapon pose and pickup. It is false during
		// any pick, vault, fall, heal, slide or reload, or in the air.
		if(IsDead)
			return false;
			
		if(isPickingObject || isPassingOver || wasFalling || !IsGrounded || wasHealing || IsHealing || isSliding || IsReloading)
			return false;
			
		if(currentStateInfoTag(0) == PickObjectHashTag || currentStateInfoTag (2) == HealHashTag)
			return false;
			
		return true;
	}
	
	/********************************************************/
	int currentStateInfoTag (int layer)
	{
		// Returns the tag hash of the current state on the given layer. It is compared with the
		// StringToHash fields; layer 2 carries Heal and Reload.
		return PAnimator.GetCurrentAnimatorStateInfo (layer).tagHash;
	}
	
	/********************************************************/
	float currentAnimationTime( int layer )
	{
		// Normalized time of the current state: 0 to 1 over the first pass, above 1 on later
		// loops.
		return PAnimator.GetCurrentAnimatorStateInfo (layer).normalizedTime;
	}
	
	/********************************************************/
	public void HitEnemyWithMelee(GameObject gm, RaycastHit hit)
	{
		
		// A melee hit counts while IsAttacking is set, or while the Attack state plays outside a
		// transition.
		if( this.IsAttacking || ( currentStateInfoTag(0) == AttackHashTag && !PAnimator.IsInTransition(0)) )
        {
			
            this.PWController.MeleeAttack(gm, hit);
		}
	}
	
	/********************************************************/
	public void ReceiveDamage(TPSA_Damage dmg)
	{

		if(IsDead)
			return;
		
		// Damage is ignored while the Hit state plays, so each hit animation absorbs further hits.
		if(currentStateInfoTag(0) == HitHashTag)
			return;
		

		if(Health > 0)
		{
			Health -= dmg.Damage;
			
			// The reversed hit direction is taken into local space, jittered by up to 0.2,
			// flattened and normalized. Its z sign picks the hit reaction.
			Vector3 hitPoint = -dmg.ray.direction;

			hitPoint = PTransform.InverseTransformDirection(hitPoint);
			
			hitPoint = hitPoint + (UnityEngine.Random.insideUnitSphere * 0.2f);
			
			hitPoint.y = 0;
			
			hitPoint = hitPoint.normalized;			
	
			// Positive z (from the front) gives HitSide 1 and negative gives −1. Exactly 0 keeps
			// 1. Example: a shot travelling along the player's forward axis gives −1.
			float dot = hitPoint.z;
			int hitSide = 1;
			
			if(dot > 0)
				hitSide = 1;
				
			if(dot < 0 )
				hitSide = -1;
			
			// GetHit is requested only if not already pending. WaitHit clears it and resets the
			// action flags once the Hit state plays.
			if(!PAnimator.GetBool("GetHit") && currentStateInfoTag(0) != HitHashTag )
			{
				PAnimator.SetInteger("HitSide", hitSide);
				PAnimator.SetBool("GetHit", true);
			}
			
			if(Health <= 0)
				Die();
		}
		else
		{
			// Damage arriving when Health is already at or below 0 goes straight to Die.
			Die();
		}
	}
	
	/********************************************************/
	void WaitHit()
	{
		// Entering the Hit state interrupts grenade hold, aim, heal, uncover, attack, cover and
		// push, and turns rotation back on.
		if(currentStateInfoTag(0) == HitHashTag)
		{
			IsHoldingGrenade = false;
			IsAimed = false;
			wasHealing = false;
			wasUncovering = false;
			IsAttacking = false;
			IsInCover = false;
			IsPushing = false;
			this.processCharRotation = true;
			PAnimator.SetBool("Grenade", false);
			PAnimator.SetBool("StartCover", false);
			PAnimator.SetBool("InCover", false);
			PAnimator.SetBool("GetHit", false);
		}
	}
	
	/********************************************************/
	void Die()
	{
		// IsDead stops a second ragdoll from being spawned, since both Update and ReceiveDamage
		// can call Die.
		if(!IsDead)
		{
			print("error");
			IsDead = true;
			
			GameObject ragDollInstance = Instantiate(RagDoll, PTransform.position, PTransform.rotation);
			Transform[] ragDollBones = ragDollInstance.GetComponentsInChildren<Transform>();
			Transform[] playerBones = PTransform.GetComponentsInChildren<Transform>();
			
			// Each ragdoll bone takes the pose of the first player transform with the same name.
			// Bones without a match keep the prefab pose.
			for(int i = 0; i < ragDollBones.Length; i++)
			{
				for(int j = 0; j < playerBones.Length; j++)
				{
					if(playerBones[j].name.CompareTo(ragDollBones[i].name) == 0)
					{
						ragDollBones[i].position = playerBones[j].position;
						ragDollBones[i].rotation = playerBones[j].rotation;
						break;
					}
				}
			}
			
			// The player object is deactivated, which stops all its callbacks; only the ragdoll
			// remains.
			PTransform.gameObject.SetActive(false);
		}
	}
	
	/********************************************************/
	public void Shoot()
	{
		// Sets the fire flag that HandleInput reads; it stays set until NotToDO.
		fire = true;
	}
	
	/********************************************************/
	public void NextWeapon()
	{
		PWController.SelectNextWeapon();
	}
	
	/********************************************************/
	public void PreviousWeapon()
	{
		PWController.SelectPrevWeapon();
	}
	
	/********************************************************/
	public void NotToDO()
	{
		fire = false;
	}
	
	/********************************************************/
	void Hp()
	{
		// Same HP bar update that Update does each frame.
		hpBar.value = Health;
	}
}
