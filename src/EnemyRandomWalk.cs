/*
 * Moves a rigidbody between random target points. A coroutine picks a new target after a random
 * wait, and Update steps the body toward it each frame. The sprite flips to face the motion, and
 * the walk animation stops on arrival. With a movement area set, targets and steps stay inside its
 * bounds; otherwise targets lie within walkRadius of the current position. SetCanMove pauses and
 * resumes both the stepping and the coroutine.
 */
using System.Collections;
using UnityEngine;

public class EnemyRandomWalk : MonoBehaviour
{
    public float moveSpeed = 2f;
    public float minChangeDirectionInterval = 4f;
    public float maxChangeDirectionInterval = 10f;
    public float walkRadius = 10f;

    private BoxCollider2D movementArea;
    private Vector3 targetPosition;
    private Animator animator;
    private SpriteRenderer spriteRenderer;
    private Rigidbody2D rb2D;
    private bool canMove = true;

    /// <summary>
    /// Handle of the running direction coroutine; null means none is running, which lets SetCanMove
    /// start at most one.
    /// </summary>
    private Coroutine changeDirectionCoroutine;

    void Start()
    {
        animator = GetComponent<Animator>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        rb2D = GetComponent<Rigidbody2D>();
        // Because the target starts at the current position, the enemy stays still until the first
        // interval ends.
        targetPosition = transform.position;
        changeDirectionCoroutine = StartCoroutine(ChangeDirectionRoutine());
    }

    void Update()
    {
        if (canMove)
        {
            MoveTowardsTarget();
        }
        else
        {
            animator.SetBool("isWalking", false);
        }
    }

    private IEnumerator ChangeDirectionRoutine()
    {
        while (true)
        {
            if (!canMove)
            {
                yield break;
            }

            // With the default values, each new target comes 4 to 10 seconds after the previous
            // one.
            float interval = Random.Range(minChangeDirectionInterval, maxChangeDirectionInterval);
            yield return new WaitForSeconds(interval);

            if (canMove)
            {
                SetRandomTargetPosition();
            }
        }
    }

    private void SetRandomTargetPosition()
    {
        if (movementArea != null)
        {
            float randomX = Random.Range(movementArea.bounds.min.x, movementArea.bounds.max.x);
            float randomY = Random.Range(movementArea.bounds.min.y, movementArea.bounds.max.y);
            targetPosition = new Vector3(randomX, randomY, 0);
        }
        else
        {
            float randomX = Random.Range(-walkRadius, walkRadius);
            float randomY = Random.Range(-walkRadius, walkRadius);
            // The fallback target is offset by up to walkRadius on each axis. From (3, 1) with
            // radius 10 it lands anywhere in x -7 to 13 and y -9 to 11.
            targetPosition = new Vector3(transform.position.x + randomX, transform.position.y + randomY, 0);
        }

        animator.SetBool("isWalking", true);
    }

    private void MoveTowardsTarget()
    {
        // Within 0.1 units the target counts as reached, and the walk animation is turned off.
        if (Vector3.Distance(transform.position, targetPosition) > 0.1f)
        {
            Vector3 direction = (targetPosition - transform.position).normalized;
            // Each step is moveSpeed times frame time, e.g. 2 × 0.02 s = 0.04 units, and
            // MoveTowards never goes past the target.
            Vector2 newPosition = Vector2.MoveTowards(rb2D.position, targetPosition, moveSpeed * Time.deltaTime);

            // Keep the enemy within the specified spawn area
            if (movementArea != null)
            {
                // Clamping keeps each step inside the area even when the body starts outside it.
                newPosition.x = Mathf.Clamp(newPosition.x, movementArea.bounds.min.x, movementArea.bounds.max.x);
                newPosition.y = Mathf.Clamp(newPosition.y, movementArea.bounds.min.y, movementArea.bounds.max.y);
            }

            rb2D.MovePosition(newPosition);

            if (direction.x < 0)
            {
                spriteRenderer.flipX = true;
            }
            else if (direction.x > 0)
            {
                spriteRenderer.flipX = false;
            }
        }
        else
        {
            animator.SetBool("isWalking", false);
        }
    }

    public void SetCanMove(bool value)
    {
        canMove = value;
        if (!canMove)
        {
            animator.SetBool("isWalking", false);
            if (changeDirectionCoroutine != null)
            {
                // Stopping the coroutine and nulling the handle lets a later SetCanMove(true)
                // start a new one; the routine also ends itself if it finds canMove false.
                StopCoroutine(changeDirectionCoroutine);
                changeDirectionCoroutine = null;
            }
        }
        else
        {
            if (changeDirectionCoroutine == null)
            {
                changeDirectionCoroutine = StartCoroutine(ChangeDirectionRoutine());
            }
        }
    }

    public void SetMovementArea(BoxCollider2D area)
    {
        movementArea = area;
    }
}
