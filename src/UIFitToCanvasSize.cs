/*
 * Resizes this object's RectTransform to canvasRect's width and height once at start, keeping its
 * anchors, then removes this component.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIFitToCanvasSize
	: MonoBehaviour
{
	public RectTransform canvasRect = null;
	
	private void Start()
	{
		var rectTransform = this.gameObject.GetComponent<RectTransform>();
		// If either rect is missing, nothing is resized and the component stays attached.
		if( this.canvasRect == null || 
		    rectTransform == null )
		{
			return;
		}
		
		rectTransform.SetSizeWithCurrentAnchors( RectTransform.Axis.Horizontal, this.canvasRect.rect.width );
		rectTransform.SetSizeWithCurrentAnchors( RectTransform.Axis.Vertical, this.canvasRect.rect.height );
		Destroy( this );
	}
}
