/*
 * Moves the player from Input System events. Move stores the latest input vector. Update turns
 * that vector into rigidbody velocity, flips the sprite by its x sign and passes its length to the
 * animator. While movement is disabled or combat is on, velocity and the Move parameter are set to
 * zero.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerMovement : MonoBehaviour
{
    [SerializeField]
    private float moveSpeed = 5f;
    private Rigidbody2D rb;
    private Vector2 moveInput;

    [SerializeField]
    private Animator animator;

    private bool isFacingRight = true;
    private bool canMove = true; 

    public bool isInCombat = false;
    private PlayerActionsController playerActionsController;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }
        playerActionsController = GetComponent<PlayerActionsController>();
    }

    void Update()
    {
        if (canMove && !isInCombat)
        {
            // Velocity is input times speed: input (1, 0) at speed 5 moves 5 units per second to
            // the right.
            rb.velocity = moveInput * moveSpeed;

            if (moveInput.x > 0 && !isFacingRight)
            {
                Flip();
            }
            else if (moveInput.x < 0 && isFacingRight)
            {
                Flip();
            }

            animator.SetFloat("Move", moveInput.magnitude);
        }
        else
        {
            rb.velocity = Vector2.zero;
            animator.SetFloat("Move", 0);
        }
    }

    public void Move(InputAction.CallbackContext context)
    {
        if (canMove && !isInCombat)
        {
            moveInput = context.ReadValue<Vector2>();
            animator.SetFloat("Move", moveInput.magnitude);
        }
        else
        {
            // Input received while movement is blocked is dropped, so once combat ends the player
            // stays still until the next input event.
            moveInput = Vector2.zero;
            animator.SetFloat("Move", 0);
        }
     
    }

    void Flip()
    {
        isFacingRight = !isFacingRight;
        Vector3 localScale = transform.localScale;
        localScale.x *= -1;
        transform.localScale = localScale;
    }

    public void SetCanMove(bool value)
    {
        canMove = value;
        if (!canMove)
        {
            animator.SetFloat("Move", 0);
        }
    }

    public void SetCombatState(bool inCombat)
    {
        isInCombat = inCombat;
        animator.SetBool("isInCombat", inCombat);

        if (inCombat)
        {
            animator.SetFloat("Move", 0);
        }
    }
}
