/*
 * Editor-created asset describing one kind of flower: its name and prices, growth time, unlock
 * rule, reward scheme, and the sprites for its seed bag and growth stages.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObjects/MetaFlower")]
public class MetaFlower : ScriptableObject
{
    public string flowerName;
    public int price;
    public int priceFertilizer;
    public float totalMinutes;

    public enum TypeUnlock
    {
        UnlockedByDefault,
        FacebookLike
    }

    public TypeUnlock typeUnlock;

    public string howToUnlock;

    public enum TypeReward
    {
        Once,
        Many
    }

    public TypeReward typeReward;

    public int reward;

    public int maxTimes;

    public float timeBetweenRewardsInMinutes;


    public Sprite bagSeedSprite;

    public List<Sprite> growthSprites;
}
