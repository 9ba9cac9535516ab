/*
 * Forwards mouse clicks on this object to the assigned animal controller, passing the configured
 * state and animal name.
 */
using UnityEngine;

public class AnimalSpineControllerButton : MonoBehaviour
{
    public AnimalSpineController.AnimalAnimationStates state;
    public AnimalSpineController animal;
    public string animalName;

    // Play sound + animation
    // Restart idle

    private bool canPlay = true;


    private void OnMouseDown()
    {
        this.PlayAnimation();
    }

    public void PlayAnimation()
    {
        // After each accepted click, further clicks are ignored for one second, whatever the
        // clip's length.
        if(canPlay)
        {
            animal.PlayAnimation(state, animalName);
            canPlay = false;
            Invoke("ReEnableButton", 1.0f);
        }
    }

    public void ReEnableButton()
    {
        canPlay = true;
    }
}
