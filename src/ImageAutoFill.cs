/*
 * Eases an Image's fill from zero toward the target set by Initialize; if a sound was given, it
 * plays it near full and then removes this component.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageAutoFill : MonoBehaviour
{
    public Image image;

    public float imageFillTarget;

    private AudioClip optionalSound;

    public void Initialize(float target, AudioClip audioClip = null)
    {
        image = gameObject.GetComponent<Image>();
        image.fillAmount = 0f;
        imageFillTarget = target;
        if (audioClip)
        {
            optionalSound = audioClip;
        }
    }

    private void Update()
    {
        image.fillAmount = Mathf.Lerp(image.fillAmount, imageFillTarget, Time.deltaTime * 2f);
        // The fill must reach 0.98, so a target below that never plays the sound or removes the
        // component.
        if (image.fillAmount >= 0.98f && optionalSound)
        {
            AudioManager.PlaySound(optionalSound);
            Destroy(this);
        }
    }
}
