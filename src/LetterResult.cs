/*
 * Represents one cell of the answer grid. Initialize sets the cell up hidden, and SetVisible
 * reveals it with an animation and pays coins for a star cell. A cell not fixed in the grid can be
 * dragged, and each Drag call broadcasts the cell and a pointer x through the static
 * OnEndDragLetter event. Setting FixedInGrid locks the cell against dragging and recolours it.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LetterResult : MonoBehaviour
{
	public string letterStr;
	public Image imageLetter;
	public Text textLetter;
	public GameObject iconStar;
	public GameObject highlightPanel;

	public Animator animator;

	public Color[] bgColors;

	public bool isVisible = false;

	// Flag to determine if the word was found as extra word
	// and cannot be swapped on level
	bool fixedInGrid;

	private bool isSpecialStar = false;
	Transform initialParent;

	RectTransform mainCanvas = null;
    
    public int idRow;
    public int setIdOnRow;

    /// <summary>
    /// Starts with an empty handler, so it can be invoked without a null check even when nothing
    /// has subscribed.
    /// </summary>
    public static event DragAction OnEndDragLetter = (a, b) => { };




	public delegate void DragAction(GameObject letter, float mousePosX);
    
    /// <summary>
    /// Setting true hides the highlight and recolours the cell. Setting false only clears the flag
    /// and leaves the colour as it was.
    /// </summary>
    public bool FixedInGrid
	{
		get { return fixedInGrid; }
		set
		{
			fixedInGrid = value;

			if (value)
			{
				highlightPanel.SetActive(false);
				if (ColorUtility.TryParseHtmlString("#95D286FF", out Color cor))
	                GetComponent<Image>().color = cor;
	            else
	                GetComponent<Image>().color = Color.green;
			}
		}
	}

	public void OnEnable()
	{
		// Recorded again each time the cell is enabled.
		initialParent = this.transform.parent;
	}
    
	public void Initialize(string letter, bool _isSpecialStar = false)
	{
		letterStr = letter;
		textLetter.text = letter.ToUpper ();

		// A comma becomes a blank cell with no text and no background image.
		if (letter == ",")
		{
			textLetter.text = string.Empty;
			imageLetter.enabled = false;
		}

		isSpecialStar = _isSpecialStar;
		iconStar.SetActive (isSpecialStar);

		transform.localPosition = Vector3.zero;
		SetHidden ();
	}
    
	public void SetHidden()
	{
		imageLetter.color = bgColors [0];
		textLetter.enabled = false;
	}

	public void SetVisible(bool canRewardSpecialWord = true)
	{
		isVisible = true;

		imageLetter.color = bgColors [1];
		textLetter.enabled = true;	
		animator.Play ("Reveal");

		// Special letter was swaped

		iconStar.SetActive (false);
		// The 5-coin star reward is paid only while the level is above lastLevelUnlocked, that is
		// before its first clear is recorded, and only when a GameController exists. The star icon
		// is hidden in every case.
		if (canRewardSpecialWord && isSpecialStar && GameController.currentLevelNumber > UserManager.lastLevelUnlocked && GameController.instance != null)
		{
			StorageManager.AddCurrency (StorageManager.Currencies.Coins, 5);
			GameController.instance.viewController.UpdateCurrenciesValues ();

			GameController.instance.viewController.GenerateFloatingCoinsToCurrencyIcon (1, this.transform.position, 0);
		}
    }

    [ContextMenu("Update text")]
    public void UpdateLetter(string letter)
    {
        letterStr = letter;
        textLetter.text = letter.ToUpper();
    }
    
	public void BeginDrag()
	{
		if (fixedInGrid)
			return;
        
		AudioManager.PlaySound ("Button-001");

        highlightPanel.SetActive(true);
    }

	public void Drag()
	{
		if (fixedInGrid)
			return;

		Vector3 drag = Input.mousePosition;
        
		// With more than one touch, the first touch position replaces the mouse position.
		if (Input.touchCount > 1)
		{
			drag = Input.GetTouch(0).position;
		}

		// In the Game scene, the screen point is converted to a world point on the canvas tagged
		// MainCanvas and that x is sent. In any other scene, the raw screen x is sent.
		if (SceneManager.GetActiveScene().name == "Game")
		{
			// Convert touch pos from screen space (2D 1920 x 1080) to world
			RectTransform mainCanvasLocal = GameObject.FindGameObjectWithTag("MainCanvas").GetComponent<RectTransform>();

			RectTransformUtility.ScreenPointToWorldPointInRectangle(mainCanvasLocal,
				drag, Camera.main,
				out Vector3 result);
            
			OnEndDragLetter(gameObject, result.x);

        }
		else
			OnEndDragLetter(gameObject, drag.x);
    }

	public void EndDrag()
	{
		if (fixedInGrid)
			return;

		AudioManager.PlaySound ("Button-006");

        highlightPanel.SetActive(false);
    }
}
