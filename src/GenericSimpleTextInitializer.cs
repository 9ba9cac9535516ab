/*
 * Sets the text of an assigned UI Text on request, and does nothing when none is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class GenericSimpleTextInitializer : MonoBehaviour {

    public Text textComponent;

    public void Initialize(string textValue){
		if (textComponent != null) {
			textComponent.text = textValue;
		}
	}

}
