/*
 * Runs the attached Animator at a random speed between 0.5 and 2.5 for one second, then resets
 * speed to 1 and destroys only this component.
 */
using System;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimatorRandomStart : MonoBehaviour
{
    private void Start()
    {
        StartCoroutine(AnimatorRnD());
    }

    private IEnumerator AnimatorRnD()
    {
        var animator = GetComponent<Animator>();
        animator.speed = UnityEngine.Random.Range(0.5f, 2.5f); 
        
        yield return new WaitForSeconds(1f);

        animator.speed = 1;
        Destroy(this);
    }
}
