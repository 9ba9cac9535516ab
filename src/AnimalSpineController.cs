/*
 * Switches a Spine skeleton between looping idle animations and one-shot correct or mistake
 * reactions, each reaction with a matching sound. Initialize fetches the SkeletonAnimation on the
 * same object and starts an idle. PlayAnimation picks a random variant, plays its sound, and then
 * schedules RestartIdle to run once the reaction clip's duration has passed.
 */
using System;
using UnityEngine;
using Spine;
using Spine.Unity;

public class AnimalSpineController : MonoBehaviour
{
    public enum AnimalAnimationStates
    {
        Idle,
        Mistake,
        Correct,
        Celebration
    };

    public SkeletonAnimation skeletonAnimation;

    public void Initialize()
    {
        this.skeletonAnimation = gameObject.GetComponent<SkeletonAnimation>();

        if (skeletonAnimation != null)
        {
            RestartIdle();
        }
        else
        {
            Debug.LogWarning("Spine not founded!");
        }
    }

    private void ClearAnimationState()
    {
    }

    public void PlayAnimation(AnimalAnimationStates _state, string animalName = "")
    {
        String animationName = string.Empty;

        if (_state == AnimalAnimationStates.Correct)
        {
            // The integer overload of Random.Range excludes its upper bound, so this yields
            // correct_1 to correct_3.
            animationName = "correct_" + UnityEngine.Random.Range(1, 4);
        }
        
        if (_state == AnimalAnimationStates.Mistake)
        {
            animationName = "mistake_" + UnityEngine.Random.Range(1, 4);
        }

        Debug.Log("SpineAnimal playing: " + animationName);

        // Idle and Celebration produce no name, so they play nothing and leave the current
        // animation running.
        if (string.IsNullOrEmpty(animationName)) return;

        // An empty animalName falls back to the current level's character model, giving a path
        // such as "Animals/<model>_mistake_2".
        if(animalName == string.Empty)
            AudioManager.PlaySound("Animals/" + GameController.instance.currentLevel.characterModel + "_" + animationName);
        else
            AudioManager.PlaySound("Animals/" + animalName + "_" + animationName);

        // The clip's length in seconds becomes the delay before idle resumes.
        float time = skeletonAnimation.state.Data.skeletonData.FindAnimation(animationName).duration;
        
        this.ClearAnimationState();
        
        skeletonAnimation.state.SetAnimation(0, animationName, false);

        // Returns to a random idle once the one-shot reaction has finished; a second reaction
        // before then replaces the pending return to idle.
        CancelInvoke("RestartIdle");
        Invoke("RestartIdle", time);
    }

    public void RestartIdle()
    {
        ClearAnimationState();

        // Picks idle_1 to idle_3 and loops it until the next reaction replaces it.
        var animationName = "idle_" + UnityEngine.Random.Range(1, 4);

        skeletonAnimation.state.SetAnimation(0, animationName, true);
    }
}
