/*
 * Initialize shows either the tick or the reward icon, never both. ShowTick turns the tick on but
 * leaves the icon as it was.
 */
using UnityEngine;

public class TickBox : MonoBehaviour {
    public GameObject tick;
    public GameObject iconReward;

    public void Initialize(bool completed) {
        tick.SetActive(completed);
        iconReward.SetActive(!completed);
    }

    public void ShowTick() {
        tick.SetActive(true);
    }
}
