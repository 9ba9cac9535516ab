/*
 * Spins its transform every frame by rotSpeed degrees per second per axis.
 */
using UnityEngine;

public class AutoRotate : MonoBehaviour
{
    public Vector3 rotSpeed;

    private void Update()
    {
        transform.Rotate(Time.deltaTime * rotSpeed);
    }
}
