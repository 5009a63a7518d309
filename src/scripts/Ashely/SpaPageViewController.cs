/*
 * Runs the scene side of the spa level. Init swaps in loaded sprites and textures, and the hover
 * and completion callbacks from the tool components then fade targets, play effects and change
 * hair objects. Each tool counts its removed targets, and on the second one subscribes a
 * back-callback to the drag's OnTweenOverAction, so the step is credited only after the tool has
 * tweened home. Each back-callback unsubscribes itself, sets a STEP flag on SpaPageManager once
 * and asks it to check level completion. Handlers that play long tweens show a block layer and
 * disable the tool until the sequence ends.
 */
using UnityEngine;
using System.Collections;
using MILELOR;

using System.Collections.Generic;

using DG.Tweening;

public class SpaPageViewController : BaseView
{

	[Space]
	public SpriteRenderer bg;
	//肌理
	public Material m_IdleMat;
	/// <summary>
	/// Holds the material's own texture, saved in Init before the spa texture replaces it, so
	/// OnDisable can put it back.
	/// </summary>
	Texture m_CachedIdleTexture;
	public Transform m_Ashely;
	public SpriteRenderer m_Hair2Back;
	public SpriteRenderer m_Hair3Back;
	public SpriteRenderer m_Hair2Front1, m_Hair2Front2, m_Hair2Front3, m_Hair3Front1, m_Hair3Front2;

	public SpriteRenderer faceDiry;
	public Transform waterPrefab;

	public RenderTexturePainter makeupDirty;
	public FoamTool foamTool;

	/// <summary>
	/// Each of these counters is compared with exactly 2 by its handler, so only the second removed
	/// target queues that step's back-callback.
	/// </summary>
	int m_TearCount = 0;//Tool2
	int m_WaterCount = 0;//Tool3
	int m_EyeCount = 0;
	int m_BloodCount = 0;//Tool5

	/// <summary>
	/// Counts OnHoverHair calls and goes back to 0 each time it reaches 90.
	/// </summary>
	int m_hoverHairTick = 0;
	/// <summary>
	/// Hair stage: 0 before any change, then 1 and 2 as SetHairStyle is applied.
	/// </summary>
	int m_hairShowIndex = 0;

	public Transform m_Rope;
	public LineRenderer m_RopeLineRander;

	#region  Init
	/// <summary>
	/// The dictionary lookups expect these keys to be loaded in BasePageManager already, and
	/// makeupDirty.Init runs only after its sourceTexture has been set.
	/// </summary>
	public void Init()
	{
		
		bg.sprite = BasePageManager.loadedSprite["Level_Makeup/bg.jpg"];
		// Saved before the texture is overwritten, because OnDisable restores from this field.
		m_CachedIdleTexture = m_IdleMat.mainTexture;
		m_IdleMat.mainTexture = BasePageManager.loadedTexture2D["Level_Spa/Ashley.png"];

		m_Hair2Back.sprite = BasePageManager.loadedSprite["Level_Spa/Hair2_Back.png"];
		m_Hair3Back.sprite = BasePageManager.loadedSprite["Level_Spa/Hair3_Back.png"];
		m_Hair2Front1.sprite = BasePageManager.loadedSprite["Level_Spa/Hair2_Front1.png"];
		m_Hair2Front2.sprite = BasePageManager.loadedSprite["Level_Spa/Hair2_Front2.png"];
		m_Hair2Front3.sprite = BasePageManager.loadedSprite["Level_Spa/Hair2_Front3.png"];
		m_Hair3Front1.sprite = BasePageManager.loadedSprite["Level_Spa/Hair3_Front1.png"];
		m_Hair3Front2.sprite = BasePageManager.loadedSprite["Level_Spa/Hair3_Front2.png"];

		makeupDirty.sourceTexture = BasePageManager.loadedTexture2D["Level_Spa/Femal/dirtymakeup.png"];
		makeupDirty.Init();

		// The rope stays hidden until the first tool starts dragging.
		m_RopeLineRander.enabled = false;

	}

	void OnDisable()
	{
		// Skips the restore if Init never cached a texture or if the material is gone.
		if (m_CachedIdleTexture && m_IdleMat)
		{
			m_IdleMat.mainTexture = m_CachedIdleTexture;
		}
	}

