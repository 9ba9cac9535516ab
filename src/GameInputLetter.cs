/*
 * A letter button the player swipes across. Initialize loads its sprite set and shows the letter
 * in upper case, Update eases the button toward targetPosition, and pointer entry is passed to the
 * GameController, which decides whether the letter joins the word.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameInputLetter : MonoBehaviour, IPointerEnterHandler
{
	public string letter;
	public Text inputText;
	public Image inputSprite;

	public Vector3 targetPosition;
	public Object[] sprites;

	public void Initialize(string _letter, string vegetableName)
	{
		// Load veggies sprites based on source veggie
		sprites = Resources.LoadAll("Vegetables/" + vegetableName);

		letter = _letter;
		inputText.text = letter.ToUpper ();

		Restart ();
	}	

	void Update()
	{
		// Each frame covers a 4 × deltaTime share of the remaining distance, about 6.7 percent at
		// 60 fps.
		transform.position = Vector3.Lerp (transform.position, targetPosition, Time.deltaTime * 4);
	}

	public void SetSelected()
	{
		inputSprite.sprite = (Sprite)sprites [2];
	}

	public void Restart()
	{
		inputSprite.sprite = (Sprite)sprites [3];
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		GameController.instance.OnPointerEnter(eventData, this);
	}
}
