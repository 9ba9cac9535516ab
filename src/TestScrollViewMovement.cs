using UnityEngine;
using UnityEngine.UI;

public class TestScrollViewMovement : MonoBehaviour
{

    public RectTransform content;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKey("up"))
        {
            // Pressing up moves the content down, which scrolls the view toward higher blocks at
            // 10000 units per second regardless of frame rate.
            content.localPosition += Vector3.down * Time.deltaTime * 10000.0f;
        }
        if (Input.GetKey("down"))
        {
            content.localPosition += Vector3.up * Time.deltaTime * 10000.0f;
        }
    }
}
