/// <summary>
/// Popup whose map button closes it and starts loading MapPage after a 0.5 s delay.
/// </summary>
public class PresentPopupController : BasePopUp
{
	public void OnClickMap()
	{
		AudioManager.Instance.PlaySoundEffect("UI/button_common");
		Close();
		Loading.Create("MapPage", 0.5f);
	}
}
