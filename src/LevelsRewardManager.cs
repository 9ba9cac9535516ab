/*
 * Keeps a process-wide list of levels that grant a reward, each typed as chapter or region. Start
 * sets the static instance, starts an empty list and keeps the object across scene loads; AddLevel
 * appends through that instance, so Start must have run.
 */
using System.Collections.Generic;
using UnityEngine;


public class LevelsRewardManager : MonoBehaviour
{
    public static LevelsRewardManager instance;

    public List<RewardedLevel> rewardedLevels;

    [System.Serializable]
    public class RewardedLevel
    {
        public int levelId;
        public enum RewardTypes { Chapter, Region}
        public RewardTypes rewardType;
        public int adRewardAmmount;
    }

    void Start()
    {
        instance = this;
        this.rewardedLevels = new List<RewardedLevel>();

        DontDestroyOnLoad(this.gameObject);
    }

    public static void AddLevel(int levelId,RewardedLevel.RewardTypes rewardType)
    {
        RewardedLevel level = new RewardedLevel();
        level.levelId = levelId;
        level.rewardType = rewardType;
        LevelsRewardManager.instance.rewardedLevels.Add(level);
    }
}
