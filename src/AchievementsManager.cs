/*
 * Tracks multi-level achievements and saves their progress as a JSON array in the local file
 * achievements.sma. The static map achievementsContent, keyed by PlayerPref_ID, holds each saved
 * level, value and rewardLevel. InitializeAchievements seeds that map with defaults, overlays the
 * saved file, copies the records into the achievements array, advances levels whose targets are
 * met, builds one AchievementButton per achievement and saves again. The static
 * IncrementAchievementValue and IncrementAchievementRewardLevel change the map and save at once,
 * and do nothing until the map exists. achievementsCopy lets static code reach the same
 * achievement objects to spot levels reached and raise OnReachedCompletion.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using SimpleJSON;

public class AchievementsManager : MonoBehaviour { 


    /// <summary>
    /// Design data (description key, ID, one target per level in targetValue, icons) plus runtime
    /// state copied from the saved record; currentLevel starts at 1 and is one more than the levels
    /// reached, and currentRewardLevel likewise counts levels paid plus one.
    /// </summary>
    [System.Serializable]
    public class AchievementClass
    {
        public string description;
        public string PlayerPref_ID;
        //Juego ->Playerpref
        public int[] targetValue;
        public bool completed;

        //nuevo logro para mensaje
        public bool isNewAchieved;
        public int currentValue;
        public int currentLevel;
        public int currentRewardLevel;

        public Sprite[] icons;

        /// <summary>
        /// The same object held in achievementsContent, so level changes made through it reach the
        /// saved file.
        /// </summary>
        public AchievementsManager.AchievementJSONClass achievementJson;
    }

    [System.Serializable]
    public class AchievementJSONClass
    {
        public string tag;
        public int level;
        public int value;
        public int rewardLevel;
    }
    public static AchievementsManager _main;
    /// <summary>
    /// Counts levels reached during one InitializeAchievements pass; any count above zero makes the
    /// button bounce.
    /// </summary>
    int newAchievements = 0;

    public GameObject buttonAchievements;


    public GameObject gridLayout;
    public Text text_NumAchievements;

    public AchievementsManager.AchievementClass[] achievements;
    /// <summary>
    /// Assigned the same array as achievements, not copies of its elements, so static code changes
    /// the objects the rows use.
    /// </summary>
    public static AchievementsManager.AchievementClass[] achievementsCopy;


    public static bool isJsonInitialized;
    public static Dictionary<string, AchievementsManager.AchievementJSONClass> achievementsContent;
    public static bool achievementReadyForCollect = false;


    public GameObject prefabAchievementButton;



    /// <summary>
    /// Before the first InitializeAchievements, achievementsCopy is null, so this shows the idle
    /// state.
    /// </summary>
    public void Initialize()
    {
        _main = this;
        this.ShowButtonBouncing(CheckIfTherePendingToClaimAchievements());
    }


    /// <summary>
    /// Builds default records (level 1, value 0, rewardLevel 1) only the first time; later calls
    /// keep the existing map and its unsaved changes. A repeated PlayerPref_ID makes Dictionary.Add
    /// throw.
    /// </summary>
    public void InitializeLocalAchievements()
    {
        if (achievementsContent == null)
        {
            achievementsContent = new Dictionary<string, AchievementJSONClass>();
            foreach (AchievementsManager.AchievementClass item in achievements)
            {
                AchievementsManager.AchievementJSONClass newJson = new AchievementsManager.AchievementJSONClass(); ;
                newJson.tag = item.PlayerPref_ID;
                newJson.level = 1;
                newJson.value = 0;
                newJson.rewardLevel = 1;
                achievementsContent.Add(item.PlayerPref_ID, newJson);

            }
            AchievementsManager.isJsonInitialized = true;
        }
    }

    public void ShowButtonBouncing(bool isEnabled)
    {
        if (this.buttonAchievements != null)
        {
            Animator animator = this.buttonAchievements.GetComponent<Animator>();
            if (animator != null)
            {
                animator.enabled = true;
                if (isEnabled)
                {
                    animator.Play("BounceLoop");
                }
                else
                {
                    animator.Play("Idle");
                }
            }
        }
    }
    /// <summary>
    /// Reads the array written by SaveAchievementsOnLocal and applies each record by tag; tags not
    /// already in the map are skipped and so vanish at the next save. Needs
    /// InitializeLocalAchievements to have built the map first.
    /// </summary>
    public void LoadAchievementsFromLocal()
    {
        string localJSON = LocalStorage.ReadLocalFile("achievements.sma");
        JSONNode JNode = JSON.Parse(localJSON);
        for (int i = 0, nodeCount = JNode.Count; i < nodeCount; i++)
        {
            string tag = (string)JNode[i]["tag"];
            if (achievementsContent.ContainsKey(tag))
            {
                achievementsContent[tag].tag = tag;
                achievementsContent[tag].level = JNode[i]["level"].AsInt; 
                achievementsContent[tag].value = JNode[i]["value"].AsInt;
                achievementsContent[tag].rewardLevel = JNode[i]["rewardLevel"].AsInt;
            }

        }
    }
    /// <summary>
    /// Este metodo es para los que llaman al logro para que auto guarden los logros en caso de querer guardar en cascada
    /// </summary>
    /// <param name="tag"> Id del logro</param>
    /// <param name="valueToAdd"> Cantidad de valor a incrementar</param>
    /// <param name="autoSave">Auto guardar el logro por default esta en true</param>
    public static void IncrementAchievementValue(string tag, int valueToAdd, bool autoSave = true)
    {
        // Before the map exists the increment is dropped, not queued.
        if (AchievementsManager.isJsonInitialized == false)
        {
            Debug.LogWarning("Achievment manager alert: Json not initialized");
            return;
        }
        Debug.Log("Achievement incremented: " + tag + " >> " + valueToAdd);
        // Runs before the stored value changes, comparing and updating the achievementsCopy
        // objects.
        WarnPlayerOfCompletionOfAchievement(tag, valueToAdd);

        if (achievementsContent.ContainsKey(tag))
        {
            achievementsContent[tag].value = achievementsContent[tag].value +valueToAdd;
        }


        // Passing false lets callers batch several changes and save once with
        // SaveAchievementsOnLocal.
        if(autoSave)
            AchievementsManager.SaveAchievementsOnLocal();
    }

    public static void IncrementAchievementRewardLevel(string tag, bool autoSave = true)
    {
        if (AchievementsManager.isJsonInitialized == false)
        {
            Debug.LogWarning("Achievment manager alert: Json not initialized");
            return;
        }

        if (achievementsContent.ContainsKey(tag))
        {
            achievementsContent[tag].rewardLevel++;
        }
        if (autoSave)
            AchievementsManager.SaveAchievementsOnLocal();
    }

    public static void SaveAchievementsOnLocal()
    {
        if (AchievementsManager.isJsonInitialized == false)
            return;


        // Joins each record's JsonUtility output into a JSON array; i counts the records written
        // so no comma follows the last, e.g. two records give [{...},{...}] and an empty map gives
        // [].
        string JSONContent = "[";
        int i = 0;
        foreach (KeyValuePair<string, AchievementsManager.AchievementJSONClass> achekey in AchievementsManager.achievementsContent)
        {
            JSONContent += JsonUtility.ToJson(achekey.Value);
            i++;
            if (i < achievementsContent.Count)
                JSONContent += ",";
        }

         JSONContent += "]";
       
       
        LocalStorage.SaveLocalFile("achievements.sma", JSONContent);
    }
    public void InitializeAchievements()
    {
        // Defaults come first so the load has keys to fill.
        InitializeLocalAchievements();
        if (LocalStorage.FileExists("achievements.sma"))
        {
            LoadAchievementsFromLocal();
        }
        


        newAchievements = 0;
        int completedAchievements = 0;
        // Old rows are removed so repeated calls, such as after a claim, do not stack buttons.
        CustomUtils.RemoveAllChilds(this.gridLayout.transform);
        for (int i = 0; i < achievements.Length; i++)
        {
            string tag = achievements[i].PlayerPref_ID;
            AchievementsManager.AchievementClass ach = achievements[i];
            AchievementJSONClass achievement_content = null;
            if (achievementsContent.ContainsKey(tag))
            {
                achievement_content = achievementsContent[tag];
                ach.currentValue = achievement_content.value;
                ach.currentLevel = achievement_content.level;
                ach.currentRewardLevel = achievement_content.rewardLevel;
                ach.achievementJson = achievement_content;
                // The count uses the saved level read before CheckAchievement runs, so levels
                // reached in this pass are counted on the next call.
                if (ach.currentLevel >= 6)
                    completedAchievements++;
            }
            else
            {
                // Without a record the achievement gets defaults but no row.
                ach.completed = false;
                ach.currentLevel = 1;
                ach.currentRewardLevel = 1;
                continue;
            }


            // Levels are advanced before the row is built so the row shows them.
            CheckAchievement(i, ach);
            GenerateAchievementButton(ach);
        }


        if (newAchievements > 0)
        {
            ShowButtonBouncing(true);
        }


        this.text_NumAchievements.text = completedAchievements + " / " + this.achievements.Length;


        SaveAchievementsOnLocal();
        AchievementsManager.achievementsCopy = this.achievements;
    }

    /// <summary>
    /// Reads achievements[id]; achievementClass only receives isNewAchieved, and
    /// InitializeAchievements passes the same object. It recurses once per level reached, so
    /// targets {10,50,100} with value 60 at level 1 pass 10 and 50 and stop at level 3. At
    /// targets+1 the level is pinned and the achievement is marked completed.
    /// </summary>
    public void CheckAchievement(int id, AchievementsManager.AchievementClass achievementClass)
    {
        AchievementsManager.AchievementClass achievement = achievements[id];

        if (achievement.currentLevel >= achievement.targetValue.Length + 1)
        {
            achievement.currentLevel = achievement.targetValue.Length + 1;
            achievements[id].completed = true;

            Debug.Log("Achievement " + achievement.description + " completed already.");
            return;
        }

        // The guard above keeps currentLevel - 1 below the target count.
        if (achievement.currentValue >= achievement.targetValue[achievement.currentLevel -1])
        {
            achievementClass.isNewAchieved = true;
            CompleteLevel(id);
            CheckAchievement(id, achievementClass);
        }
    }

    /// <summary>
    /// Moves the saved record and the in-memory level together; achievementJson is set here, since
    /// InitializeAchievements only checks achievements that have a record.
    /// </summary>
    private void CompleteLevel(int id)
    {
        achievements[id].achievementJson.level = achievements[id].achievementJson.level + 1;
        achievements[id].currentLevel = achievements[id].currentLevel+1;
        newAchievements++;
        // Reaching level 6 feeds the ACHIEVEMENTS_COMPLETED achievement through the normal
        // increment, which also saves.
        if (achievements[id].currentLevel >= 6)
        {
            //En caso de ser el logro del ultimo nivel se aumenta un logro mas
            //en el contador de logros completados
            AchievementsManager.IncrementAchievementValue("ACHIEVEMENTS_COMPLETED", 1);
            achievements[id].completed = true;
        }

        achievements[id].achievementJson.level = Mathf.Clamp(achievements[id].achievementJson.level, 0, 6);
        achievements[id].currentLevel = Mathf.Clamp(achievements[id].currentLevel, 0, 6);
        AudioManager.PlaySound("Effects/Achievement");
        ShowButtonBouncing(true);
    }
    public void GenerateAchievementButton(AchievementsManager.AchievementClass achievement)
    {
        GameObject item = CustomUtils.InstantiateGameObjectOnParent(prefabAchievementButton, gridLayout.transform);
        AchievementButton achievementButton = item.GetComponent<AchievementButton>();
        // A prefab without AchievementButton yields an uninitialized row.
        if (achievementButton != null)
        {
            achievementButton.InitializeButton(achievement);
        }
    }

    public bool CheckIfTherePendingToClaimAchievements()
    {
        bool toReturn = false;
        if (achievementsCopy == null)
            return false;

        foreach (AchievementsManager.AchievementClass achievement in AchievementsManager.achievementsCopy)
        {
            // One achievement whose level is above its reward level is enough to return true; the
            // result is also kept in achievementReadyForCollect.
            if (achievement.currentLevel > achievement.currentRewardLevel)
                toReturn = true;
        }

        achievementReadyForCollect = toReturn;
        return toReturn;
    }

    /// <summary>
    /// recibe la key y el valor que se a incrementar al valor de logro pasados
    /// </summary>
    /// <param name="tag"></param>
    /// <param name="valueToAdd"></param>
    public static void  WarnPlayerOfCompletionOfAchievement(string tag, int valueToAdd)
    {
        // For each achievement with this tag, checks whether the increment crosses the current
        // level's target from below: with target 50, a value of 45 plus 10 crosses, while a value
        // of 50 already at the target does not. A crossing lists the achievement and advances
        // currentLevel so later calls compare against the next target; currentValue grows by
        // valueToAdd either way.
        List<AchievementClass> achievements = new List<AchievementClass>();
        bool achievementRegistered = false;
        if (achievementsCopy == null)
            return;
        foreach (AchievementsManager.AchievementClass achievement in AchievementsManager.achievementsCopy)
        {
            if (achievement.PlayerPref_ID == tag)
            {
                //IMPORTANTE -> debemos de agregar a la lista de logros cumplidos para de ahi
                //mandarlos a la pantalla de aviso
                Debug.Log("Found achievement to warn!");
                Debug.Log("achievement desc : " + LanguageManager.GetString(achievement.description));
                Debug.Log("achievement target value : " + achievement.targetValue[Mathf.Clamp(achievement.currentLevel-1,0, achievement.targetValue.Length-1)]);
                Debug.Log("achievement value : " + achievement.currentValue);
                Debug.Log("achievement updated value : " + (achievement.currentValue + valueToAdd).ToString());
                if (achievement.currentValue < achievement.targetValue[Mathf.Clamp(achievement.currentLevel - 1, 0, achievement.targetValue.Length - 1)]
                    && achievement.currentValue + valueToAdd >= achievement.targetValue[Mathf.Clamp(achievement.currentLevel - 1, 0, achievement.targetValue.Length - 1)])
                {
                    Debug.Log("achievement :" + achievement.description + " completed!");
                    achievementRegistered = true;
                    achievements.Add(achievement);
                    achievement.currentLevel++;
                }
                achievement.currentValue = achievement.currentValue + valueToAdd;
                if(MenuController.instance != null)
                {
                    MenuController.instance.UpdateAchievementsButton();
                }
            }
        }


        if (achievementRegistered)
        {
            achievementReadyForCollect = true;
            // Listeners get all achievements crossed in this call at once.
            AchievementsManager.OnReachedCompletion(achievements);
        }
    }

    public delegate void AchievementAction(List<AchievementsManager.AchievementClass> achievementList);
    /// <summary>
    /// Starts with an empty handler so raising the event needs no null check.
    /// </summary>
    public static event AchievementsManager.AchievementAction OnReachedCompletion = delegate (List<AchievementsManager.AchievementClass> a) { };
}
