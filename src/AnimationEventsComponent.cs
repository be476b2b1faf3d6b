/*
 * Public parameterless methods that remove this GameObject or the DeathTarget, hide the target, or
 * play melee sounds through the shared MainController instance.
 */
using SceneMain;
using UnityEngine;

public class AnimationEventsComponent : MonoBehaviour
{
    private Animator animator;
    public GameObject DeathTarget;

    private void Start()
    { 
       
        animator = GetComponent<Animator>();   
    }

    public void DestroyObject()
    {
        // Destroys the whole GameObject, including this component, not just the script.
        Object.Destroy(this.gameObject);
    }

  public void DestroyTargetObject()
    {
        if (DeathTarget != null)
        {
            Object.Destroy(DeathTarget);
        }
    }

    public void DisableTarget()
    {
        // Unity's bool conversion also treats an already destroyed target as false.
        if(DeathTarget)
        {
            DeathTarget.SetActive(false);
        }
    }

    #region Sounds Methods
    public void PlayOrxMeleeAudio()
    {
        MainController.Instance.AudioSFX_Controller.PlayOrxMelee();
    }

    public void PlayWarriorMeleeAudio()
    {
        MainController.Instance.AudioSFX_Controller.PlayWarriorMelee();
    }
    #endregion

}
