/*
 * Drives one player character in a side-on level by reading keys from an assigned control scheme.
 * Each frame it moves a CharacterController sideways and under gravity, then passes fire and
 * special flags to the weapon components. A state machine for idle, moving, jumping, crouching,
 * semisolid and death runs at the start of every Update. That machine sets the aim angle, animator
 * parameters and transitions from the previous frame's input and grounding, so state changes lag
 * input by one frame. Semisolid platforms go through a separate detector component, which the
 * player can drop through by jumping while crouched.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Start reads this component without a null check, and this attribute makes Unity add one when the
/// script is attached.
/// </summary>
[RequireComponent(typeof(CharacterController))]
public class PlayerController : MonoBehaviour
{
    private CharacterController controller;
    private WeaponBehavior weapons;
    private SpecialWeapon special;
    /// <summary>
    /// Holds the vertical fall or jump speed plus a z correction, applied by the second Move in
    /// Update; horizontal input is moved separately and never stored here.
    /// </summary>
    public Vector3 playerVelocity;
    private Vector3 weaponRotPos;

    private bool groundedPlayer;
    private bool specialInputWindow = false;
    /// <summary>
    /// Depth the player started at; Update pulls the player back toward it so the character stays
    /// on one plane.
    /// </summary>
    private float startZ;

    [SerializeField] private float playerSpeed = 2.0f;
    [SerializeField] private float jumpHeight = 0.5f;
    [SerializeField] private float gravityValue = -15f;
    [SerializeField] private float specialWindowTime = 0.125f;

    private float skinWidth = 0.0001f;

    private Semisolid semisolidDetector;
    /// <summary>
    /// Set when the player jumps while crouched on a semisolid, and cleared once the detector no
    /// longer reports ground; it moves the state machine from Crouching into Semisolid.
    /// </summary>
    private bool semisolid = false;

    public bool jumped;
    public bool fired;
    public bool pressFired;
    public bool dead;
    public bool deactivated = false;
    public bool specialed = false;

    public Vector2 movementInput = Vector2.zero;
    private bool faceRight = true;

    public GameObject fireRotation;
    public BoxCollider playerHitbox;

    public Animator animator;

    public int selfIndex;

    public PlayerControlScheme controls;

    public string runningSound;
    public string jumpingSound;
    public string landingSound;

    private enum PlayerState
    {
        Idle,
        Moving,
        Jumping,
        Crouching,
        Semisolid,
        Death
    }

    private PlayerState currentPlayerState;

    private void Start()
    {
        controller = gameObject.GetComponent<CharacterController>();
        weapons = gameObject.GetComponent<WeaponBehavior>();
        special = gameObject.GetComponent<SpecialWeapon>();
        SetPlayerState(PlayerState.Idle);
        semisolidDetector = gameObject.GetComponent<Semisolid>();
        controller.skinWidth = skinWidth;
        // Saved so the fire point can be put back after CrouchAim lowers it.
        weaponRotPos = fireRotation.transform.localPosition;
        startZ = transform.position.z;
    }

    void Update()
    {
        PlayerStateChange();

        // While the Death clip plays or the player is deactivated, input is ignored and the player
        // only sinks at a fifth of gravity: with the default -15 that is a steady -3 units per
        // second, not an accelerating fall.
        if (animator.GetCurrentAnimatorClipInfo(0)[0].clip.name == "Death" || deactivated)
        {
            weapons.isFiring = false;
            playerVelocity = new Vector3(0, gravityValue/5, 0);
            controller.Move(playerVelocity * Time.deltaTime);
            return;
        }

        VectorInput();
        groundedPlayer = controller.isGrounded;
        // Zeroing the fall speed on contact stops gravity from building up a large downward speed
        // while standing.
        if (groundedPlayer && playerVelocity.y < 0)
        {
            playerVelocity.y = 0f;
        }

        Vector3 move = new Vector3(movementInput.x, 0, 0);

        if (transform.position.z != startZ)
        {
            // A proportional pull back to the start depth: drifting 0.05 units off gives a z speed
            // of 1 unit per second toward startZ.
            playerVelocity.z = (startZ - transform.position.z) * 20;
        }
        
        // Horizontal movement is input times speed with no momentum, so it stops as soon as the
        // keys are released.
        controller.Move(move * Time.deltaTime * playerSpeed);

        if (jumped && groundedPlayer)
        {
            AudioManager.Instance.PlaySFX2D("SFX_Player_Jump");
            
            // With the defaults this adds sqrt(0.5 × 3 × 15) ≈ 4.74 units per second upward, which
            // under gravity -15 peaks about 0.75 units up.
            playerVelocity.y += Mathf.Sqrt(jumpHeight * -3.0f * gravityValue);
        }

        // Copied every frame, so firing lasts only while the key is held and a special is
        // signalled only on the frame it was detected.
        weapons.isFiring = fired;

        special.usedSpecial = specialed;

        if (movementInput.x > 0 && !faceRight)
        {
            // Mirroring the whole transform also mirrors children such as fireRotation, so aim
            // angles need no left-facing variants.
            faceRight = true;
            transform.localScale = new Vector3(1, 1, 1);
        }
        else if(movementInput.x < 0 && faceRight)
        {
            faceRight = false;
            transform.localScale = new Vector3(-1, 1, 1);
        }

        playerVelocity.y += gravityValue * Time.deltaTime;
        controller.Move(playerVelocity * Time.deltaTime);
    }

    /// <summary>
    /// Up wins over down and left over right when both are held. With no control scheme it returns
    /// at once, leaving the previous frame's input values in place.
    /// </summary>
    private void VectorInput()
    {
        float x = 0;
        float y = 0;

        if(controls == null) return;
        
        if (Input.GetKey(controls.GetUp()))
        {
            y = 1f;
        }
        else if (Input.GetKey(controls.GetDown()))
        {
            y = -1f;
        }

        if (Input.GetKey(controls.GetLeft()))
        {
            x = -1f;
        }
        else if (Input.GetKey(controls.GetRight()))
        {
            x = 1f;
        }

        movementInput = new Vector2(x, y);

        jumped = Input.GetKeyDown(controls.GetJump());
        pressFired = Input.GetKeyDown(controls.GetFire());
        fired = Input.GetKey(controls.GetFire());

        // Jumping while crouched on a semisolid is swallowed and turned into a drop-through
        // request instead of a jump.
        if (jumped && currentPlayerState == PlayerState.Crouching && semisolidDetector.IsGrounded())
        {
            jumped = false;
            semisolid = true;
        }

        if (semisolid && !semisolidDetector.IsGrounded())
        {
            semisolid = false;
        }
        
        if (pressFired)
        {
            StopCoroutine("SpecialInputWindow");
            StartCoroutine("SpecialInputWindow");
        }

        // Example: fire pressed, then jump 0.1 seconds later within the default 0.125 window; that
        // frame sends a special instead of a jump or shot, and the next frame clears specialed.
        if (jumped && specialInputWindow)
        {
            jumped = false;
            fired = false;
            specialed = true;
        }
        else
        {
            specialed = false;
        }
    }

    /// <summary>
    /// Only up and neutral vertical input change the aim here; holding down leaves the aim as it
    /// was.
    /// </summary>
    private void IdleAim()
    {
        if (movementInput.y > 0)
        {            
            animator.SetInteger("AimAngle", 2);
            fireRotation.transform.localRotation = Quaternion.Euler(0, 0, 90);
        }
        else if (movementInput.y == 0)
        {
            animator.SetInteger("AimAngle", 0);
            fireRotation.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }
    }

    /// <summary>
    /// AimAngle steps by 45 degrees: 2 is straight up, 1 diagonal up, 0 forward, -1 diagonal down
    /// and -2 straight down, which only JumpAim sets.
    /// </summary>
    private void MoveAim()
    {
        if (movementInput.y > 0)
        {
            animator.SetInteger("AimAngle", 1);
            fireRotation.transform.localRotation = Quaternion.Euler(0, 0, 45);
        }
        else if (movementInput.y < 0)
        {
            animator.SetInteger("AimAngle", -1);
            fireRotation.transform.localRotation = Quaternion.Euler(0, 0, -45);
        }
        else
        {
            animator.SetInteger("AimAngle", 0);
            fireRotation.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }
    }

    /// <summary>
    /// With no horizontal input the air aim can point straight up or down; any horizontal input
    /// turns the same vertical input into a diagonal.
    /// </summary>
    private void JumpAim()
    {
        if (movementInput.x == 0)
        {
            if (movementInput.y > 0)
            {
                animator.SetInteger("AimAngle", 2);
                fireRotation.transform.localRotation = Quaternion.Euler(0, 0, 90);
            }
            else if (movementInput.y < 0)
            {
                animator.SetInteger("AimAngle", -2);
                fireRotation.transform.localRotation = Quaternion.Euler(0, 0, -90);
            }
            else
            {
                animator.SetInteger("AimAngle", 0);
                fireRotation.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }
        }
        else
        {
            if (movementInput.y > 0)
            {
                animator.SetInteger("AimAngle", 1);
                fireRotation.transform.localRotation = Quaternion.Euler(0, 0, 45);
            }
            else if (movementInput.y < 0)
            {
                animator.SetInteger("AimAngle", -1);
                fireRotation.transform.localRotation = Quaternion.Euler(0, 0, -45);
            }
            else
            {
                animator.SetInteger("AimAngle", 0);
                fireRotation.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }
        }
    }

    /// <summary>
    /// The fire point is lowered for the crouch; every transition out of Crouching below puts it
    /// back at weaponRotPos.
    /// </summary>
    private void CrouchAim()
    {
        animator.SetInteger("AimAngle", 0);
        fireRotation.transform.localRotation = Quaternion.Euler(0, 0, 0);
        fireRotation.transform.localPosition = new Vector3(0, -0.15f, 0);
    }

    /// <summary>
    /// Branches are tried in order and the dead check comes last, so death is taken only on a frame
    /// when no other transition applies.
    /// </summary>
    private void PlayerStateChange()
    {
        switch (currentPlayerState)
        {
            case PlayerState.Idle:
                IdleAim();
                if (movementInput.x != 0 && controller.isGrounded)
                {
                    animator.SetBool("Moving", true);
                    SetPlayerState(PlayerState.Moving);
                }
                else if (movementInput.y == -1 && controller.isGrounded)
                {
                    animator.SetBool("Crouching", true);
                    SetPlayerState(PlayerState.Crouching);
                }
                else if (!controller.isGrounded)
                {
                    animator.SetTrigger("Jump");
                    SetPlayerState(PlayerState.Jumping);
                }
                else if (dead)
                {
                    animator.SetTrigger("Dead");
                    SetPlayerState(PlayerState.Death);
                }
                break;
            case PlayerState.Moving:
                MoveAim();
                if (movementInput.x == 0 && controller.isGrounded)
                {
                    animator.SetBool("Moving", false);
                    SetPlayerState(PlayerState.Idle);
                }
                else if (!controller.isGrounded)
                {
                    animator.SetTrigger("Jump");
                    SetPlayerState(PlayerState.Jumping);
                }
                else if (dead)
                {
                    animator.SetTrigger("Dead");
                    SetPlayerState(PlayerState.Death);
                }
                break;
            case PlayerState.Jumping:
                JumpAim();
                // Grounded is cleared each airborne frame and set again on landing, where
                // horizontal input picks Idle or Moving.
                animator.SetBool("Grounded", false);
                semisolidDetector.JumpThrough();
                if (movementInput.x == 0 && controller.isGrounded)
                {
                    animator.SetBool("Grounded", true);
                    animator.SetBool("Moving", false);
                    SetPlayerState(PlayerState.Idle);
                }
                else if (controller.isGrounded)
                {
                    animator.SetBool("Grounded", true);
                    animator.SetBool("Moving", true);
                    SetPlayerState(PlayerState.Moving);
                }
                else if (dead)
                {
                    animator.SetTrigger("Dead");
                    SetPlayerState(PlayerState.Death);
                }
                break;
            case PlayerState.Crouching:
                CrouchAim();
                // The upward-velocity check comes first so a jump from a crouch wins over the
                // movement and release checks.
                if (playerVelocity.y > 0 && !controller.isGrounded)
                {
                    animator.SetBool("Crouching", false);
                    animator.SetTrigger("Jump");
                    fireRotation.transform.localPosition = weaponRotPos;
                    SetPlayerState(PlayerState.Jumping);
                }
                else if (movementInput.x != 0 && controller.isGrounded)
                {
                    animator.SetBool("Crouching", false);
                    animator.SetBool("Moving", true);
                    fireRotation.transform.localPosition = weaponRotPos;
                    SetPlayerState(PlayerState.Moving);
                }
                else if (movementInput.y != -1 && controller.isGrounded)
                {
                    animator.SetBool("Crouching", false);
                    animator.SetBool("Moving", false);
                    fireRotation.transform.localPosition = weaponRotPos;
                    SetPlayerState(PlayerState.Idle);
                }
                else if (semisolid)
                {
                    fireRotation.transform.localPosition = weaponRotPos;
                    SetPlayerState(PlayerState.Semisolid);
                }
                else if (dead)
                {
                    animator.SetTrigger("Dead");
                    fireRotation.transform.localPosition = weaponRotPos;
                    SetPlayerState(PlayerState.Death);
                }
                break;
            case PlayerState.Semisolid:
                // Stays here until groundedPlayer from the last Update is false, then continues as
                // a jump so the landing logic takes over.
                semisolidDetector.FallThrough();
                if (!groundedPlayer)
                {
                    animator.SetBool("Crouching", false);
                    SetPlayerState(PlayerState.Jumping);
                }
                else if (dead)
                {
                    animator.SetTrigger("Dead");
                    SetPlayerState(PlayerState.Death);
                }
                break;
            case PlayerState.Death:
                // Resets facing, velocity and input flags, disables the hitbox and passes straight
                // to Jumping on the same frame; the freeze in Update then lasts while the Death
                // clip plays.
                playerHitbox.enabled = false;
                playerVelocity = Vector3.zero;
                jumped = false;
                fired = false;
                faceRight = true;
                transform.localScale = new Vector3(1, 1, 1);
                dead = false;
                animator.SetBool("Crouching", false);
                animator.SetBool("Moving", false);
                SetPlayerState(PlayerState.Jumping);
                break;
        }
    }

    /// <summary>
    /// Only records a change of state; the per-state cases do no extra work.
    /// </summary>
    private void SetPlayerState(PlayerState newState)
    {
        if (newState != currentPlayerState)
        {
            currentPlayerState = newState;

            switch (currentPlayerState)
            {
                case PlayerState.Idle:
                    break;
                case PlayerState.Moving:
                    break;
                case PlayerState.Jumping:
                    break;
                case PlayerState.Crouching:
                    break;
                case PlayerState.Semisolid:
                    break;
            }
        }
    }

    /// <summary>
    /// If no scheme is set here or in the Inspector, VectorInput reads nothing and the player only
    /// falls.
    /// </summary>
    public void SetControls(PlayerControlScheme controls)
    {
        this.controls = controls;
    }
    
    /// <summary>
    /// A new press stops the running window and starts another, so an earlier one ending cannot
    /// close the window that a later press opened.
    /// </summary>
    private IEnumerator SpecialInputWindow()
    {
        specialInputWindow = true;
        yield return new WaitForSeconds(specialWindowTime);
        specialInputWindow = false;
    }

    public string StateToString()
    {
        // Returns the enum name, such as "Crouching".
        return currentPlayerState.ToString();
    }
}
