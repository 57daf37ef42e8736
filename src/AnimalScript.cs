/*
 * Moves an animal sprite toward a target point once started, then plays a head animation.
 * PlayAnimationStarter fires a jump or roll trigger and sets isAnimationStart. Update then steps
 * the transform each frame until it is within 0.1 units of target. At that point it clears the
 * flag and schedules PlayAnimationMoveHead after a random delay.
 */
using UnityEngine;

public class AnimalScript : MonoBehaviour
{
    public float delay_animation;
    public float speed;
    public float speed_multiplier;
    public Vector2 target;
    public Animator anim;

    public bool isJumping;
    public bool isRolling;
    public bool isAnimationStart;

    public float delay_gerak_kepala_min;
    public float delay_gerak_kepala_max;

    // Start is called before the first frame update
    void Start()
    {
        isAnimationStart = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (isAnimationStart)
        {
            if (Vector2.Distance(transform.position, target) > .1f)
            {
                // Step size is speed times speed_multiplier units per second, scaled by frame
                // time, and MoveTowards stops exactly at target.
                transform.position = Vector2.MoveTowards(transform.position, target, speed * speed_multiplier * Time.deltaTime);
            }
            else
            {
                isAnimationStart = false;
                // Invoke finds the method by its string name, so this string must match
                // PlayAnimationMoveHead. The delay is drawn between delay_gerak_kepala_min and
                // delay_gerak_kepala_max.
                Invoke("PlayAnimationMoveHead", Random.RandomRange(delay_gerak_kepala_min, delay_gerak_kepala_max));
            }
        }
    }

    public void PlayAnimationStarter()
    {
        // Jump takes precedence when both flags are set; with neither set, only the movement
        // starts.
        if(isJumping)
        {
            anim.SetTrigger("jump");
        }
        else if(isRolling)
        {
            anim.SetTrigger("roll");
        }
        isAnimationStart = true;
    }

    public void PlayAnimationMoveHead()
    {
        anim.SetTrigger("move");

        if(isRolling)
        {
            // Rolling animals get their rotation reset to zero on every axis as the head movement
            // starts.
            transform.rotation = Quaternion.Euler(Vector3.zero);
        }
    }

    public void MakeZeroDegreeZ()
    {
        transform.rotation = Quaternion.Euler(Vector3.zero);
    }
}
