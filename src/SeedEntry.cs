/*
 * Shows one seed in the pot's seed list with its name, bag icon and, when locked, its unlock hint,
 * and opens the seed info panel on tap.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SeedEntry : MonoBehaviour {

    public MetaGameFlowerPot pot;
    public MetaFlower flower;

    public Text textName;
    public Text textHowToUnlock;

    public Image iconFlower;

    public void Initialize(MetaFlower flowerParam, MetaGameFlowerPot potParam)
    {
        flower = flowerParam;
        pot = potParam;

        if (flower.typeUnlock == MetaFlower.TypeUnlock.UnlockedByDefault)
        {
            UpdateUI(true);
        }
        else
        {
            // Locked seeds use the name of their typeUnlock value as a PlayerPrefs key, and a
            // stored 1 marks the seed as unlocked.
            if (PlayerPrefs.GetInt(flower.typeUnlock.ToString(), 0) == 1)
            {
                UpdateUI(true);
            }
            else
            {
                UpdateUI(false);
            }
        }


    }

    public void UpdateUI(bool unlocked)
    {
        textName.text = flower.flowerName;
        if (!unlocked)
        {

            textHowToUnlock.text = flower.howToUnlock;

        }
        else
        {
            textHowToUnlock.text = string.Empty;
        }
    
        iconFlower.sprite = flower.bagSeedSprite;
    }


   public void OpenPanelSeedInfo() {
        MetaGameController.instance.OpenPanelSeedInfo(flower,pot);
        AudioManager.PlaySound("Apple1");
    } 


}
