/*
 * Drifts a UI element toward a random point inside a container rect, picks a new point every one
 * to three seconds, and mirrors its x scale to face that point. Start caches the RectTransform
 * before the first pick, because the pick and Update both read it.
 */
using UnityEngine;

public class CanvasButterfly : MonoBehaviour
{
    void Start()
    {
        Debug.Log(rectContainer.rect.xMin + " / " + rectContainer.rect.xMax);
        Debug.Log(rectContainer.rect.yMin + " / " + rectContainer.rect.yMax);

        myRectTransform = gameObject.GetComponent<RectTransform>();

        RandomizeNextTargetPosition();
    }

    void RandomizeNextTargetPosition()
    {
        targetPosition = new Vector3(Random.Range(rectContainer.rect.xMin, rectContainer.rect.xMax), Random.Range(rectContainer.rect.yMin, rectContainer.rect.yMax), 0f);

        if (targetPosition.x < myRectTransform.anchoredPosition.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
        }
        else
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
        }

        // Each pick schedules the next one by name, so the loop keeps itself going.
        Invoke("RandomizeNextTargetPosition", Random.Range(1f, 3f));
    }

    void Update()
    {
        // Lerping by deltaTime times speed covers a share of the remaining gap each frame, so the
        // motion slows as it nears the target.
        myRectTransform.anchoredPosition = Vector3.Lerp(myRectTransform.anchoredPosition, targetPosition, Time.deltaTime * speed);
    }

    public RectTransform rectContainer;
    private RectTransform myRectTransform;
    public Vector3 targetPosition;
    public float speed = 1f;
}
