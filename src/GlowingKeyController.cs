/*
 * Compares the main camera's distance to minDistance every frame. It starts one coroutine each
 * time that distance crosses the threshold, because the showing flag flips at the coroutine's
 * first step, before any wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the children's "Shown" animations one after another when the main camera comes near, and hides them again when it moves away
/// </summary>
public class GlowingKeyController : MonoBehaviour
{
    public float minDistance = 2.0f;
    public float delay = 0.1f;

    Animator[] children;
    bool showing = false;

    void Start()
    {
        // This also picks up an Animator on this object itself, and the order here is the order in
        // which they light up.
        children = this.GetComponentsInChildren<Animator>();

        foreach (Animator anim in children)
            anim.SetBool("Shown", showing);
    }

    void Update()
    {
        if (Vector3.Distance(Camera.main.transform.position, this.transform.position) < this.minDistance)
        {
            if (!showing)
                StartCoroutine(ActivateInTurn());
        }
        else
        {
            if (showing == true)
                StartCoroutine(DeactivateInTurn());
        }
    }

    public IEnumerator ActivateInTurn()
    {
        this.showing = true;
        yield return new WaitForSeconds(this.delay);
        // With four animators and a delay of 0.1, the last is shown 0.4 seconds after the
        // coroutine starts.
        foreach (Animator anim in children)
        {
            anim.SetBool("Shown", true);
            yield return new WaitForSeconds(this.delay);
        }
    }

    public IEnumerator DeactivateInTurn()
    {
        this.showing = false;
        yield return new WaitForSeconds(this.delay);
        foreach (Animator anim in children)
        {
            anim.SetBool("Shown", false);
            yield return new WaitForSeconds(this.delay);
        }
    }
}
