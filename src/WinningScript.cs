/*
 * Starts an animal's animation after a random delay. Start picks a delay between delay_muncul_min
 * and delay_muncul_max, and the coroutine waits that long, enables the Animator, and after
 * delay_move plays the move state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WinningScript : MonoBehaviour
{
    public float delay_muncul_min;
    public float delay_muncul_max;
    public float delay_muncul_random;
    public float delay_move;
    public Animator anim;

    // Start is called before the first frame update
    void Start()
    {
        delay_muncul_random = Random.Range(delay_muncul_min, delay_muncul_max);
        StartCoroutine(PlayAnim());
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public IEnumerator PlayAnim()
    {
        yield return new WaitForSeconds(delay_muncul_random);
        anim.enabled = true;
        yield return new WaitForSeconds(delay_move);
        anim.Play("move");
    }
}
