/*
 * Plays the collect animation on the resource's animator.
 */
using UnityEngine;

public class HUDResource : MonoBehaviour
{
    public Animator animator;

    public void PlayAnimation()
    {
        animator.Play("collect");
    }
}
