using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

// a button that can flash between its default colour and a highlight to draw the finger
public class CustomButton : MonoBehaviour {

	public Color defaultColor = Color.white;
	private Color flashColor = new Color (1f, 0.8f, 0.25f);

	private bool flashing;

	public void startFlash() {
		startFlash (0f);
	}

	public void startFlash(float delay) {
		resetFlash ();
		flashing = true;
		GetComponent<Image> ().DOColor (flashColor, 0.4f).SetEase (Ease.InOutSine).SetLoops (-1, LoopType.Yoyo).SetDelay (delay);
	}

	public void resetFlash() {
		Image image = GetComponent<Image> ();
		DOTween.Kill (image);
		flashing = false;
		image.color = defaultColor;
	}

	public bool isFlashing() {
		return flashing;
	}

}
