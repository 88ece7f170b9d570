using UnityEngine;

public class HeroMiniDlg : MonoBehaviour
{
    public GameObject expEffect;
    public Animator animator;

    public void PlayAnimation()
    {
        animator.Play("power");
    }
}
