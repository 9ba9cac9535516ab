/*
 * Caches this object's Camera in Initialize, and Update returns early until that has happened.
 */
using UnityEngine;

public class GameCameraController : MonoBehaviour
{
    public Vector2 clampXPositions;
    private Camera camera;

    public void Initialize()
    {
        camera = gameObject.GetComponent<Camera>();
    }

    private void Update()
    {
        if (camera == null)
            return;
    }
}