	#endregion
	#region 工具1 Shake
	/// <summary>
	/// Stmap1 动画入场
	/// </summary>
	public void ShowBella()
	{
		// Slides the character in with an overshoot over 0.4 s.
		m_Ashely.DOLocalMoveX (0.95f, 0.4f).SetEase (Ease.OutBack);
	}
	#endregion

	#region Tool_2 撕裂点滴

	public void OnHoverTear(CollisionTriggerTool tool)
	{
		SpriteRenderer currentSR = tool.currentCollider.GetComponent<SpriteRenderer> ();
		Color col = currentSR.color;
		// Each hover call lowers alpha by 0.01, so a target that starts fully opaque needs about
		// 90 calls to fall below 0.1 and be removed.
		col.a = col.a - 0.01f;
		currentSR.color = col;

		if (col.a < 0.1f)
		{
			//play anim

			SpaPageManager.Instance.togetherParticle.transform.position = tool.currentCollider.transform.position;
			SpaPageManager.Instance.togetherParticle.Play();
			AudioManager.Instance.PlaySoundEffect("UI/shiny", 1);

			m_TearCount++;
			Destroy(currentSR.gameObject);
			// On the second removal, the -= before the += keeps a single subscription, and
			// Tool2Back credits the step once the drag has tweened back.
			if (m_TearCount == 2)
			{
				tool.drager.OnTweenOverAction -= Tool2Back;
				tool.drager.OnTweenOverAction += Tool2Back;
			}
		}
	}

	#endregion

	#region Tool_3 点眼药水

	/// <summary>
	/// Uses the same fade-and-remove pattern as OnHoverTear, but counts in m_WaterCount and queues
	/// Tool3Back.
	/// </summary>
	public void OnHoverWater(CollisionTriggerTool tool)
	{
		SpriteRenderer currentSR = tool.currentCollider.GetComponent<SpriteRenderer> ();
		Color col = currentSR.color;
		col.a = col.a - 0.01f;
		currentSR.color = col;


		if (col.a < 0.1f)
		{
			//play anim

			SpaPageManager.Instance.togetherParticle.transform.position = tool.currentCollider.transform.position;
			SpaPageManager.Instance.togetherParticle.Play();
			AudioManager.Instance.PlaySoundEffect("UI/shiny", 1);

			m_WaterCount++;
			Destroy(currentSR.gameObject);

			if (m_WaterCount == 2)
			{
				tool.drager.OnTweenOverAction -= Tool3Back;
				tool.drager.OnTweenOverAction += Tool3Back;
			}
		}

	}

	#endregion

	/// <summary>
	/// Unsubscribes itself first so it runs once. OnTool2Back also sets STEP_2, so whichever of the
	/// two runs first gives the credit.
	/// </summary>
	void Tool2Back(UGUIDrag drager)
	{
		drager.OnTweenOverAction -= Tool2Back;
		if (!SpaPageManager.Instance.STEP_2)
		{
			SpaPageManager.Instance.quanpingParticle.Play();
			SpaPageManager.Instance.STEP_2 = true;
			SpaPageManager.Instance.CheckLevelComplete(true);
			AudioManager.Instance.PlaySoundEffect("UI/magic", 1);
		}
	}

	/// <summary>
	/// Credits STEP_3 once, after the drag's return tween.
	/// </summary>
	void Tool3Back(UGUIDrag drager)
	{
		drager.OnTweenOverAction -= Tool3Back;
		if (!SpaPageManager.Instance.STEP_3)
		{
			SpaPageManager.Instance.quanpingParticle.Play();
			SpaPageManager.Instance.STEP_3 = true;
			SpaPageManager.Instance.CheckLevelComplete(true);
			AudioManager.Instance.PlaySoundEffect("UI/magic", 1);
		}
	}

	#region 工具4 手势替换

