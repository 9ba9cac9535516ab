using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Displys sets of animated sprites.  In-game tv dashes and pirate skull spinning, etc.
/// </summary>
public class AtlasSpriteSequencer : MonoBehaviour
{

    public bool isPingPong;
    public Sprite[] sprites;
    public float speed = 1f; 
    private int currentFrame;

    private Image _renderer;

    private bool isOnReverse;

    // Use this for initialization
    void Start()
    {
        // start at random times so that adjacent tv widgets dont play at same time.
        currentFrame = Random.Range(0, sprites.Length );
        isOnReverse = false;

        _renderer = gameObject.GetComponent<Image>();
        // Advances before drawing, so sprites needs at least one entry.
        RenderFrame();
    }

    private void RenderFrame()
    {
        if (isPingPong)
        {
            if (!isOnReverse)
            {
                currentFrame++;

                if (currentFrame >= sprites.Length)
                {
                    // With 4 sprites the order runs 0,1,2,3,3,2,1,0,1.
                    currentFrame = sprites.Length - 1;
                    isOnReverse = true;
                }
            }
            else
            {
                currentFrame--;

                if (currentFrame <= 0)
                {
                    currentFrame = 0;
                    isOnReverse = false;
                }
            }
        }
        else
        {
            currentFrame++;

            if (currentFrame >= sprites.Length)
            {
                currentFrame = 0;
            }
        }


        _renderer.sprite = sprites[currentFrame];
        // Reschedules itself by name every speed seconds, so larger values animate slower and
        // renaming the method stops the loop.
        this.Invoke("RenderFrame", speed);
    }
}
