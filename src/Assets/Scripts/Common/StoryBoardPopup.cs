/*
 * Shows a picture and caption while a voice clip plays, then closes itself after the given
 * seconds. ShowStoryBoardWithText fills the fields right after Show returns, and OnStart and
 * OnShow read them; Close stops the clip by the same path.
 */
using UnityEngine.UI;

public class StoryBoardPopup : BasePopUp
{
	public Image image;
	public Text txtInfo;

	string m_ImagePath;
	string m_Text;
	string m_VoicePath;
	float m_Seconds;

	public static StoryBoardPopup ShowStoryBoardWithText(string imagePath, string text, string voicePath, float seconds)
	{
		var popup = Show<StoryBoardPopup>("StoryBoardPopup");
		popup.m_ImagePath = imagePath;
		popup.m_Text = text;
		popup.m_VoicePath = voicePath;
		popup.m_Seconds = seconds;
		return popup;
	}

	protected override void OnStart()
	{
		base.OnStart();
		txtInfo.text = m_Text;
		StartCoroutine(LoadSpriteAndReplace(m_ImagePath, image));
	}

	protected override void OnShow()
	{
		base.OnShow();
		AudioManager.Instance.PlayMusic(m_VoicePath);
		Invoke("Close", m_Seconds);
	}

	public override void Close()
	{
		AudioManager.Instance.StopMusicByPath(m_VoicePath);
		base.Close();
	}
}