	public void OnHoverHair(CollisionTriggerTool tool)
	{
		m_hoverHairTick++;
		//fade hand
		if (m_hairShowIndex <= 0)
		{
			SpriteRenderer currentSR = tool.currentCollider.GetComponent<SpriteRenderer> ();
			Color col = currentSR.color;
			// The fade is linear in the tick: at tick 45 alpha is (90-45)/90 = 0.5, and at tick 90
			// it is 0. It applies only before the first style change.
			col.a = (90 - m_hoverHairTick)*1.0f / 90f;
			currentSR.color = col;
		}

		// Every 90 calls move the hair on one stage. The second stage removes the tip and the
		// collider, so hovering stops, and queues OnTool1FinishBack.
		if (m_hoverHairTick == 90)
		{
			m_hoverHairTick = 0;
			m_hairShowIndex++;
			if (m_hairShowIndex > 0)
			{
				SetHairStyle(m_hairShowIndex);

				if (m_hairShowIndex == 2)
				{
					if (tool.draggingTip)
					{
						Destroy(tool.draggingTip);
					}
					tool.drager.OnTweenOverAction -= OnTool1FinishBack;
					tool.drager.OnTweenOverAction += OnTool1FinishBack;
					Destroy(tool.currentCollider);
				} 
			}
		}
	}

	/// <summary>
	/// Toggles child objects by path under m_Ashely. Index 1 swaps set 1 for set 2, and index 2
	/// swaps set 2 for set 3 and also hides zafa1; any other index changes nothing. The paths must
	/// match the hierarchy, since Find returns null otherwise.
	/// </summary>
	public void SetHairStyle(int index)
	{
		switch (index)
		{
		case 1:
			m_Ashely.Find ("root/body/face/backhair1/backhair1").gameObject.SetActive(false);
			m_Ashely.Find ("root/body/face/backhair1/backhair2").gameObject.SetActive(true);

			m_Ashely.Find ("root/body/face/hair/hair1").gameObject.SetActive(false);
			m_Ashely.Find ("root/body/face/hair/hair2").gameObject.SetActive(true);
			break;
		case 2:
			m_Ashely.Find ("root/body/face/backhair1/backhair2").gameObject.SetActive(false);
			m_Ashely.Find ("root/body/face/backhair1/backhair3").gameObject.SetActive(true);

			m_Ashely.Find ("root/body/face/hair/hair2").gameObject.SetActive(false);
			m_Ashely.Find ("root/body/face/hair/hair3").gameObject.SetActive(true);
			m_Ashely.Find ("root/body/face/zafa1").gameObject.SetActive(false);
			break;
		}
	}

	/// <summary>
	/// Credits STEP_1 once after the return tween and plays both sounds.
	/// </summary>
	void OnTool1FinishBack(UGUIDrag drager)
	{
		drager.OnTweenOverAction -= OnTool1FinishBack;
		if(!SpaPageManager.Instance.STEP_1)
		{
			SpaPageManager.Instance.quanpingParticle.Play();
			SpaPageManager.Instance.STEP_1 = true;
			SpaPageManager.Instance.CheckLevelComplete(true);
			AudioManager.Instance.PlaySoundEffect("UI/magic", 1);
			AudioManager.Instance.PlaySoundEffect("Level_Spa/just_go_to_bed", 1);

		}
	}


	#endregion

	#region 工具5 震动贴脸

	/// <summary>
	/// Blocks input and disables the tool, then shrinks the dragged object and moves it onto the
	/// target. The target then fades to 0.6, 0.3 and 0, with 0.8 s pauses, about 3.4 s in all,
	/// while PlayFacePowderAnim pulses the tool. Input and dragging come back only when the fade
	/// has finished.
	/// </summary>
	public void OnHoverBlood(CollisionTriggerTool tool)
	{
		BlockLayer.Show("BlockLayer2");
		tool.HideDraggingTip();
		tool.SetDragEnable(false);
		tool.enabled = false;

		Transform currentDrag = tool.drager.dragTarget;
		Vector3 offset = tool.drager.orginToTriggerOffset;//不要产生偏移
		currentDrag.DOScale (0.3f, 0.3f);
		currentDrag.DOMove(tool.currentCollider.transform.position, 0.3f).OnComplete (()=> {

            currentDrag.GetComponentInChildren<ParticleSystem>().Play();
			AudioManager.Instance.PlaySoundEffect("Common/comb_use", 1);

			StartCoroutine(PlayFacePowderAnim(currentDrag));

			SpriteRenderer currentSR = tool.currentCollider.transform.GetComponent<SpriteRenderer> ();
			Sequence combinSequence = DOTween.Sequence ();
			combinSequence.Append (currentSR.DOFade (0.6f, 0.6f));
			combinSequence.AppendInterval (0.8f);
			combinSequence.Append (currentSR.DOFade (0.3f, 0.6f));
			combinSequence.AppendInterval (0.8f);
			combinSequence.Append (currentSR.DOFade (0f, 0.6f));
			combinSequence.Play ().OnComplete(()=>{

				SpaPageManager.Instance.togetherParticle.transform.position = tool.currentCollider.transform.position;
				SpaPageManager.Instance.togetherParticle.Play();
				AudioManager.Instance.PlaySoundEffect("UI/shiny", 1);

				// Reads the target's position for the particles before it is destroyed.
				Destroy(tool.currentCollider.gameObject);
				m_BloodCount++;
				// The second target queues OnTool5SuccessBack, which credits STEP_5 after
				// BackPosition sends the tool home.
				if (m_BloodCount == 2)
				{
					tool.drager.OnTweenOverAction -= OnTool5SuccessBack;
					tool.drager.OnTweenOverAction += OnTool5SuccessBack;
				}
				tool.drager.BackPosition (-1);
				tool.SetDragEnable(true);
				tool.enabled = true;
				// Pairs with the BlockLayer.Show at the start of the handler.
				BlockLayer.Remove(0);
			});
		});

	}

