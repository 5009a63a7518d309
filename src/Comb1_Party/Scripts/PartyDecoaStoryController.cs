/*
 * Plays the story scene that follows level completion. PreLoadComplete saves the shared
 * end-animation material's texture and replaces it with a preloaded one; OnDisable puts the saved
 * texture back. StartDrowningAnim is a fixed timeline of music, sounds, three dialog lines and one
 * white flash, and it finishes by starting the manager's ShowLevelComplete. StopDrowningAnim cuts
 * that timeline short.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PartyDecoaStoryController : BaseView {

	[Space(20)]
	public SpriteRenderer m_Bg, m_Bg2;

	public AudioClip m_StoryBgMusic;

	public Animator m_StoryAnimator;

	public Material m_EndAnimMat1;
	Texture m_CachedEndAnimTex1;

	[Space(20)]
	public TalkUIController talkUIController;

	public Transform btnSkip;

	[HideInInspector]
	public bool clickedUnderBed;

	public void Init()
	{
		m_Bg.sprite = BasePageManager.loadedSprite["Level_Party/bg2.jpg"];
	}

	protected override void PreLoadComplete()
	{
		base.PreLoadComplete();

		// The original texture is stored first so OnDisable can restore it; the material is a
		// shared asset, so the change would otherwise remain.
		m_CachedEndAnimTex1 = m_EndAnimMat1.mainTexture;
		m_EndAnimMat1.mainTexture = loadedTexture2D["Level_Party/endanim1.png"];
		m_Bg.sprite = BasePageManager.loadedSprite["Level_Party/bg2.jpg"];
	}

    /// <summary>
    /// The waits add up to 35.3 s plus one frame: 2.5 + 2.2 until the skip button appears, then
    /// 5.3, 4, 0.8, 4, 7.5, 2, 1 and 6.
    /// </summary>
    public IEnumerator StartDrowningAnim()
    {
		AudioManager.Instance.PlayBgMusic(m_StoryBgMusic);

        AudioManager.Instance.PlaySoundEffect("Level_Party/WaterSplash",1f);
        // The animator is shown at half scale while the Drowning state plays.
        m_StoryAnimator.transform.localScale = Vector3.one * 0.5f ;
        m_StoryAnimator.Play("Drowning");
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(2.5f);
        //Sound:Swimming!!!!
        AudioManager.Instance.PlayMusic("Level_Party/swimmingsound",1f,true,false);
        
        AudioManager.Instance.PlaySoundEffect("Level_Party/fearscreaming",1f);
        yield return new WaitForSeconds(2.2f);

		btnSkip.DOScale(1,.7f).SetEase(Ease.OutBack);

		DialogManager.GetInstance().SetActive(true);
		DialogManager.GetInstance().ShowDialog(0);

		yield return new WaitForSeconds(5.3f);

		AudioManager.Instance.StopMusicByPath("Level_Party/swimmingsound");
		yield return new WaitForSeconds(4f);

		PartyDecoaManager.Instance.uiController.StartCoroutine(PartyDecoaManager.Instance.uiController.FlashWhiteScreen(.8f,.8f));
		// This wait equals the 0.8 s fade-in, so bg2 is swapped while the screen is fully white
		// and the 0.8 s fade-out reveals the new sprite.
		yield return new WaitForSeconds(.8f);
		m_Bg2.sprite = BasePageManager.loadedSprite["Level_Party/bg3.png"];

		yield return new WaitForSeconds(4f);
		DialogManager.GetInstance().ShowDialog(1);
		yield return new WaitForSeconds(7.5f);

		AudioManager.Instance.PlaySoundEffect("Level_Party/coughing");
		yield return new WaitForSeconds(2f);

		AudioManager.Instance.PlaySoundEffect("Level_Party/heart");
		yield return new WaitForSeconds(1f);

		DialogManager.GetInstance().ShowDialog(2);
		
		yield return new WaitForSeconds(6f);

		PartyDecoaManager.Instance.StartCoroutine(PartyDecoaManager.Instance.ShowLevelComplete());
    }

    public void StopDrowningAnim()
    {
        // This stops StartDrowningAnim because the manager starts it on this component. A flash
        // already running keeps going, because it runs on the UI controller.
        StopAllCoroutines();

        AudioManager.Instance.StopMusicByPath("Level_Party/swimmingsound");

		DialogManager.GetInstance().HideAll();

		// Setting the speed to zero freezes the animator on its current frame without resetting
		// it.
		m_StoryAnimator.speed = 0;
    }

	void OnDisable()
	{
		// Both are Unity objects tested for existence, so nothing is restored if the preload never
		// ran or if the material is gone.
		if(m_CachedEndAnimTex1 && m_EndAnimMat1)m_EndAnimMat1.mainTexture = m_CachedEndAnimTex1;
	}
}
