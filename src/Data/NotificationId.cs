/*
 * Gives each kind of notification a fixed integer identifier; the values are set explicitly and
 * have gaps.
 */
using UnityEngine;


namespace Data {
  public enum NotificationId {
    DailyReward = 0,
    FlowerWater = 1,
    FlowerHarvest = 13,
    Test = 99
  }

}
