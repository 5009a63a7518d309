/*
 * Sets up the car scene from preloaded assets and reacts to each repair step finishing. Each
 * completion handler sets its CarRepairManager STEP flag only if it is not yet set, plays effects
 * and calls CheckLevelComplete. Scene changes such as hiding the light or cover and swapping the
 * tyre are applied on every call. The stain step counts finished stains, and the third one arms a
 * back-tween handler for STEP_5; the dirty step also completes on the drag's back-tween.
 * ChangeColourCar takes a number from the clicked object's name, loads the matching colour sprite
 * and records the index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using System;

public class CarRepairViewController : BaseView
{
	[Space]
	[SerializeField]
	public SpriteRenderer m_Bg;
	public Transform m_Cotainer;
	[SerializeField]
	public SpriteRenderer carBody;
	[SerializeField]
	public SpriteRenderer carcover;
	[SerializeField]
	public RenderTexturePainter cardirty;
	[SerializeField]
	public Transform carLight;
	[SerializeField]
	public SpriteRenderer carRightTyreOld;
	[SerializeField]
	public SpriteRenderer carRightTyreNew;
	[SerializeField]
	public SpriteRenderer colourCar;
	[SerializeField]
	public AudioClip bgm;
	[SerializeField]
	public ParticleSystem replaceParticle;

	/// <summary>
	/// Counts finished stain wipes. It is never reset, so only the third wipe attaches
	/// OnStainToolBack.
	/// </summary>
	int m_StainCount;

	/// <summary>
	/// Set by ChangeColourCar from the name suffix; it stays 0 until then.
	/// </summary>
	int m_SelectCarIndex;

	public void Init()
	{
		m_Bg.sprite = BasePageManager.loadedSprite["Level_CarRepair/bg.jpg"];
		// cardirty needs its sourceTexture before Init is called.
		cardirty.sourceTexture = BasePageManager.loadedTexture2D["Level_CarRepair/car/dirty.png"];
		cardirty.Init();
		carBody.sprite = BasePageManager.loadedSprite["Level_CarRepair/car/car.png"];
		carcover.sprite = BasePageManager.loadedSprite["Level_CarRepair/car/carcover.png"];
		AudioManager.Instance.PlayBgMusic(bgm, true);
	}

	public void OnLightComplete()
	{
		if (!CarRepairManager.Instance.STEP_3)
		{
			AudioManager.Instance.PlaySoundEffect("Level_CarRepair/male_all_done", 1f, 0f);
			CarRepairManager.Instance.quanpingParticle.Play();
			CarRepairManager.Instance.STEP_3 = true;
			CarRepairManager.Instance.CheckLevelComplete(true);
			AudioManager.Instance.PlaySoundEffect("UI/magic", 1f, 0f);
		}
		carLight.GetComponent<Renderer>().enabled = false;
	}

	public void OnDirtyComplete(ScribbleCleanTool tool)
	{
		// OnDirtyToolBack removes itself, so this one-shot subscription completes STEP_1 when the
		// tool returns.
		tool.drager.OnTweenOverAction += OnDirtyToolBack;
		GameObject.Destroy(tool.painterCanvas[0].gameObject);
		// Uses a fixed world position for the small particle effect.
		CarRepairManager.Instance.quanpingsmallParticle.transform.position = new Vector3(0.54f, 0.11f, 0f);
		CarRepairManager.Instance.quanpingsmallParticle.Play();
		AudioManager.Instance.PlaySoundEffect("UI/shiny", 1f, 0f);
	}

	private void OnDirtyToolBack(UGUIDrag drager)
	{
		drager.OnTweenOverAction -= OnDirtyToolBack;
		if (!CarRepairManager.Instance.STEP_1)
		{
			CarRepairManager.Instance.quanpingParticle.Play();
			CarRepairManager.Instance.STEP_1 = true;
			CarRepairManager.Instance.CheckLevelComplete(true);
			AudioManager.Instance.PlaySoundEffect("UI/magic", 1f, 0f);
		}

	}

	public void OnWireComplete()
	{
		if (!CarRepairManager.Instance.STEP_4)
		{
			CarRepairManager.Instance.quanpingParticle.Play();
			CarRepairManager.Instance.STEP_4 = true;
			CarRepairManager.Instance.CheckLevelComplete(true);
			AudioManager.Instance.PlaySoundEffect("UI/magic", 1f, 0f);
		}
		carcover.enabled = false;
		foreach (var childps in carcover.GetComponentsInChildren<ParticleSystem>())
			childps.Stop();
	}

	public void OnHoverStain(CollisionTriggerTool tool)
	{
		// The tool moves to the stain's p1 point in 0.2 s and then along to p2 over 1.5 s. The
		// offset aligns the trigger point with each point. The looping sound's id lets this
		// instance be stopped alone.
		var offset = tool.drager.orginToTriggerOffset;
		var target1 = tool.currentCollider.transform.Find("p1").position + offset;
		var target2 = tool.currentCollider.transform.Find("p2").position + offset;
		tool.SetDragEnable(false);
		var drag = tool.drager.dragTarget;
		var seq = DOTween.Sequence();
		seq.Append(drag.DOMove(target1, 0.2f));
		seq.Append(drag.DOMove(target2, 1.5f));
		seq.Play();
		tool.HideDraggingTip();
		var id = AudioManager.Instance.PlayMusic("Level_CarRepair/penpen", 1, true, true);
		BlockLayer.Show("BlockLayer2");
		seq.OnComplete(() =>
		{
			AudioManager.Instance.StopMusicByGUID(id);
			CarRepairManager.Instance.togetherParticle.transform.position = tool.currentCollider.transform.position;
			CarRepairManager.Instance.togetherParticle.Play();
			AudioManager.Instance.PlaySoundEffect("UI/shiny", 1f, 0f);
			// Destroying the collider keeps a wiped stain from triggering again.
			GameObject.Destroy(tool.currentCollider.gameObject);
			tool.enabled = false;
			tool.SetDragEnable(true);
			tool.enabled = true;
			tool.drager.BackPosition(-1);
			m_StainCount++;
			// The handler is attached only on the third finished stain, so STEP_5 waits for all
			// three.
			if (m_StainCount == 3)
			{
				tool.drager.OnTweenOverAction -= OnStainToolBack;
				tool.drager.OnTweenOverAction += OnStainToolBack;
			}
			BlockLayer.Remove();
		});
	}

	void OnStainToolBack(UGUIDrag drager)
	{
		drager.OnTweenOverAction -= OnStainToolBack;
		if (!CarRepairManager.Instance.STEP_5)
		{
			CarRepairManager.Instance.STEP_5 = true;
			CarRepairManager.Instance.quanpingParticle.Play();
			CarRepairManager.Instance.CheckLevelComplete(true);
			AudioManager.Instance.PlaySoundEffect("UI/magic", 1f, 0f);
		}
	}


	public void OnTyreComplete()
	{
		if (!CarRepairManager.Instance.STEP_2)
		{
			AudioManager.Instance.PlaySoundEffect("Level_CarRepair/male_cool", 1f, 0f);
			CarRepairManager.Instance.quanpingParticle.Play();
			CarRepairManager.Instance.STEP_2 = true;
			CarRepairManager.Instance.CheckLevelComplete(true);
			AudioManager.Instance.PlaySoundEffect("UI/magic", 1f, 0f);
		}
		carRightTyreOld.enabled = false;
		carRightTyreNew.gameObject.SetActive(true);
		carRightTyreNew.enabled = true;
		// Resets the car body's rotation to identity.
		carBody.transform.localRotation = Quaternion.identity;
	}

	public int GetSelectCarIndex()
	{
		return m_SelectCarIndex;
	}

	public void ChangeColourCar(GameObject go)
	{
		// For example, "Color_3" gives index "3", the path ".../Colour_1_3.png" and
		// m_SelectCarIndex 3. Without an underscore the whole name is used, and int.Parse throws
		// if the result is not numeric.
		string index = go.name.Substring(go.name.LastIndexOf("_") + 1);
		var colorPath = "Level_CarRepair/color/Colour_1_" + index + ".png";
		StartCoroutine(LoadSpriteAndReplace(colorPath, colourCar, (obj) =>
		{
			// A destroyed carBody tests false, so the old body and both tyres are destroyed only
			// once, when the first colour loads.
			if (carBody)
			{
				GameObject.Destroy(carBody.gameObject);
				GameObject.Destroy(carRightTyreOld.gameObject);
				GameObject.Destroy(carRightTyreNew.gameObject);
			}
		}));
		m_SelectCarIndex = int.Parse(index);
		GamePageManager.gamePageInstance.SetSounds(new string[] { "Level_CarRepair/male_cool", "Level_CarRepair/male_nice" });
		GamePageManager.gamePageInstance.PlayRandomSound("default");
		replaceParticle.Play();
	}

	public void ShakeCotainer()
	{
		// Shakes the container for 5 s with strength 100 and vibrato 10.
		m_Cotainer.DOShakePosition(5f, 100f, 10);
	}
}
