/*
 * Handles a mask dropped onto the plate. The first drop sets STEP_4, a flag also guarded in
 * OnTool4Complete. TornMask then animates the mask away while a block layer is up, hides the
 * plate, resets the drag, shows the first bar and zooms out.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Plate : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnMaskHover(GameObject obj)
    {
        if (!FacialCarePageManager.Instance.STEP_4)
        {
            FacialCarePageManager.Instance.STEP_4 = true;
            FacialCarePageManager.Instance.quanpingParticle.Play();
            FacialCarePageManager.Instance.CheckLevelComplete();

            AudioManager.Instance.PlaySoundEffect("UI/magic");
        }
        StartCoroutine(TornMask(obj));
    }

    /// <summary>
    /// Timeline: over 0.4 s the mask moves to (0.18, -3.4) and shrinks to 0.6. At 0.8 s the plate
    /// hides and the mask slides to x 7.15. At 1.1 s its tweens are killed and it is reset and
    /// deactivated, and only then is input unblocked.
    /// </summary>
    public IEnumerator TornMask(GameObject obj)
    {
        BlockLayer.Show("BlockLayer2");
        SpriteDrag sd = obj.GetComponent<SpriteDrag>();
        sd.enabled = false;
        obj.transform.DOLocalMoveX(0.18f, 0.4f).SetEase(Ease.Linear);
        obj.transform.DOLocalMoveY(-3.4f, 0.4f).SetEase(Ease.Linear);
        obj.transform.DOScale(new Vector3(0.6f, 0.6f, 1f), 0.4f).SetEase(Ease.Linear);
        yield return new WaitForSeconds(0.8f);
        FacialCarePageManager.Instance.viewController.HidePlate();
        obj.transform.DOLocalMoveX(7.15f, 0.4f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.3f);
        obj.transform.DOKill();

        AudioManager.Instance.PlaySoundEffect("Level_FacialCare/flawlessskin");

        sd.enabled = false;
        sd.BackPosition();
        sd.SetDefaultPosition();
        obj.SetActive(false);
        FacialCarePageManager.Instance.uiController.ShowFirstBar();
        FacialCarePageManager.Instance.viewController.ZoomOut();
        BlockLayer.Remove();
    }
}