	/// <summary>
	/// Plays three pulses. Each grows the tool to 0.4 over 0.6 s, shrinks it to 0.3, nudges it 0.1
	/// (up-right, then down, then left) and replays its particles and sound. The whole run takes
	/// about 2.4 s, which fits inside the 3.4 s fade in OnHoverBlood.
	/// </summary>
	public IEnumerator PlayFacePowderAnim(Transform target)
	{
		target.DOScale (0.4f, 0.6f);
		yield return new WaitForSeconds (0.6f);
		target.DOScale (0.3f, 0.3f);
		target.DOMove (target.position+new Vector3 (0.1f, 0.1f, 0), 0.2f);
		yield return new WaitForSeconds (0.3f);
		target.GetComponentInChildren<ParticleSystem>().Play();
		AudioManager.Instance.PlaySoundEffect("Common/comb_use", 1);

		target.DOScale (0.4f, 0.6f);
		yield return new WaitForSeconds (0.6f);
		target.DOScale (0.3f, 0.3f);
		target.DOMove (target.position+new Vector3 (0, -0.1f, 0), 0.2f);
		yield return new WaitForSeconds (0.3f);
		target.GetComponentInChildren<ParticleSystem>().Play();
		AudioManager.Instance.PlaySoundEffect("Common/comb_use", 1);

		target.DOScale (0.4f, 0.6f);
		yield return new WaitForSeconds (0.6f);
		target.DOScale (0.3f, 0.3f);
		target.DOMove (target.position+new Vector3 (-0.1f, 0, 0), 0.2f);
		target.GetComponentInChildren<ParticleSystem>().Play();
		AudioManager.Instance.PlaySoundEffect("Common/comb_use", 1);

	}




	#endregion

	#region 工具6 滴眼药水

