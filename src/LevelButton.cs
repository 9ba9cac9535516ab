/*
 * Sets up one level button on the map. Initialize gives it a level number and uses the shared
 * unlock progress to make it locked, playable or the current level. It then sets the matching
 * sprite and bounce animation. The current level also registers itself with MapControl and moves
 * the avatar above itself. OpenLevel opens the level pop-up only when the level is unlocked.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour
{

    public int levelIndex;
    private bool unlocked;
    private bool bouncing;

    private Button button;
    private Text textNumLevel;
    private Animator bounceAnimation;

    public void Awake()
    {
        button = this.gameObject.GetComponent<Button>();
        textNumLevel = this.gameObject.GetComponentInChildren<Text>();
        bounceAnimation = this.gameObject.GetComponent<Animator>();
        bounceAnimation.SetBool("Bouncing", false);
    }

    public void OnEnable()
    {
        // Each time the object is enabled again, this reapplies the stored bounce flag, so the
        // current level keeps bouncing after being hidden.
        bounceAnimation.SetBool("Bouncing", bouncing);
    }

    public void Initialize(int lvlIndex)
    {

        int lastLevelBasedOnRegion;

        // The current level is the one after the last unlocked, capped at NumTotalRegions * 5;
        // e.g. 10 regions with level 60 unlocked gives 50.
        if ((UserManager.lastLevelUnlocked + 1) > MapControl.instance.NumTotalRegions * 5)
        {
            lastLevelBasedOnRegion = MapControl.instance.NumTotalRegions * 5;
        }

        else
        {
            lastLevelBasedOnRegion = UserManager.lastLevelUnlocked + 1;
        }
        


        levelIndex = lvlIndex;
        textNumLevel.text = lvlIndex.ToString();

        // Here we setup the color of the levelbutton
        // If unlocked and not the current level, set the default sprite
        // If unlocked and the current level, set the currentLevel sprite
        // Else set the locked sprite
        if (levelIndex <= lastLevelBasedOnRegion)
        {
            unlocked = true;

            if(levelIndex == lastLevelBasedOnRegion)
            {
                button.image.sprite = MapControl.instance.currentImageButton;
                MapControl.instance.currentLevelButton = this.transform;
                // Invoke defers this call, so the avatar is placed at this button's position on a
                // later call rather than during Initialize.
                Invoke("SetupCurrentPositionAvatar", .0f);
                bouncing = true;
                bounceAnimation.SetBool("Bouncing", true);
                Debug.Log("bouncing set to:" + bounceAnimation.GetBool("Bouncing"));
            }

            else
            {
                button.image.sprite = MapControl.instance.defaultImageButton;
                bouncing = false;
                bounceAnimation.SetBool("Bouncing", false);
            }
        }

        else
        {
            unlocked = false;
            button.image.sprite = MapControl.instance.lockedImageButton;
            bouncing = false;
            bounceAnimation.SetBool("Bouncing", false);

        }

        // This runs last, so the star sprite on every tenth level replaces whatever locked,
        // current or default sprite was set above.
        SetStar();
        
    }

    public void OpenLevel()
    {
        if (unlocked)
        {
            AudioManager.PlaySound("Button-001");
            MapControl.instance.ShowLevelPopUp(levelIndex);
        }

        else
        {
            AudioManager.PlaySound("Word_Mistake");
        }

    }


    public void SetupCurrentPositionAvatar()
    {
        MapControl.instance.currentPosAvatar.position = this.transform.position + new Vector3(0, 0.9f, 0);
    }

    public void SetStar()
    {
        // Every tenth level gets the star sprite
        if (levelIndex % 10 == 0)
        {
            button.image.sprite = MapControl.instance.startImageButton;
        }
    }


}
