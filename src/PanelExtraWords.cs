/*
 * Runs the extra-words jar. OpenPanelAndReinitialize shows the count against the objective and
 * sets the fill target, and Update eases the jar toward that target. Once the objective is met and
 * the jar is over 95% full, GenerateReward rolls coins and stars, starts a new objective, refills
 * the display and shows the reward panel. CollectReward then pays the rolled amounts and closes
 * the jar.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelExtraWords : MonoBehaviour {

    public Text textExtraWordsValue;
    public Image jarFillImage;
    float jarFillImageTargetValue;

    public ParticleSystem[] vegetablesParticles;

    public GameObject panelReward;
    public Text textRewardCoins;
    public Text textRewardStars;
    public GameObject buttonCollect;

    public Sprite starSprite;

    public  int rewardCoins;
    public int rewardStars;

  
    public void OpenPanelAndReinitialize()
    {
        AudioManager.PlaySound("Jar-open");
        int extraWordsAmmount = UserManager.ExtraWords;
        // The bar restarts empty; the percentage below uses integer division, so the fill target
        // moves in whole-percent steps.
        this.jarFillImage.fillAmount = 0;
        textExtraWordsValue.text = extraWordsAmmount + "/" + UserManager.ExtraWordsObjective;
       //Rescato como porcentaje Example: 20/43(dejando el 20 fijo) = 0.46  y le multiplico el 0.01 para dejar el flotante.
        jarFillImageTargetValue = extraWordsAmmount * 100 / UserManager.ExtraWordsObjective * 0.01f; 
        this.panelReward.SetActive(false);
    }

    void Update()
    {
        jarFillImage.fillAmount = Mathf.Lerp(jarFillImage.fillAmount, jarFillImageTargetValue, Time.deltaTime);
        if (UserManager.ExtraWords >= UserManager.ExtraWordsObjective)
        {
            if(jarFillImage.fillAmount > 0.95f)
            {
                // GenerateReward calls OpenPanelAndReinitialize, which sets the fill back to 0, so
                // this test stops passing on the next frame.
                this.GenerateReward();
            }
        }

        if (Input.GetKeyUp(KeyCode.Space))
        {
            EmitParticles();
        }
    }

    private void GenerateReward()
    {
        AudioManager.PlaySound("Jar-explosion");
        // Random.Range with ints excludes the maximum: coins come out as 125, 150, 175 or 200, and
        // stars as 3 to 5.
        rewardCoins = 100 + 25* Random.Range(1,5);
        rewardStars = Random.Range(3,6);

        textRewardCoins.text = "x" + this.rewardCoins;
        textRewardStars.text = "x" + rewardStars;

        UserManager.CleanExtraWordsAndCalculateNewObjective();
        OpenPanelAndReinitialize();
        EmitParticles();
        GameController.instance.viewController.UpdateExtraWordsValue();
        this.panelReward.SetActive(true);
    }

    public void CollectReward()
    {
        this.panelReward.SetActive(false);
        this.gameObject.SetActive(false);
        AudioManager.PlaySound("Jar-collected");
        AudioManager.PlaySound("Coins");
        StorageManager.AddCurrency(StorageManager.Currencies.Coins, this.rewardCoins);
        StorageManager.AddCurrency(StorageManager.Currencies.Stars, this.rewardStars);

        // The first-star panel shows only while the PlayerPrefs key is absent; setting the key
        // stops later collects from showing it again.
        if(!PlayerPrefs.HasKey("firstStarCollected") && GameController.instance.panelFirstStarFounded != null)
        {
            GameController.instance.panelFirstStarFounded.SetActive(true);
            PlayerPrefs.SetInt("firstStarCollected", 1);
        }

        GameController.instance.viewController.GenerateFloatingCoinsToCurrencyIcon(5, this.buttonCollect.transform.position);
        // The second burst uses starSprite for the star reward.
        GameController.instance.viewController.GenerateFloatingCoinsToCurrencyIcon(5, this.buttonCollect.transform.position,100, starSprite);

    }

    public void EmitParticles()
    {
        foreach(var particles in this.vegetablesParticles)
        {
            particles.Play();
        }
    }
}
