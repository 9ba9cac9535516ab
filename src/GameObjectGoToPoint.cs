/*
 * Moves an object toward a world point, covering a deltaTime*1.5 share of the remaining gap each
 * frame. Once within 5 units it shrinks, and it is destroyed when its x scale falls below 0.2.
 */
using UnityEngine;

public class GameObjectGoToPoint : MonoBehaviour {

    Vector3 directionTarget;

    public void Initialize(Vector3 target, bool removeParent = false)
    {
        this.directionTarget = target;

        if (removeParent)
        {
            // Re-parents to the grandparent, so the object needs a parent that itself has a
            // parent.
            this.transform.SetParent(this.transform.parent.parent);
        }
    }

    void Update()
    {
        this.transform.position = Vector3.Lerp(this.transform.position, directionTarget, Time.deltaTime * 1.5f);

        float distance =  Vector3.Distance(this.transform.position, directionTarget);

        if (distance < 5f)
        {
            this.transform.localScale =  Vector3.Lerp(this.transform.localScale, Vector3.zero, Time.deltaTime);
        }

        if(this.transform.localScale.x < 0.2f)
        {
            Destroy(this.gameObject);
        }
    }

	
}
