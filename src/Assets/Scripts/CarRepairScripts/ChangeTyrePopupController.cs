/*
 * Drives a tyre-change sequence as a chain of tweens and coroutines. First the screw tool is
 * dragged onto the old tyre and unscrews five bolts; then a jack slides in, and pressing its
 * button lifts the car. Next the old tyre drops and slides away, and the new tyre flies in. Once
 * the new tyre is dragged onto the car, the screw tool is retargeted at it and screws the bolts
 * back. The car is then lowered, the jack leaves, and the popup closes and reports completion.
 * m_Step is the shared state that decides which branch each screwing pass follows.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class ChangeTyrePopupController : BasePopUp
{
	public Image part1;
	public Image part2;
	public Image part3;
	public Image part4;

	[Space]
	public RectTransform carBody;
	public RectTransform jackIn;
	public RectTransform jackOut;
	public RectTransform screwTool;
	public RectTransform tyreOld;
	public RectTransform tyreNew;
	public RectTransform handTip;

	/// <summary>
	/// 0 while the old tyre is being unbolted, 1 after the new tyre is fitted; it picks the bolt
	/// nudge direction and what follows a screwing pass.
	/// </summary>
	private int m_Step;

	protected override void OnStart()
	{
		base.OnStart();

		// Sprites come from loadedSprite by path, so these four keys must already be loaded when
		// OnStart runs.
		part1.sprite = loadedSprite["Level_CarRepair/tyre/bj_2.png"];
		part2.sprite = loadedSprite["Level_CarRepair/tyre/car2.png"];
		part3.sprite = loadedSprite["Level_CarRepair/tyre/Tires_1.png"];
		part4.sprite = loadedSprite["Level_CarRepair/tyre/Tires_2.png"];
	}

	protected override void OnShow()
	{
		base.OnShow();
		StartCoroutine(ShowScrew());
	}

	private IEnumerator ShowScrew()
	{
		// Returns the tool to the parent it had before dragging, if UGUIDrag recorded one, so the
		// second pass starts from the same place.
		if (screwTool.GetComponent<UGUIDrag>().prevParent)
		{
			screwTool.SetParent(screwTool.GetComponent<UGUIDrag>().prevParent);
		}
		screwTool.gameObject.SetActive(true);
		screwTool.DOKill();
		screwTool.localScale = Vector3.one;
		screwTool.localRotation = Quaternion.identity;
		// Dragging stays off during the 0.6 s fly-in and is re-enabled only once the tween
		// completes.
		screwTool.GetComponent<UGUIDrag>().enabled = false;
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
		yield return screwTool.DOAnchorPos(new Vector2(190, -160), 0.6f).SetEase(Ease.OutBack).WaitForCompletion();
		screwTool.GetComponent<UGUIDrag>().enabled = true;
		screwTool.DOScale(1.1f, 0.5f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
		screwTool.GetComponent<CollisionTriggerTool>().SetDragEnable(true);
		screwTool.GetComponent<CollisionTriggerTool>().enabled = true;
		handTip.gameObject.SetActive(true);
		handTip.DOKill();
		handTip.transform.position = screwTool.position;
		handTip.DOMove(screwTool.GetComponent<CollisionTriggerTool>().colliders[0].transform.position, 1).SetLoops(-1, LoopType.Restart);
	}

	public void OnScrewHoverTyre(CollisionTriggerTool tool)
	{
		// Turning the tool and dragging off first stops a second hover from starting another
		// sequence.
		tool.enabled = false;
		tool.HideDraggingTip();
		tool.SetDragEnable(false);
		var targetScrewHold = tool.currentCollider.transform;
		var offset = tool.drager.orginToTriggerOffset;
		var dragTarget = tool.drager.dragTarget;
		var seq = DOTween.Sequence();
		// Uses the first five children of the hovered collider as bolt points, so it needs at
		// least five.
		for (int i = 0; i < 5; i++)
		{
			var t = targetScrewHold.GetChild(i);
			// Adding the drag offset puts the tool's trigger point, not its pivot, over the bolt.
			seq.Append(dragTarget.DOMove(t.position + offset, 0.4f));
			seq.AppendCallback(()=> { AudioManager.Instance.PlaySoundEffect("Level_CarRepair/screw"); });
			// Angles are read while the sequence is built, so each turn wiggles ±10 degrees around
			// the starting angle and the last tween returns to it.
			seq.Append(dragTarget.DOLocalRotate(dragTarget.localEulerAngles + Vector3.forward * 10, 0.2f));
			seq.Append(dragTarget.DOLocalRotate(dragTarget.localEulerAngles - Vector3.forward * 10, 0.2f));
			seq.AppendCallback(()=> { AudioManager.Instance.PlaySoundEffect("Level_CarRepair/screw"); });
			seq.Append(dragTarget.DOLocalRotate(dragTarget.localEulerAngles + Vector3.forward * 10, 0.2f));
			seq.Append(dragTarget.DOLocalRotate(dragTarget.localEulerAngles - Vector3.forward * 10, 0.2f));
			// Step 0 nudges each bolt by (0.02, -0.02); step 1 moves it back by the same amount,
			// undoing the shift made in OnNewTyreHover.
			if (m_Step == 0)
				seq.Append(t.DOMove(t.position + new Vector3(0.02f, -0.02f), 0.2f));
			else
				seq.Append(t.DOMove(t.position - new Vector3(0.02f, -0.02f), 0.2f));
			seq.Append(dragTarget.DOLocalRotate(dragTarget.localEulerAngles, 0.2f));
			seq.AppendInterval(0.1f);
		}
		seq.AppendCallback(()=> { AudioManager.Instance.PlaySoundEffect("UI/RopeSwing"); });
		seq.Append(screwTool.DOAnchorPos(new Vector2(385, -352), 0.6f).SetEase(Ease.InBack));
		seq.Play();
		seq.OnComplete(()=> 
		{
			screwTool.gameObject.SetActive(false);
			if (m_Step == 0) 
			{
				StartCoroutine(ShowjackTool());
			}
			else
			{
				BlockLayer.Show("BlockLayer2");
				StartCoroutine(Complete());
			} 
		});
	}

	private IEnumerator ShowjackTool()
	{
		yield return new WaitForSeconds(0.1f);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
		// Both jack parts slide in together for 0.6 s, but only jackOut's tween is awaited.
		jackIn.DOAnchorPos(new Vector2(-194, -39), 0.6f).SetEase(Ease.Linear);
		yield return jackOut.DOAnchorPos(new Vector2(-170, -111), 0.6f).SetEase(Ease.Linear).WaitForCompletion();
		// The button takes raycasts and shows its first child only after the jack has arrived.
		Transform btn = jackOut.Find("btn");
		btn.GetComponent<Graphic>().raycastTarget = true;
		btn.GetChild(0).gameObject.SetActive(true);
	}

	public void JackMouseDown(Transform jackHandle)
	{
		AudioManager.Instance.PlaySoundEffect("UI/button_common");
		// Destroying the button stops the jack from being pumped a second time.
		Destroy(jackOut.Find("btn").gameObject);
		Transform handle = jackOut.GetChild(0);
		var seq = DOTween.Sequence();
		seq.Append(handle.DOLocalRotate(new Vector3(0, 0, -12), 0.4f));
		seq.AppendCallback(()=> { AudioManager.Instance.PlaySoundEffect("Level_CarRepair/lifting"); });
		seq.Append(handle.DOLocalRotate(new Vector3(0, 0, 0), 0.4f));
		seq.Append(handle.DOLocalRotate(new Vector3(0, 0, -12), 0.4f));
		seq.AppendCallback(()=> { AudioManager.Instance.PlaySoundEffect("Level_CarRepair/lifting"); });
		seq.Append(handle.DOLocalRotate(new Vector3(0, 0, 0), 0.4f));
		seq.Append(handle.DOLocalRotate(new Vector3(0, 0, -12), 0.4f));
		seq.AppendCallback(()=> { AudioManager.Instance.PlaySoundEffect("Level_CarRepair/lifting"); });
		seq.Append(handle.DOLocalRotate(new Vector3(0, 0, 0), 0.4f));
		seq.Play();
		// The car rises over the same time as the three pump strokes: six 0.4 s rotations make 2.4
		// s, and callbacks add none.
		carBody.DOAnchorPosY(20, seq.Duration(false)).OnComplete(()=> { RemoveOldTyre(); });
	}

	private void RemoveOldTyre()
	{
		var seq = DOTween.Sequence();
		seq.AppendInterval(0.4f);
		seq.AppendCallback(()=> { AudioManager.Instance.PlaySoundEffect("UI/button_common"); });
		seq.Append(tyreOld.DOAnchorPosY(-30, 0.4f));
		seq.AppendInterval(0.2f);
		seq.AppendCallback(()=> { AudioManager.Instance.PlaySoundEffect("UI/RopeSwing"); });
		// The old tyre drops 30 units, then slides to x 500 before it is destroyed.
		seq.Append(tyreOld.DOAnchorPosX(500, 1f));
		seq.Play();
		seq.OnComplete(()=> 
		{
			Destroy(tyreOld.gameObject);
			ShowNewTyre();
		});
	}

	private void ShowNewTyre()
	{
		var seq = DOTween.Sequence();
		seq.AppendInterval(0.4f);
		seq.AppendCallback(()=> { AudioManager.Instance.PlaySoundEffect("UI/RopeSwing"); });
		seq.Append(tyreNew.DOAnchorPos(new Vector2(167, -126), 0.7f).SetEase(Ease.OutBack));
		seq.Play();
		seq.OnComplete(()=>
		{
			handTip.gameObject.SetActive(true);
			handTip.DOKill();
			handTip.transform.position = tyreNew.position;
			// The hint loops from the new tyre to its first collider target.
			handTip.DOMove(tyreNew.GetComponent<CollisionTriggerTool>().colliders[0].transform.position, 1).SetLoops(-1, LoopType.Restart);
		}) ;
	}

	public void OnNewTyreHover(CollisionTriggerTool tool)
	{
		tool.enabled = false;
		tool.SetDragEnable(false);
		// Removing the drag and trigger components fixes the tyre in place.
		Destroy(tool.drager);
		Destroy(tool);
		// Parenting it to carBody makes it move with the car when Complete lowers it.
		tyreNew.transform.SetParent(carBody);
		foreach (Transform t in tyreNew)
		{
			// Shifts every bolt child by (0.02, -0.02) so the step 1 screwing can move them back.
			t.position += new Vector3(0.02f, -0.02f, 0);
		}
		tyreNew.DOAnchorPos(new Vector2(67, 20), 0.5f);
		tyreNew.DOScale(1, 0.5f).OnComplete(()=> {
			AudioManager.Instance.PlaySoundEffect("UI/Click");
			m_Step = 1;
			// Retargets the screw tool's first collider to the new tyre, so the hint and the next
			// hover point there.
			screwTool.GetComponent<CollisionTriggerTool>().colliders[0] = tyreNew.GetComponentInChildren<Collider2D>();
			StartCoroutine(ShowScrew());
		});

	}

	private IEnumerator Complete()
	{
		// The car is lowered to y -20 before the jack slides out.
		yield return carBody.DOAnchorPosY(-20, 1).WaitForCompletion();
		yield return new WaitForSeconds(0.2f);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
		jackIn.DOAnchorPosX(-561, 0.6f).SetEase(Ease.Linear);
		yield return jackOut.DOAnchorPosX(-537, 0.6f).SetEase(Ease.Linear).WaitForCompletion();
		yield return new WaitForSeconds(0.5f);
		CarRepairManager.Instance.quanpingsmallParticle.transform.position = Vector3.up*0.5f;
		CarRepairManager.Instance.quanpingsmallParticle.Play();
		AudioManager.Instance.PlaySoundEffect("UI/theStarsFlash");
		yield return new WaitForSeconds(1.5f);
		BlockLayer.Remove();
		// Added before Close so the view controller hears about the finished tyre when the popup
		// closes.
		onCloseEvent.AddListener(()=> { CarRepairManager.Instance.viewController.OnTyreComplete(); });
		Close();
	}
}