	/// <summary>
	/// Uses the same lock, animate and unlock pattern as OnHoverBlood. The tool moves to the target
	/// plus the drag offset and 0.5 up, and a drop spawned at the trigger point fades in and out
	/// while it travels to the target over 1 s. The target and its EyeRed child then fade, and the
	/// target is destroyed.
	/// </summary>
	public void OnHoverEye(CollisionTriggerTool tool)
	{
		BlockLayer.Show("BlockLayer2");
		tool.HideDraggingTip();
		tool.SetDragEnable(false);
		tool.enabled = false;

		Transform currentDrag = tool.drager.dragTarget;
		Vector3 offset = tool.drager.orginToTriggerOffset;
		currentDrag.DOMove (tool.currentCollider.transform.position + offset + Vector3.up*0.5f , 0.3f).OnComplete (()=> {

            Transform particle = Instantiate(waterPrefab);
            particle.SetParent(transform);
            particle.localScale = Vector3.one;
            particle.position = tool.drager.triggerPos.position ;
            SpriteRenderer dropSR = particle.GetComponent<SpriteRenderer>();
            dropSR.color = new Color(1, 1, 1, 0);

            Sequence sq1 = DOTween.Sequence();
            sq1.Append(dropSR.DOFade(1, 0.2f));
            sq1.AppendInterval(0.6f);
            sq1.Append(dropSR.DOFade(0, 0.2f));
            sq1.Play();
            AudioManager.Instance.PlaySoundEffect("Level_Spa/waterDrop", 1);

            particle.DOMove(tool.currentCollider.transform.position , 1).OnComplete(()=>
            {
                SpriteRenderer currentSR = tool.currentCollider.transform.GetComponent<SpriteRenderer>();
                Sequence sq2 = DOTween.Sequence();
                sq2.Append(currentSR.DOFade(0.5f, 0.2f));
                sq2.AppendInterval(0.6f);
                sq2.Append(currentSR.DOFade(0f, 0.2f));
                sq2.Play();

                tool.currentCollider.transform.Find("EyeRed").GetComponent<SpriteRenderer>().DOFade(0, 0.6f).SetDelay(0.2f);
                sq2.OnComplete(()=>
                {
                    SpaPageManager.Instance.togetherParticle.transform.position = tool.currentCollider.transform.position;
                    SpaPageManager.Instance.togetherParticle.Play();
                    AudioManager.Instance.PlaySoundEffect("UI/shiny", 1);

                    Destroy(tool.currentCollider.gameObject);
                    m_EyeCount++;
                    // The second target queues OnTool2Back.
                    if (m_EyeCount == 2)
                    {
                        tool.drager.OnTweenOverAction -= OnTool2Back;
                        tool.drager.OnTweenOverAction += OnTool2Back;
                    }
                    tool.drager.BackPosition(-1);
                    tool.SetDragEnable(true);
                    tool.enabled = true;
                    BlockLayer.Remove(0);
                });
            });

            // Destroys the drop at 1.2 s, after its 1 s fade and move are done.
            Destroy(particle.gameObject, 1.2f);
        });

	}

	/// <summary>
	/// Sets the same STEP_2 as Tool2Back; the flag check keeps the credit to one.
	/// </summary>
	void OnTool2Back(UGUIDrag drager)
	{
		drager.OnTweenOverAction -= OnTool2Back;

		if (!SpaPageManager.Instance.STEP_2)
		{
			SpaPageManager.Instance.quanpingParticle.Play();
			SpaPageManager.Instance.STEP_2 = true;
			SpaPageManager.Instance.CheckLevelComplete(true);
			AudioManager.Instance.PlaySoundEffect("UI/magic", 1);
		}
	}



	#endregion

	#region 工具8 擦口红

	/// <summary>
	/// Disables the tool so completion does not fire again, then places the particles at the
	/// overlay before it is destroyed below.
	/// </summary>
	public void OnTool4Complete(ScribbleCleanTool tool)
	{
		tool.enabled = false;
		UGUIDrag drager = tool.drager;
		SpaPageManager.Instance.togetherParticle.transform.position = makeupDirty.transform.position;
		SpaPageManager.Instance.togetherParticle.Play();
		AudioManager.Instance.PlaySoundEffect("UI/shiny", 1);

		// This lambda stays subscribed; the STEP_4 check stops later return tweens from crediting
		// again.
		drager.OnTweenOverAction += (obj)=>{

			if (!SpaPageManager.Instance.STEP_4)
			{
				SpaPageManager.Instance.quanpingParticle.Play();
				SpaPageManager.Instance.STEP_4 = true;
				SpaPageManager.Instance.CheckLevelComplete(true);
				AudioManager.Instance.PlaySoundEffect("UI/magic", 1);
			}
		};
		Destroy (makeupDirty.gameObject);



	}

	#endregion

	#region 工具9 护手霜

	/// <summary>
	/// Records m_Tool5Com for CheckTool6Complete and fades the face overlay if it still exists.
	/// After the return tween, OnTool5Back swaps this tool for Tool6.
	/// </summary>
	public void OnTool5Complete(FoamTool tool)
	{
		tool.drager.OnTweenOverAction -= OnTool5Back;
		tool.drager.OnTweenOverAction += OnTool5Back;

		m_Tool5Com = true;
		if(faceDiry)
		{
			faceDiry.DOFade(0, 0.5f);
		}

		SpaPageManager.Instance.quanpingsmallParticle.transform.position = new Vector3(0.71f,1.7f,0);
		SpaPageManager.Instance.quanpingsmallParticle.Play();
		AudioManager.Instance.PlaySoundEffect("UI/shiny", 1);
	}

