/*
 * Runs the makeup level's scene view. On preload it puts loaded textures into six idle-animation
 * materials and loaded sprites into the back-hair renderers, and it restores the original material
 * textures when disabled. When a dragged tool hovers a zone, the tool is tweened through that
 * zone's points and sent home. A one-shot handler on the drager's OnTweenOverAction then removes
 * the block layer and opens the matching popup or bar. The Refresh methods copy a popup's painted
 * canvas, stickers and "Diamods" group onto the face. First-time completions set a STEP flag on
 * MakeupPageManager, play the full-screen particle and ask it to check level completion.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class MakeupGameViewController : BaseView
{

	[Space]
	public SpriteRenderer m_Bg;

	public AudioClip bgm;
	/// <summary>
	/// Slid by ShowBella, searched by fixed child paths in ShowHair, and the owner of the Animator
	/// that HatComplete and BagComplete play.
	/// </summary>
	public Transform bella;


	[Header("眼睛部分")]
	public RenderTexturePainter leftEyeShadow;
	public RenderTexturePainter rightEyeshadow;
	public SpriteRenderer leftEyelash;
	public SpriteRenderer rightEyelash;
	public SpriteRenderer leftSticker;
	public SpriteRenderer rightSticker;
	/// <summary>
	/// Holds the two copies of the eye "Diamods" group; every eye refresh destroys and rebuilds its
	/// children.
	/// </summary>
	public Transform eyeContainer;
	/// <summary>
	/// Holds the single mouth "Diamods" copy; every mouth refresh destroys and rebuilds it.
	/// </summary>
	public Transform mouthContainer;


	[Header("腮红部分")]
	public Transform m_BlusherRoot;


	[Header("嘴巴部分")]
	public SpriteRenderer mouthLight;
	public SpriteRenderer mouthSticker;
	public RenderTexturePainter lipstickCanvas;




	[Header("工具")]
	public GameObject hairColorTool;



	[Space]
	public Material m_IdleAnimMat1;
	/// <summary>
	/// Each cached texture is the material's texture as found in PreLoadComplete, taken before it
	/// is overwritten, so OnDisable can put it back.
	/// </summary>
	private Texture m_CachedIdleAnimTex1;
	public Material m_IdleAnimMat2;
	private Texture m_CachedIdleAnimTex2;
	public Material m_IdleAnimMat3;
	private Texture m_CachedIdleAnimTex3;
	public Material m_IdleAnimMat4;
	private Texture m_CachedIdleAnimTex4;
	public Material m_IdleAnimMat5;
	private Texture m_CachedIdleAnimTex5;
	public Material m_IdleAnimMat6;
	private Texture m_CachedIdleAnimTex6;

	[Space]
	public SpriteRenderer m_BackHair1;
	public SpriteRenderer m_BackHair2;
	public SpriteRenderer m_BackHair3;

	public void ShowBella()
	{
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
		// Slides bella to local x 0.9 over 0.4 seconds.
		bella.DOLocalMoveX(0.9f, 0.4f).SetEase(Ease.InOutSine);
	}

	public void Init()
	{
		m_Bg.sprite = BasePageManager.loadedSprite ["Level_Makeup/bg.jpg"];
	}

	protected override void PreLoadComplete ()
	{
		base.PreLoadComplete ();
		mouthLight.sprite = loadedSprite ["Level_Makeup/mouthpopup/mousecolorshadow.png"];
		// The caching must come before the assignments below, or the original textures would be
		// lost for OnDisable.
		m_CachedIdleAnimTex1 = m_IdleAnimMat1.mainTexture;
		m_CachedIdleAnimTex2 = m_IdleAnimMat2.mainTexture;
		m_CachedIdleAnimTex3 = m_IdleAnimMat3.mainTexture;
		m_CachedIdleAnimTex4 = m_IdleAnimMat4.mainTexture;
		m_CachedIdleAnimTex5 = m_IdleAnimMat5.mainTexture;
		m_CachedIdleAnimTex6 = m_IdleAnimMat6.mainTexture;

		m_IdleAnimMat1.mainTexture = loadedTexture2D ["Level_Makeup/Idle1.png"];
		m_IdleAnimMat2.mainTexture = loadedTexture2D ["Level_Makeup/Idle2.png"];
		m_IdleAnimMat3.mainTexture = loadedTexture2D ["Level_Makeup/Idle3.png"];
		m_IdleAnimMat4.mainTexture = loadedTexture2D ["Level_Makeup/Idle4.png"];
		m_IdleAnimMat5.mainTexture = loadedTexture2D ["Level_Makeup/Idle5.png"];
		m_IdleAnimMat6.mainTexture = loadedTexture2D ["Level_Makeup/Idle6.png"];

		m_BackHair1.sprite = loadedSprite ["Level_Makeup/backhair1.png"];
		m_BackHair2.sprite = loadedSprite ["Level_Makeup/backhair2.png"];
		m_BackHair3.sprite = loadedSprite ["Level_Makeup/backhair3.png"];
	}

	/// <summary>
	/// 开始绘制眼影
	/// </summary>
	public void OnHoverEyeshadowZone(CollisionTriggerTool tool)
	{
		// Turning the tool off and blocking drag keeps the user from moving it while the scripted
		// path plays.
		tool.enabled = false;
		tool.SetDragEnable(false);
		Sequence s = DOTween.Sequence();
		// The zone's collider transform needs at least four children; each hop takes 0.4 s, so the
		// path lasts 1.6 s.
		Transform root = tool.currentCollider.transform;
		s.Append(tool.drager.dragTarget.DOMove(root.GetChild(0).position, 0.4f));
		s.Append(tool.drager.dragTarget.DOMove(root.GetChild(1).position, 0.4f));
		s.Append(tool.drager.dragTarget.DOMove(root.GetChild(2).position, 0.4f));
		s.Append(tool.drager.dragTarget.DOMove(root.GetChild(3).position, 0.4f));
		s.Play();
		// The block layer stays up through the path and the trip home; only the back handler
		// removes it.
		BlockLayer.Show("BlockLayer2");
		s.OnComplete(() =>
		{
			// Removing before adding keeps exactly one subscription even if the zone is hovered
			// again.
			tool.drager.OnTweenOverAction -= OnEyeShadowToolBack;
			tool.drager.OnTweenOverAction += OnEyeShadowToolBack;
			// The handler is subscribed before the tool is sent back, so it is in place when the
			// drager raises OnTweenOverAction.
			tool.drager.BackPosition();
			tool.SetDragEnable(true);
			tool.enabled = true;
		});
	}

	private void OnEyeShadowToolBack(UGUIDrag drager)
	{
		// The handler unsubscribes itself, so it runs once per hover.
		drager.OnTweenOverAction -= OnEyeShadowToolBack;
		BlockLayer.Remove();
		// Opens the eye popup and passes it the dragged target.
		BasePopUp.Show<MakeupEyePopupController>("MakeupEyePopup", drager.dragTarget);
	}

	/// <summary>
	/// 开始刷腮红
	/// </summary>
	public void OnHoverFaceshadowZone(CollisionTriggerTool tool)
	{
		// Unlike the eyeshadow path, this one hides the dragging tip first.
		tool.HideDraggingTip();
		tool.enabled = false;
		tool.SetDragEnable(false);
		Sequence s = DOTween.Sequence();
		Transform root = tool.currentCollider.transform;
		s.Append(tool.drager.dragTarget.DOMove(root.GetChild(0).position, 0.4f));
		s.Append(tool.drager.dragTarget.DOMove(root.GetChild(1).position, 0.4f));
		s.Append(tool.drager.dragTarget.DOMove(root.GetChild(2).position, 0.4f));
		s.Append(tool.drager.dragTarget.DOMove(root.GetChild(3).position, 0.4f));
		s.Play();
		BlockLayer.Show("BlockLayer2");
		s.OnComplete(() =>
		{
			tool.drager.OnTweenOverAction -= OnFaceShadowToolBack;
			tool.drager.OnTweenOverAction += OnFaceShadowToolBack;
			tool.drager.BackPosition();
			tool.SetDragEnable(true);
			tool.enabled = true;

		});
	}

	private void OnFaceShadowToolBack(UGUIDrag drager)
	{
		drager.OnTweenOverAction -= OnFaceShadowToolBack;
		BlockLayer.Remove();
		// Opens the blusher icon bar instead of a popup.
		MakeupPageManager.Instance.uiController.ShowSecondBar(MakeupPageManager.Instance.uiController.blusherIcons);
	}

	/// <summary>
	/// 开始拆衣服穿
	/// </summary>
	public void OnHoverBagZone(CollisionTriggerTool tool)
	{
		tool.HideDraggingTip();
		tool.enabled = false;
		tool.SetDragEnable(false);
		Sequence s = DOTween.Sequence();
		Transform root = tool.currentCollider.transform;
		// A single 0.4 s move to the zone's own position, so this zone needs no child points.
		s.Append(tool.drager.dragTarget.DOMove(root.position, 0.4f));
		s.Play();
		BlockLayer.Show("BlockLayer2");
		s.OnComplete(() =>
		{
			tool.drager.OnTweenOverAction -= OnBagToolBack;
			tool.drager.OnTweenOverAction += OnBagToolBack;
			tool.drager.BackPosition();
			tool.SetDragEnable(true);
			tool.enabled = true;
		});
	}

	private void OnBagToolBack(UGUIDrag drager)
	{
		drager.OnTweenOverAction -= OnBagToolBack;
		BlockLayer.Remove();
		// Passes the drager's own transform, not its dragTarget.
		MakeupPageManager.Instance.uiController.ShowBagPopup(drager.transform);
	}


	/// <summary>
	/// 组合眼部样式
	/// </summary>
	public void RefreshEyeStyle(MakeupEyePopupController ctr)
	{

		// Painters are initialised on first use, before their canvasMat is touched.
		if (!rightEyeshadow.isInited)
			rightEyeshadow.Init();
		if (!leftEyeShadow.isInited)
			leftEyeShadow.Init();

		// Both eyes get the same texture and mask from the popup painter.
		leftEyeShadow.canvasMat.mainTexture = ctr.eyeshadowPaint.canvasMat.mainTexture;
		rightEyeshadow.canvasMat.mainTexture = ctr.eyeshadowPaint.canvasMat.mainTexture;
		leftEyeShadow.canvasMat.SetFloat("_BlendSrc", 1);
		rightEyeshadow.canvasMat.SetFloat("_BlendSrc", 1);
		leftEyeShadow.maskTexture = ctr.eyeshadowPaint.maskTexture;
		rightEyeshadow.maskTexture = ctr.eyeshadowPaint.maskTexture;

		leftSticker.sprite = ctr.stick.sprite;
		rightSticker.sprite = ctr.stick.sprite;

		leftEyelash.sprite = ctr.eyelash.sprite;
		rightEyelash.sprite = ctr.eyelash.sprite;

		//清空延时钻
		List<GameObject> cachedDiamod = new List<GameObject>();
		for (int i = 0; i < eyeContainer.childCount; i++)
		{
			cachedDiamod.Add(eyeContainer.GetChild(i).gameObject);
		}
		for (int i = 0; i < cachedDiamod.Count; i++)
		{
			DestroyImmediate(cachedDiamod[i]);
		}

		Transform diamod = ctr.eyeContainer.Find("Diamods");
		// Passing true also reaches inactive sprites; the sorting change and component removal act
		// on the popup's own objects before they are copied.
		SpriteRenderer[] diamodSprite = diamod.GetComponentsInChildren<SpriteRenderer>(true);
		foreach (var item in diamodSprite)
		{
			item.sortingLayerName = "Default";
			item.sortingOrder = 0;
			DestroyImmediate(item.GetComponent<Collider2D>());
			DestroyImmediate(item.GetComponent<SpriteDrag>());
		}
		// The left copy is mirrored on x by a -1 scale and placed at a fixed offset; the right
		// copy further down keeps scale one.
		Transform leftDiamod = GameObject.Instantiate(diamod);
		leftDiamod.parent = eyeContainer;
		leftDiamod.localScale = new Vector3(-1, 1, 1);
		leftDiamod.localPosition = new Vector3(-2.88f, -0.92f, -0.9f);

		Transform rightDiamod = GameObject.Instantiate(diamod);
		rightDiamod.parent = eyeContainer;
		rightDiamod.localScale = Vector3.one;
		rightDiamod.localPosition = new Vector3(2.62f, -0.79f, -0.9f);

		//出一次粒子特效
		if (!MakeupPageManager.Instance.STEP_2)
		{
			MakeupPageManager.Instance.quanpingParticle.Play();
			MakeupPageManager.Instance.STEP_2 = true;
			MakeupPageManager.Instance.CheckLevelComplete();
			AudioManager.Instance.PlaySoundEffect("UI/magic");
		}
		else
		{
			AudioManager.Instance.PlaySoundEffect("UI/shiny");
		}
		// The shared particle is moved to the eye area and played on every refresh.
		MakeupPageManager.Instance.togetherParticle.transform.position = new Vector3(0.71f, 1.51f, 0);
		MakeupPageManager.Instance.togetherParticle.Play();
	}

	/// <summary>
	/// 开始涂嘴
	/// </summary>
	public void OnHoverMouthZone(CollisionTriggerTool tool)
	{
		tool.SetDragEnable(false);
		tool.enabled = false;
		Sequence s = DOTween.Sequence();
		Transform root = tool.currentCollider.transform;
		s.Append(tool.drager.dragTarget.DOMove(root.GetChild(0).position, 0.4f));
		s.Append(tool.drager.dragTarget.DOMove(root.GetChild(1).position, 0.4f));
		s.Append(tool.drager.dragTarget.DOMove(root.GetChild(2).position, 0.4f));
		s.Append(tool.drager.dragTarget.DOMove(root.GetChild(3).position, 0.4f));
		s.Play();
		BlockLayer.Show("BlockLayer2");
		s.OnComplete(() =>
		{
			tool.drager.OnTweenOverAction -= OnLipstickToolBack;
			tool.drager.OnTweenOverAction += OnLipstickToolBack;
			tool.drager.BackPosition();
			tool.SetDragEnable(true);
			tool.enabled = true;
		});
	}

	private void OnLipstickToolBack(UGUIDrag drager)
	{
		drager.OnTweenOverAction -= OnLipstickToolBack;
		BlockLayer.Remove();
		BasePopUp.Show<MakeupLisptickPopupController>("MakeupMouthPopup", drager.dragTarget);
	}

	public void RefreshMouthStyle(MakeupLisptickPopupController ctr)
	{

		if (!lipstickCanvas.isInited)
			lipstickCanvas.Init();

		lipstickCanvas.canvasMat.mainTexture = ctr.lisptickPaint.canvasMat.mainTexture;
		lipstickCanvas.canvasMat.SetFloat("_BlendSrc", 1);
		lipstickCanvas.maskTexture = ctr.lisptickPaint.maskTexture;

		mouthSticker.sprite = ctr.sticker.sprite;

		// Gives mouthLight's material the lipstick canvas texture as _MaskTex; Unity's
		// renderer.material is a per-renderer instance.
		mouthLight.material.SetTexture("_MaskTex", lipstickCanvas.canvasMat.mainTexture);


		//清空延时钻
		List<GameObject> cachedDiamod = new List<GameObject>();
		for (int i = 0; i < mouthContainer.childCount; i++)
		{
			cachedDiamod.Add(mouthContainer.GetChild(i).gameObject);
		}
		for (int i = 0; i < cachedDiamod.Count; i++)
		{
			DestroyImmediate(cachedDiamod[i]);
		}
		Transform diamod = ctr.mouthContainer.Find("Diamods");
		SpriteRenderer[] diamodSprite = diamod.GetComponentsInChildren<SpriteRenderer>(true);
		foreach (var item in diamodSprite)
		{
			item.sortingLayerName = "Default";
			// Mouth gems use sorting order 1, where eye gems use 0.
			item.sortingOrder = 1;
			DestroyImmediate(item.GetComponent<Collider2D>());
			DestroyImmediate(item.GetComponent<SpriteDrag>());
		}
		Transform rightDiamod = GameObject.Instantiate(diamod);
		rightDiamod.parent = mouthContainer;
		rightDiamod.localScale = Vector3.one;
		// One unmirrored copy sits at the container's origin.
		rightDiamod.localPosition = Vector3.zero;

		//出一次粒子特效
		if (!MakeupPageManager.Instance.STEP_4)
		{
			MakeupPageManager.Instance.quanpingParticle.Play();
			MakeupPageManager.Instance.STEP_4 = true;
			MakeupPageManager.Instance.CheckLevelComplete();
			AudioManager.Instance.PlaySoundEffect("UI/magic");
		}
		else
		{
			AudioManager.Instance.PlaySoundEffect("UI/shiny");
		}
		MakeupPageManager.Instance.togetherParticle.transform.position = new Vector3(0.74f, 0.54f, 0);
		MakeupPageManager.Instance.togetherParticle.Play();
	}



	/// <summary>
	/// 改变腮红
	/// </summary>
	public void ChangeBlusher(GameObject go)
	{
		var name = go.name;
		// Takes the text after the last underscore, so "icon_3" gives "3" and finds "blusher_3". A
		// name with no underscore gives the whole name.
		string index = name.Substring(name.LastIndexOf("_") + 1);
		Transform target = m_BlusherRoot.Find("blusher_" + index);
		// The previous blusher is hidden even when no target is found; in that case
		// m_CurrentBlusher still points at the hidden one.
		if (m_CurrentBlusher)
			m_CurrentBlusher.gameObject.SetActive(false);
		if (target)
		{
			target.gameObject.SetActive(true);
			m_CurrentBlusher = target;
		}

		MakeupPageManager.Instance.quanpingsmallParticle.transform.position = new Vector3(0.75f, 0.69f, 0f);
		MakeupPageManager.Instance.quanpingsmallParticle.Play();

		AudioManager.Instance.PlaySoundEffect("UI/shiny");
		// Replaces the page's sound list, then plays one entry at random.
		GamePageManager.gamePageInstance.SetSounds(new string[] { "Common/perfect", "Common/amazing", "Common/stunning" });
		GamePageManager.gamePageInstance.PlayRandomSound();
	}


	public void HatComplete()
	{
		// STEP_1 is shared with OnTool1Back; only this path changes bella's pose, and only if it
		// runs first.
		if (!MakeupPageManager.Instance.STEP_1)
		{
			bella.GetComponentInChildren<Animator>().Play("Change_To_Pose2");
			AudioManager.Instance.PlaySoundEffect("Level_Makeup/trendystyle");
			MakeupPageManager.Instance.quanpingParticle.Play();
			MakeupPageManager.Instance.STEP_1 = true;
			MakeupPageManager.Instance.CheckLevelComplete();
			AudioManager.Instance.PlaySoundEffect("UI/magic");
		}
	}

	public void BagComplete()
	{
		// Same first-time guard, on STEP_5, with the "glass" animation.
		if (!MakeupPageManager.Instance.STEP_5)
		{
			bella.GetComponentInChildren<Animator>().Play("glass");
			AudioManager.Instance.PlaySoundEffect("Level_Makeup/rocktheparty");
			MakeupPageManager.Instance.STEP_5 = true;
			MakeupPageManager.Instance.quanpingParticle.Play();
			AudioManager.Instance.PlaySoundEffect("UI/magic");
			MakeupPageManager.Instance.CheckLevelComplete();
		}
	}

	private void OnDisable()
	{
		// Unity's bool check on objects skips nulls and destroyed materials, and textures never
		// cached because preload did not run.
		if (m_CachedIdleAnimTex1 && m_IdleAnimMat1)
			m_IdleAnimMat1.mainTexture = m_CachedIdleAnimTex1;
		if (m_CachedIdleAnimTex2 && m_IdleAnimMat2)
			m_IdleAnimMat2.mainTexture = m_CachedIdleAnimTex2;
		if (m_CachedIdleAnimTex3 && m_IdleAnimMat3)
			m_IdleAnimMat3.mainTexture = m_CachedIdleAnimTex3;
		if (m_CachedIdleAnimTex4 && m_IdleAnimMat4)
			m_IdleAnimMat4.mainTexture = m_CachedIdleAnimTex4;
		if (m_CachedIdleAnimTex5 && m_IdleAnimMat5)
			m_IdleAnimMat5.mainTexture = m_CachedIdleAnimTex5;
		if (m_CachedIdleAnimTex6 && m_IdleAnimMat6)
			m_IdleAnimMat6.mainTexture = m_CachedIdleAnimTex6;
	}

	private Transform m_CurrentBlusher;

	/// <summary>
	/// Counts OnTool1Hover calls; every 90 calls advance the hair stage.
	/// </summary>
	private int m_hoverHairTick;
	/// <summary>
	/// Starts at stage 1, so 90 calls reach stage 2 and 180 reach stage 3.
	/// </summary>
	private int m_hairShowIndex = 1;

	public void OnTool1Hover(CollisionTriggerTool tool)
	{
		m_hoverHairTick++;
		if (m_hoverHairTick == 90)
		{
			m_hoverHairTick = 0;
			m_hairShowIndex++;
			ShowHair(m_hairShowIndex);
			// At stage 3 the tip is removed, the back handler is subscribed and currentCollider is
			// destroyed, which ends this hover sequence.
			if (m_hairShowIndex == 3)
			{
				if (tool.draggingTip)
					Destroy(tool.draggingTip);
				tool.drager.OnTweenOverAction -= OnTool1Back;
				tool.drager.OnTweenOverAction += OnTool1Back;
				Destroy(tool.currentCollider);
			}
		}
	}

	private void OnTool1Back(UGUIDrag drager)
	{
		drager.OnTweenOverAction -= OnTool1Back;
		// Unlike the other back handlers, this one removes no block layer and only sets STEP_1 if
		// it is still false.
		if (!MakeupPageManager.Instance.STEP_1)
		{
			MakeupPageManager.Instance.quanpingParticle.Play();
			MakeupPageManager.Instance.STEP_1 = true;
			MakeupPageManager.Instance.CheckLevelComplete();
			AudioManager.Instance.PlaySoundEffect("UI/magic");
		}
	}


	/// <summary>
	/// 按阶段切换发型显示
	/// </summary>
	public void ShowHair(int index)
	{
		// Only stages 2 and 3 change anything. Each stage hides the previous hair pieces and shows
		// the next, and a missing path makes Find return null and throw.
		switch (index)
		{
			case 2:
				bella.Find("root/body/face/backhair1/backhair1").gameObject.SetActive(false);
				bella.Find("root/body/face/backhair1/backhair2").gameObject.SetActive(true);
				bella.Find("root/body/face/zafa1/hair2").gameObject.SetActive(true);
				bella.Find("root/body/face/hair/hair/hairfront_1").gameObject.SetActive(false);
				bella.Find("root/body/face/hair/hair/hairfront_2").gameObject.SetActive(true);


				bella.Find("root/body/face/hair/zafa2/zafa2/zafa2").gameObject.SetActive(true);
				break;
			case 3:
				bella.Find("root/body/face/backhair1/backhair2").gameObject.SetActive(false);
				bella.Find("root/body/face/backhair1/backhair3").gameObject.SetActive(true);
				bella.Find("root/body/face/zafa1/hair2").gameObject.SetActive(false);
				bella.Find("root/body/face/zafa1/zafa3").gameObject.SetActive(true);
				bella.Find("root/body/face/hair/hair/hairfront_2").gameObject.SetActive(false);
				bella.Find("root/body/face/hair/hair/hairfront_3").gameObject.SetActive(true);

				bella.Find("root/body/face/hair/zafa2/zafa2/zafa2").gameObject.SetActive(false);
				break;
		}
	}
}
