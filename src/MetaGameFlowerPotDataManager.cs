/*
 * Keeps in memory the saved state of twelve pots, stored in files flower_1.json to flower_12.json.
 * InitializeData loads them in id order, SaveData writes one back by its 1-based id, and
 * CheckIfFlowersNeedsWaterOrHarvest scans them for pots needing the player.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MetaGameFlowerPotDataManager
{
    public static List<MetaGameFlowerPot.FlowerClass> flowerPotsData = new List<MetaGameFlowerPot.FlowerClass>();

    public static void InitializeData()
    {
        MetaGameFlowerPot.FlowerClass newFlower = new MetaGameFlowerPot.FlowerClass();
        flowerPotsData.Clear();

        // Loads ids 1 to 12. A null result is replaced by a new default FlowerClass, so the list
        // always ends up with twelve entries.
        for (int i = 1; i < 13; i++)
        {
            newFlower = CustomUtils.ReadAndLoadJson<MetaGameFlowerPot.FlowerClass>(newFlower, "flower_" + i + ".json");
            if (newFlower == null)
            {
                newFlower = new MetaGameFlowerPot.FlowerClass();
            }
            flowerPotsData.Add(newFlower);
        }
    }

    public static void SaveData(MetaGameFlowerPot.FlowerClass flowerData, int id)
    {
        // The id is 1-based: id 1 updates index 0 and writes flower_1.json. InitializeData must
        // have filled the list first.
        flowerPotsData[id - 1] = flowerData;
        CustomUtils.SaveToJSON<MetaGameFlowerPot.FlowerClass>(flowerData, "flower_" + id + ".json");
    }


    /// <summary>
    /// Returns true if any growing pot's upgrade time has passed, or if any pot is waiting for
    /// water or for its reward. A null entry returns false at once, even if earlier pots needed
    /// attention.
    /// </summary>
    public static bool CheckIfFlowersNeedsWaterOrHarvest()
    {
        if(flowerPotsData == null)
        {
            return false;
        }

        bool needsAttention = false;
        foreach (MetaGameFlowerPot.FlowerClass flower in flowerPotsData)
        {
            if (flower == null)
            {
                return false;
            }
            if(flower.currentAction == MetaGameFlowerPot.FlowerPotActions.Growing)
            {
                if (DateTime.Now > flower.timeForUpgrade)
                {
                    needsAttention = true;
                }
            }
            else if (flower.currentAction == MetaGameFlowerPot.FlowerPotActions.WaterLvlUp || flower.currentAction == MetaGameFlowerPot.FlowerPotActions.Reward)
            {
                needsAttention = true;
            }
        }

        return needsAttention;
    }
}