	void OnTool5Back(UGUIDrag drager)
	{
		drager.OnTweenOverAction -=OnTool5Back;
		// Tool6 must be a sibling of this drag object. It is shown, this tool is hidden, and a
		// hand tip points at it.
		GameObject tool6 = drager.transform.parent.Find("Tool6").gameObject;
		tool6.SetActive (true);
		drager.gameObject.SetActive (false);

		SpaPageManager.Instance.uiController.ShowHandTip (tool6.transform.position, new Vector3(0.68f,0.89f,0), 2);
	}

	private bool m_Tool5Com;

	/// <summary>
	/// STEP_5 is credited here only after OnTool5Complete has set m_Tool5Com. The foam tool is
	/// reset on every call either way.
	/// </summary>
	public void CheckTool6Complete()
	{
		if (m_Tool5Com && !SpaPageManager.Instance.STEP_5)
		{
			SpaPageManager.Instance.quanpingParticle.Play();
			SpaPageManager.Instance.STEP_5 = true;
			SpaPageManager.Instance.CheckLevelComplete(true);
			AudioManager.Instance.PlaySoundEffect("UI/magic", 1);
		}

		foamTool.ResetStatus();
	}

	/// <summary>
	/// Queues OnTool6Back, so the completion check runs only once the tool is back.
	/// </summary>
	public void OnTool6Complete(FoamCleanTool tool)
	{
		SpaPageManager.Instance.quanpingsmallParticle.transform.position = new Vector3(0.71f,1.7f,0);
		SpaPageManager.Instance.quanpingsmallParticle.Play();
		AudioManager.Instance.PlaySoundEffect("UI/shiny", 1);

		tool.drager.OnTweenOverAction -= OnTool6Back;
		tool.drager.OnTweenOverAction += OnTool6Back;
	}

	void OnTool6Back(UGUIDrag drager)
	{
		drager.OnTweenOverAction -= OnTool6Back;
		CheckTool6Complete();

	}

	#endregion

	#region 工具1 冲洗
	/// <summary>
	/// The rope line is visible only during the first tool's drag: it is shown here, follows the
	/// tool in OnTool1Drag and is hidden by OnTool1Back.
	/// </summary>
	public void OnTool1StartDrag(UGUIDrag drag)
	{
        drag.dragTarget.transform.GetComponentInChildren<ParticleSystem>().Play();
		ShowRope ();
	}

	public void OnTool1EndDrag( UGUIDrag drag )
	{
		// OnTool1Back removes itself after hiding the rope.
		drag.OnTweenOverAction += OnTool1Back;
		drag.dragTarget.transform.GetComponentInChildren<ParticleSystem>().Stop();
	}

	public void OnTool1Drag( UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
	{
		// Moves the rope's Start child to the tool's x and y plus (0.24, -0.7) and keeps Start's
		// own z.
		m_Rope.Find("Start").position = new Vector3(drag.dragTarget.transform.position.x, drag.dragTarget.transform.position.y, m_Rope.Find("Start").position.z) + new Vector3(0.24f,-0.7f,0);
 	}

	public void ShowRope()
	{
		m_RopeLineRander.enabled = true;
	}
	public void HideRope()
	{
		m_RopeLineRander.enabled = false;
	}

	public void OnTool1Back(UGUIDrag drager)
	{
		drager.OnTweenOverAction -= OnTool1Back;

		HideRope ();
	}

	#endregion

	/// <summary>
	/// Also sets STEP_5, like CheckTool6Complete; whichever runs first gives the credit.
	/// </summary>
	void OnTool5SuccessBack(UGUIDrag drager)
	{
		drager.OnTweenOverAction -= OnTool5SuccessBack;
		if(!SpaPageManager.Instance.STEP_5)
		{
			SpaPageManager.Instance.quanpingParticle.Play();
			SpaPageManager.Instance.STEP_5 = true;
			SpaPageManager.Instance.CheckLevelComplete(true);
			AudioManager.Instance.PlaySoundEffect("UI/magic", 1);
		}
	}

}
