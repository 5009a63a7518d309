/*
 * Runs a wire-connecting mini-game popup. Each time a dragged wire tool lands on a hole, a sibling
 * image gets its wire sprite loaded and shown, the tool is destroyed, and a counter advances. The
 * second connection plays a voice line. The sixth blocks input, plays a celebration, and closes
 * the popup, which then tells the car repair view that wiring is done.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class CarWirePopupController : BasePopUp
{
	public RectTransform handTip;
	public Image[] lines;
	/// <summary>
	/// Number of wires connected so far; it is never reset in this class, so each popup instance
	/// finishes once.
	/// </summary>
	private int m_count;

	protected override void OnShow()
	{
		base.OnShow();
		StartCoroutine(Init());
	}

	private IEnumerator Init()
	{
		yield return new WaitForEndOfFrame();
		if (handTip)
		{
			handTip.gameObject.SetActive(true);
			handTip.DOAnchorPos(new Vector2(-2, 103), 1).SetLoops(-1, LoopType.Restart);
		}
	}

	public void OnToolBack(RectTransform trans)
	{
		trans.DOKill();
		trans.localScale = Vector3.one;
		// Killing running tweens and resetting scale first keeps repeated drops from stacking
		// punches; scale is reset again when the punch ends.
		trans.DOPunchScale(Vector3.one*0.1f, 1, 5, 0.2f).OnComplete(()=> { trans.localScale = Vector3.one; });
	}

	public void OnWireHoverHole(CollisionTriggerTool tool)
	{
		// The wire image is a sibling named after the tool plus "_1", e.g. tool "3" uses "3_1" and
		// sprite "wire3.png".
		Image wire = tool.transform.parent.Find(tool.name + "_1").GetComponent<Image>();
		StartCoroutine(LoadSpriteAndReplace("Level_CarRepair/wire/wire" + tool.name + ".png", wire, obj =>
		{
			wire.enabled = true;
			AudioManager.Instance.PlaySoundEffect("Level_CarRepair/Welding");
		}));
		CarRepairManager.Instance.togetherParticle.transform.position = tool.currentCollider.transform.position;
		CarRepairManager.Instance.togetherParticle.Play();
		// Destroying the tool means each wire can be counted only once.
		Destroy(tool.gameObject);
		m_count++;
		if(m_count == 6)
		{
			BlockLayer.Show("BlockLayer2");
			StartCoroutine(Complete());
		}
		else if(m_count == 2)
		{
			AudioManager.Instance.PlaySoundEffect("Level_CarRepair/male_cool");
		}
	}

	protected override void OnDestroy()
	{
		for (int i = 0; i < lines.Length; i++)
		{
			Image img = lines[i];
			if (img && img.sprite)
			{
				// Frees the sprites and textures of the line images along with the popup.
				DestroyImmediate(img.sprite.texture);
				DestroyImmediate(img.sprite);
			}
		}
		base.OnDestroy();
	}

	private IEnumerator Complete()
	{
		yield return new WaitForSeconds(0.5f);
		CarRepairManager.Instance.quanpingsmallParticle.transform.position = Vector3.up*0.5f;
		CarRepairManager.Instance.quanpingsmallParticle.Play();
		AudioManager.Instance.PlaySoundEffect("UI/theStarsFlash");
		yield return new WaitForSeconds(1.5f);
		BlockLayer.Remove();

 		// The listener is added before Close so the view controller is notified when the popup
 		// closes.
 		onCloseEvent.AddListener(()=> { CarRepairManager.Instance.viewController.OnWireComplete(); });
		Close();
	}
}
