/*
 * Draws one achievement row and lets the player claim its coin reward. InitializeButton reads the
 * achievement's value and levels, picks the target to show, and fills the description, star slots,
 * claim button and next-level text. It then zeroes the bar so Update can ease it toward value over
 * target. ReclaimReward pays for the current reward level, records the claim through
 * AchievementsManager, raises the in-memory reward level and redraws this row and the manager's
 * list. A claim is pending while currentRewardLevel is below currentLevel.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementButton : MonoBehaviour
{
    public Text description;
    public Text text_value;
    public Text text_nextLevelValue;
    public Image progressBarBg;
    public Image progressBar;
    public float progress_target;
    public float progress_value;
    public Image[] level_slots;
    public GameObject GO_checkAchievementCompleted;
    public GameObject claimButton;
    public string achievementPrefabID;
    private AchievementsManager.AchievementClass ach;
    public Text textReward;
    /// <summary>
    /// Coins per reward level; a claim pays this times currentRewardLevel, e.g. 150 when claiming
    /// reward level 3.
    /// </summary>
    public const int rewardByLevel = 50;
    public int debugAmmountValue = 1;
    /// <summary>
    /// Starting the bar empty on each enable makes Update animate it filling again whenever the row
    /// is shown.
    /// </summary>
    private void OnEnable()
    {
        progressBar.fillAmount = 0; 
    }
    public void InitializeButton(AchievementsManager.AchievementClass achievement)
    {
        this.ach = achievement;
        this.GO_checkAchievementCompleted.SetActive(false);
        this.text_nextLevelValue.text = string.Empty;
        this.achievementPrefabID = achievement.PlayerPref_ID;

        progress_value = 0;
        progress_target = 0;

        progressBarBg.sprite = achievement.icons[0];
        progressBar.sprite = achievement.icons[1];
        
        progress_value = achievement.currentValue;

        // With an unclaimed reward, the target shown belongs to that reward level
        // (currentRewardLevel 2 with currentLevel 4 shows targetValue[1]); otherwise it is the
        // current level's target, or the last one once every level is passed.
        if(achievement.currentRewardLevel < achievement.currentLevel)
        {
            this.progress_target = achievement.targetValue[Mathf.Clamp(achievement.currentRewardLevel - 1,0,10)];
        }
        else if (achievement.currentLevel <= achievement.targetValue.Length)
        {
            progress_target = achievement.targetValue[Mathf.Clamp(achievement.currentLevel - 1, 0, 10)];
        }
        else
        {
            progress_target = achievement.targetValue[Mathf.Clamp(achievement.targetValue.Length-1, 0, 10)];
        }
        
        string newDesc = LanguageManager.GetString(achievement.description);
        newDesc = newDesc.Replace("NUM", CustomUtils.GetIntFormated(progress_target));
        this.description.text = newDesc;

        foreach (var level in level_slots)
        {
            level.sprite = null;
        }

        int i = 0;
        // Slots below index currentRewardLevel - 1, one per claimed level, get icons[1] and the
        // rest get icons[0]; with currentRewardLevel 3, slots 0 and 1 are filled.
        for (i = 0; i < achievement.targetValue.Length; i++)
        {
            //Caso ya pasé el 1er nivel empiezo a pintar en las posiciones de las estrellas
            if (achievement.currentRewardLevel - 1 > i)
            {
                this.level_slots[i].sprite = achievement.icons[1];
            }
            else
            {
                this.level_slots[i].sprite = achievement.icons[0];
            }
        }
        
        //Desactivar islots sobrantes
        for (; i < level_slots.Length; i++)
        {
            // i continues from the target count, so slots with no matching target are hidden.
            this.level_slots[i].gameObject.SetActive(false);
        }
        



        if(achievement.currentRewardLevel < achievement.currentLevel)
        {
            this.claimButton.SetActive(true);
            this.textReward.text = "x" + AchievementButton.rewardByLevel * ach.currentRewardLevel;
            this.text_nextLevelValue.text = string.Empty;
        }
        else
        {
            this.claimButton.SetActive(false);
            // A currentLevel above the target count means every level is reached, so only the
            // completed mark shows.
            if (achievement.currentLevel > achievement.targetValue.Length)
            {
                GO_checkAchievementCompleted.SetActive(true);
            }
            else
            {
                // The clamp to 0..5 is written back into the shared achievement; the next-level
                // text reads targetValue[currentLevel - 1] and is shown only below level 5.
                achievement.currentLevel = Mathf.Clamp(achievement.currentLevel,0,5);

                if(achievement != null && achievement.currentLevel < 5 && achievement.targetValue.Length >= achievement.currentLevel)
                    this.text_nextLevelValue.text = LanguageManager.GetString("next-level") + ": " + CustomUtils.GetIntFormated(achievement.targetValue[achievement.currentLevel - 1]);
            }
        }



        
        this.text_value.text = LanguageManager.GetString("current") + ": " +CustomUtils.GetIntFormated(progress_value);

        progressBar.fillAmount = 0;
    }
    public void ReclaimReward()
    {
        StorageManager.AddCurrency(
            StorageManager.Currencies.Coins,
            rewardByLevel * ach.currentRewardLevel);

        //Incremento nivel reclamación
        AchievementsManager.IncrementAchievementRewardLevel(achievementPrefabID);
        // Both the saved counter and this object move up, so the redraw shows the claim before
        // InitializeAchievements rebuilds every row from the saved data.
        ach.currentRewardLevel++;
        InitializeButton(ach);
        AudioManager.PlaySoundGenericButton();
        AudioManager.PlaySound("Claim");
        MenuController.instance.GenerateFloatingCoinsToCurrencyIcon(rewardByLevel, transform.position);
        MenuController.instance.achievementsManager.InitializeAchievements();
        MenuController.instance.achievementsManager.CheckIfTherePendingToClaimAchievements();
    }
    private void Update()
    {
        // (v*100/t)*0.01 equals v/t, so 30 of 120 heads toward 0.25, closing a deltaTime*2 share
        // of the remaining gap each frame.
        progressBar.fillAmount = Mathf.Lerp(
            progressBar.fillAmount,
            ((progress_value*100)/progress_target)*0.01f,
            Time.deltaTime*2);
    }
    public void Debug_IncreaseValue()
    {
        // Adds debugAmmountValue to the saved value and saves, then rebuilds the manager's list
        // before redrawing this row.
        AchievementsManager.IncrementAchievementValue(this.achievementPrefabID, debugAmmountValue);
        AchievementsManager._main.InitializeAchievements();
        this.InitializeButton(ach);
    }
}
