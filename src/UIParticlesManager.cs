/*
 * Animates pooled UI images that fly from one position to another. Start builds a fixed pool of 25
 * hidden particle objects, EmitParticle reuses the next slot in turn, and Update moves, spins,
 * fades and finally hides each enabled particle. The pool lives in static fields, so EmitParticle
 * works only after a manager instance has run Start, and does nothing before then.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIParticlesManager : MonoBehaviour
{
	public class UIParticle{
		public bool isEnabled;
		public GameObject gameObject;
		public Image image;
		public Vector3 posFrom;
		public Vector3 posTo;
		public float speed;
		public float rotationSpeed;
		public string audioOut;
	}

	public static bool isInitialized;
	public static int poolSize = 25;
	public static UIParticle[] arrayParticles;
	public static int currentParticle;

	void Start ()
	{
		currentParticle = 0;
		arrayParticles = new UIParticle[poolSize];

		for (int i = 0; i < poolSize; i++) {
			UIParticle uip = new UIParticle ();
			uip.isEnabled = false;
			GameObject newParticle = Instantiate (Resources.Load<GameObject> ("Effects/UIParticle"));
			newParticle.transform.SetParent (this.transform);
			newParticle.transform.localScale = new Vector3 (1, 1, 1);
			newParticle.transform.localPosition = Vector3.zero;
			uip.gameObject = newParticle;
			uip.image = newParticle.GetComponent<Image> ();
			newParticle.SetActive (false);
			arrayParticles [i] = uip;
		}
		isInitialized = true;
	}

	void Update ()
	{
		foreach (UIParticle up in arrayParticles) {
			if (up != null && up.isEnabled) {

				// Each frame moves a fraction deltaTime*speed of the way toward posTo. At 60 fps
				// with speed 1 that is about 1.7 percent, so the particle slows as it nears the
				// target.
				up.gameObject.transform.position = Vector3.Slerp (up.gameObject.transform.position, up.posTo, Time.deltaTime * up.speed);
				up.gameObject.transform.Rotate (0, 0, Time.deltaTime * up.rotationSpeed);

				float d = Vector3.Distance (up.gameObject.transform.position, up.posTo);
				// Within 50 units the alpha eases toward zero. Below 0.25 units the particle is
				// hidden and its slot is freed.
				if (d < 50) {
					Color c = up.image.color;
					c.a = Mathf.Lerp (c.a, 0, Time.deltaTime);
					up.image.color = c;
				}

				if (d < .25f) {
					up.gameObject.SetActive (false);
					up.isEnabled = false;
					if (!string.IsNullOrEmpty (up.audioOut)) {
					}
				}
			}
		}
	}

	public static void EmitParticle(Sprite _sprite, Vector3 _posFrom, Vector3 _posTo, float scaleFactor = 1f, float _speed = 1f, float initialRotation = 0f, float rotationSpeed = 0f, string _audioIn = "", string _audioOut = "")
	{
		if (!isInitialized)
			return;
		UIParticle uip = GetNextParticle ();
		uip.isEnabled = true;
		uip.image.sprite = _sprite;
		uip.image.color = Color.white;
		uip.posFrom = _posFrom;
		uip.posTo = _posTo;
		uip.gameObject.transform.position = uip.posFrom;
		uip.gameObject.transform.localScale = new Vector3 (1f, 1f, 1f) * scaleFactor;
		uip.gameObject.transform.localEulerAngles = new Vector3 (0, 0, initialRotation);
		uip.rotationSpeed = rotationSpeed;
		uip.speed =  _speed;
		if (!string.IsNullOrEmpty (_audioIn)) {
		}

		uip.audioOut = _audioOut;
		uip.gameObject.SetActive (true);
	}

	public static UIParticle GetNextParticle()
	{
		// The index is incremented before it is read, so the first emission uses index 1 and index
		// 0 is used only after wrapping. When the pool cycles round, a particle still in flight is
		// taken over.
		currentParticle++;
		if (currentParticle >= poolSize) {
			currentParticle = 0;
		}
		return arrayParticles [currentParticle];
	}

}
