/*
 * Drives a single popup that shows one message at a time, with one of three text/image layouts. It
 * also picks a button bar and decorative animals from the MessageType. While showingMessage is
 * set, Initialize only adds new messages to followingMessages. Continue clears the flag and passes
 * the next queued message back into Initialize, or hides the panel when none is left. The action
 * buttons play the shared click sound, act, and mostly close the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PanelMessage : MonoBehaviour {

    /// <summary>
    /// Initialize turns exactly one of these three layouts on.
    /// </summary>
    public GameObject messageWithImage;
    public GameObject messageWithoutImage;
    public GameObject messageWithoutText;

    public Image image;
    public Text textWithImage;
    public Text textWithoutImage;

    public GameObject bottomNormal;
    public GameObject bottomMistakeHintWithVideo;
    public GameObject bottomMistakeHintWithoutVideo;
    public GameObject bottomMistakeSocial;
    public GameObject bottomRateUs;
    public GameObject bottomShare;
    public GameObject pig;
    public GameObject dog;

    /// <summary>
    /// ShowRandomAnimal indexes 0 to 3, so this needs at least four entries. HideAllAnimals needs
    /// every entry to be non-null.
    /// </summary>
    public GameObject[] animalSpines;

    /// <summary>
    /// Pending messages in order; set to null once the last one has been taken.
    /// </summary>
    public List<Message> followingMessages = new List<Message>();

    /// <summary>
    /// Set when a message is shown and cleared by Continue or OnDisable, so a hidden panel never
    /// holds later calls in the queue.
    /// </summary>
    public bool showingMessage;

    public enum MessageType {
        Normal,
        MistakeHintWithVideo,
        MistakeHintWithoutVideo,
        MistakeSocial,
        RateUs,
        DogShare,
        DogShareSucces,
        EndOfMap,
        NoInternet,
        RandomSpineAnimal
    }

    public class Message {
        public bool withImage;
        public string messageText;
        public Sprite sprite;
        public MessageType messageType;

        public Message(bool withImageParam, string messageTextParam, Sprite spriteParam = null, MessageType messageTypeParam = MessageType.Normal) {
            withImage = withImageParam;
            messageText = messageTextParam;
            sprite = spriteParam;
            messageType = messageTypeParam;
        }
    }

    public void OnDisable() {
        showingMessage = false;
    }

    /// <summary>
    /// Example: while A is showing, a call with B only queues B. The next Continue takes B, finds
    /// the list empty, sets it to null and shows B with no queue behind it.
    /// </summary>
    public void Initialize(bool withImage, string message, Sprite sprite = null, List<Message> followingMessagesParam = null, MessageType messageType = MessageType.Normal) {
        //if we are showing another message. add the message to the queue
        if (showingMessage) {
            Message m = new Message(withImage, message, sprite, messageType);

            if (followingMessages == null)
                followingMessages = new List<Message>();

            followingMessages.Add(m);
            return;
        }
        else {
            showingMessage = true;
        }
        

        RelocateOnCanvas();
        
        HideAllAnimals();

        if (withImage) {
            // An image message with an empty string uses the image-only layout.
            if (message != string.Empty) {
                messageWithImage.SetActive(true);
                messageWithoutImage.SetActive(false);
                messageWithoutText.SetActive(false);
            }
            else {
                messageWithImage.SetActive(false);
                messageWithoutImage.SetActive(false);
                messageWithoutText.SetActive(true);
            }
            textWithImage.text = message;
            image.sprite = sprite;
            // A missing sprite is made fully transparent instead of showing as a blank white box.
            if (image.sprite == null)
                image.color = new Color(1, 1, 1, 0);
            else
                image.color = new Color(1, 1, 1, 1);
        }
        else {
            messageWithImage.SetActive(false);
            messageWithoutImage.SetActive(true);
            messageWithoutText.SetActive(false);
            textWithoutImage.text = message;
        }

        this.gameObject.SetActive(true);
        // The queue is replaced by the list passed in, and that list is null when Continue has
        // just taken the last item.
        this.followingMessages = followingMessagesParam;


        // Every bar and both characters are switched off first, so only the case below turns
        // anything on. RandomSpineAnimal gets no bar.
        bottomNormal.SetActive(false);
        bottomMistakeHintWithVideo.SetActive(false);
        bottomMistakeHintWithoutVideo.SetActive(false);
        bottomMistakeSocial.SetActive(false);
        bottomRateUs.SetActive(false);
        bottomShare.SetActive(false);
        pig.SetActive(false);
        dog.SetActive(false);
        switch (messageType) {
            case MessageType.Normal:
            case MessageType.NoInternet:
                bottomNormal.SetActive(true);
                break;
            case MessageType.MistakeHintWithVideo:
                bottomMistakeHintWithVideo.SetActive(true);
                break;
            case MessageType.MistakeHintWithoutVideo:
                bottomMistakeHintWithoutVideo.SetActive(true);
                break;
            case MessageType.MistakeSocial:
                bottomMistakeSocial.SetActive(true);
                break;
            case MessageType.RateUs:
                bottomRateUs.SetActive(true);
                pig.SetActive(true);
                break;
            case MessageType.DogShare:
                bottomShare.SetActive(true);
                dog.SetActive(true);
                break;
            case MessageType.DogShareSucces:
                bottomNormal.SetActive(true);
                dog.SetActive(true);
                break;
            case MessageType.EndOfMap:
                bottomNormal.SetActive(true);
                break;
            default:
                break;
        }
        // These types add one random animal; RateUs and DogShare use the pig or dog above instead.
        if( messageType == MessageType.MistakeHintWithVideo
            || messageType == MessageType.MistakeHintWithoutVideo
            || messageType == MessageType.MistakeSocial
            || messageType == MessageType.EndOfMap
            || messageType == MessageType.NoInternet
            || messageType == MessageType.RandomSpineAnimal)
            ShowRandomAnimal();
    }

    public void HideAllAnimals() {
        foreach (GameObject animal in animalSpines){
            animal.SetActive(false);
        }
    }

    public void ShowRandomAnimal() {
        // Range with int arguments leaves out its maximum, so this gives 0, 1, 2 or 3.
        int randomIndex = UnityEngine.Random.Range(0, 4);
        animalSpines[randomIndex].SetActive(true);
    }


    public void Continue(){
        AudioManager.PlaySoundGenericButton();

        showingMessage = false;

        if (followingMessages == null)
            this.gameObject.SetActive(false);
        else{
            Message m = followingMessages[0];
            // Remove takes the first match, which is the element at index 0 that was just read.
            followingMessages.Remove(m);
            if (followingMessages.Count == 0)
                followingMessages = null;
            Initialize(m.withImage, m.messageText, m.sprite, followingMessages, m.messageType);
        }
	}

	public void RelocateOnCanvas(){
		// Reparents the panel under the MainCanvas-tagged object and stretches it to the canvas
		// rect. If there is no such object, it only logs a warning and leaves the panel where it
		// is.
		GameObject canvas = GameObject.FindGameObjectWithTag("MainCanvas");
		if (canvas == null){
			Debug.LogWarning("Cant find canvas to allocate ShopPanel");
		}else{
			this.transform.SetParent(canvas.transform);
			this.transform.localScale = new Vector3(1,1,1);
			this.transform.localPosition = Vector3.zero;
				
            RectTransform parentRectTransform = canvas.GetComponent<RectTransform>();
			RectTransform rectTransform = this.gameObject.GetComponent<RectTransform>();

			rectTransform.anchoredPosition = Vector2.zero;
			rectTransform.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, parentRectTransform.rect.width);
			rectTransform.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, parentRectTransform.rect.height);
		}
	}

	public void UseHint(){
		AudioManager.PlaySoundGenericButton();

        // The panel closes only when there are enough coins; the analytics event is sent either
        // way.
        if (StorageManager.GetCurrency(StorageManager.Currencies.Coins) >= AppConfig.pricePowerUp_Hint) {
            GameController.instance.CallPowerUp_RevealLetter();
            this.gameObject.SetActive(false);
		}
				
		AnalyticsManager.ReportEvent ("UseHintFromPanelUserHelp", "levelId", GameController.currentLevelNumber);
	}

	public void OpenPanelSocial(){
		AudioManager.PlaySoundGenericButton();
		GameController.instance.viewController.OpenPanelSocial ();
		this.gameObject.SetActive (false);
	}

	public void RateUs(){
		AudioManager.PlaySoundGenericButton();
		// Records in PlayerPrefs that the rating page was opened.
		PlayerPrefs.SetInt ("RateUs", 1);
		string url = "https://play.google.com/store/apps/details?id=com.example.wordfarm";
		if( Application.platform == RuntimePlatform.IPhonePlayer ){
			url = "https://itunes.apple.com/us/app/example-app/idAPP_ID_PLACEHOLDER";
		}
		Application.OpenURL(url);
		this.gameObject.SetActive (false);
		AnalyticsManager.ReportEvent ("OpenRateUs", string.Empty, string.Empty);
	}

    public void GoToNextLevel() {
        AudioManager.PlaySoundGenericButton();

        // The level after the last unlocked one, passed to the Game scene through the static
        // currentLevelNumber.
        int nextLevel = UserManager.lastLevelUnlocked + 1;
        Debug.Log("You are going to play level: " + nextLevel);
        GameController.currentLevelNumber = nextLevel;
        SceneManager.LoadScene("Game");
    }

    public void Share() {
        AudioManager.PlaySoundGenericButton();

        PlayerPrefs.SetInt("dog_enabled", 1);
        // The panel is still flagged as showing, so this call queues the thank-you message, and
        // the Continue below then shows it. The dog button is refreshed only when the menu
        // controller exists.
        Initialize(true, "Thank you. Now Poppy will always accompany you in your Word Farm Adventures!", null, null, PanelMessage.MessageType.DogShareSucces);
        SocialManager.InviteFriends();
        AnalyticsManager.ReportEvent("SocialEvent", "eventType", "InviteFriendsFromMenu");
        if (MenuController.instance != null)
            MenuController.instance.UpdateDogButton();
        Continue();
    }

    public void LikeFacebook() {
        AudioManager.PlaySoundGenericButton();

        PlayerPrefs.SetInt("dog_enabled", 1);
        Initialize(true, "Thank you. Now Poppy will always accompany you in your Word Farm Adventures!", null, null, PanelMessage.MessageType.DogShareSucces);
        Application.OpenURL("https://www.facebook.com/examplestudio/");
        AnalyticsManager.ReportEvent("SocialEvent", "eventType", "LikeOurFacebook");
        if (MenuController.instance != null)
            MenuController.instance.UpdateDogButton();
        Continue();
    }
}
