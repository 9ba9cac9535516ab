/*
 * On retina screens, divides local scale by 1.5 once, then removes itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIReduceOnRetina
	: MonoBehaviour
{
	void Start ()
	{
		if( CustomUtils.isRetina() )
		{
			this.transform.localScale /= 1.5f;
		}
		
		Destroy( this );
	}
}
