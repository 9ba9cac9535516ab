/*
 * Pops up a notice for achievements that just reached a level. The static InitializePanel stores
 * the list and instantiates the notice prefab under the canvas tagged MainCanvas, sized to fill
 * it. The new panel's Start reads the stored list, writes one localized line per achievement and
 * destroys the panel six seconds later.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class AchievementNotificationPanel : MonoBehaviour {

    /// <summary>
    /// Static so the panel created by InitializePanel can read it in its Start.
    /// </summary>
    public static List<AchievementsManager.AchievementClass> achievements;
    public Text textAchievements;

    public static void InitializePanel(List<AchievementsManager.AchievementClass> _achievements)
    {
       
        achievements = _achievements;


        GameObject go_panelAchievement = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/UI/PanelNotificationAchievement"));
        GameObject canvas = GameObject.FindGameObjectWithTag("MainCanvas");
        // Without a canvas the panel is still created, just left unparented.
        if (canvas == null)
        {
            Debug.LogWarning("Cant find canvas to allocate ShopPanel");
        }
        else
        {
            go_panelAchievement.transform.SetParent(canvas.transform);
            go_panelAchievement.transform.localScale = new Vector3(1f, 1f, 1f);
            go_panelAchievement.transform.localPosition = Vector3.zero;
            RectTransform rt = canvas.GetComponent<RectTransform>();
            RectTransform rt2 = go_panelAchievement.GetComponent<RectTransform>();
            rt2.anchoredPosition = new Vector2(0, 0);
            rt2.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rt.rect.width);
            rt2.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rt.rect.height);
        }
    }
    void Start()
    {
        this.textAchievements.text = string.Empty;
        if (achievements == null)
        {
            Debug.LogWarning("Achievement list is empty!!!");
            return;
        }

        foreach(AchievementsManager.AchievementClass achiev in achievements)
        {


            string newDesc = LanguageManager.GetString(achiev.description);
            // currentLevel was already advanced past the level just met, so currentLevel - 2
            // indexes its target: level 3 shows targetValue[1].
            newDesc = newDesc.Replace("NUM", CustomUtils.GetIntFormated(achiev.targetValue[Mathf.Clamp(achiev.currentLevel -2, 0, achiev.targetValue.Length-1)]));
            textAchievements.text += newDesc + "\n";
        }

        Invoke("DestroyNotifPanel",6);
    }

    void DestroyNotifPanel()
    {
        Destroy(gameObject);
    } 
}
