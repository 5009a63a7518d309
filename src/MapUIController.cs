/*
 * Slides the map page's buttons into place with staggered tweens and matching sounds, and keeps
 * the sound toggle, the saved "audio" preference and the listener volume in step.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class MapUIController : MonoBehaviour
{

	public Toggle btnSound;
	public RectTransform btnHome;
	public RectTransform btnMoregame;
	public RectTransform btnStore;

	public void Init ()
	{
		btnStore.GetComponent<RawImage> ().texture = BasePageManager.loadedTexture2D ["HomePage/store.png"];
	}

	public IEnumerator ShowUI ()
	{
		yield return new WaitForSeconds (0.1f);
		// The tween delays of 0.2s and 0.4s are the same values passed as the last argument of the
		// sound calls that go with them.
		btnHome.DOAnchorPosY (-60, 0.2f).SetEase (Ease.OutBack);
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing");
		btnMoregame.DOAnchorPosY (-170, 0.2f).SetEase (Ease.OutBack).SetDelay (0.1f);
		(btnSound.transform as RectTransform).DOAnchorPosY (-50f, 0.2f).SetEase (Ease.OutBack).SetDelay (0.2f);
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing", 1f, 0.2f);
		btnStore.DOAnchorPosX (-80, 0.3f).SetEase (Ease.OutBack).SetDelay (0.4f);
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing", 1f, 0.4f);

		// A stored value of 1 means sound is on, so the toggle is on when muted. With no saved
		// value it starts off.
		var audio = PlayerPrefs.GetInt ("audio", 1);
		btnSound.GetComponent<Toggle> ().isOn = audio == 0 ? true : false;
		// The listener is added after isOn is set, so the initial assignment does not call
		// OnAudioChange. Each call to ShowUI adds one more listener.
		btnSound.GetComponent<Toggle> ().onValueChanged.AddListener (OnAudioChange);
	}

	void OnAudioChange (bool flag)
	{
		AudioManager.Instance.PlaySoundEffect ("UI/button_common");
		btnSound.GetComponent<Toggle> ().isOn = flag;
		PlayerPrefs.SetInt ("audio", flag ? 0 : 1);
		// Turning the toggle on mutes all audio and saves 0.
		AudioListener.volume = flag ? 0 : 1;
		PlayerPrefs.Save ();
	}
}
