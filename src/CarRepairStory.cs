/*
 * Plays the story scenes of the car repair level. ShowAnim runs a timed crash intro with sounds, a
 * screen shake and three dialog lines, then hands over to CarRepairManager.StartRepair.
 * OnClickSkip cuts the intro short and makes the same hand-off. After the repair, StartEndAnim can
 * swap in a recoloured sprite for the chosen car, plays the leave animation and a last dialog
 * line, and then starts the manager's level-complete sequence.
 */
using DG.Tweening;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

    public class CarRepairStoryController : BaseView
    {
        public SpriteRenderer m_Bg;
        public Transform m_Cotainer;
        public SkeletonAnimation carAnim;
        public TalkUIController talkUIController;
        public Transform btnSkip;
        public SpriteRenderer m_Car;
        public Transform m_OriginalCar;

        private void OnEnable()
        {

        }

        public void Init()
        {
            m_Bg.sprite = loadedSprite["Level_CarRepair/bg.jpg"];
        }

        public void ShowAnim()
        {
            talkUIController.gameObject.SetActive(true);
            StartCoroutine(PlayAnim());
        }

        IEnumerator PlayAnim()
        {
            StartCoroutine(CarRepairManager.Instance.uiController.FlashWhiteScreen(0, 0.8f));
            carAnim.AnimationName = "carcrash";
            carAnim.transform.localScale = Vector3.one;
            yield return new WaitForSeconds(0.01f);
            yield return new WaitForSeconds(1.8f);
            // The skip button grows in about 1.81 seconds into the intro.
            btnSkip.DOScale(1, 0.7f).SetEase(Ease.OutBack);
            AudioManager.Instance.PlaySoundEffect("Level_CarRepair/RopeSwing");
            yield return new WaitForSeconds(5.4f);
            AudioManager.Instance.PlaySoundEffect("Level_CarRepair/carCrash");
            yield return new WaitForSeconds(0.2f);
            ShakeCotainer(1);
            yield return new WaitForSeconds(5.4f);

            DialogManager.GetInstance().SetActive(true);
            DialogManager.GetInstance().ShowDialog(0);
            yield return new WaitForSeconds(5.5f);
            DialogManager.GetInstance().ShowDialog(1);

            yield return new WaitForSeconds(4f);
            AudioManager.Instance.PlaySoundEffect("Level_CarRepair/RopeSwing");
            yield return new WaitForSeconds(2);
            DialogManager.GetInstance().ShowDialog(2);
            yield return new WaitForSeconds(4);
            // Unity's null check is also true for a button that has already been destroyed.
            if (btnSkip != null)
            {
                GameObject.Destroy(btnSkip.gameObject);
            }
            DialogManager.GetInstance().HideAll();
            CarRepairManager.Instance.StartRepair();
        }

        public void OnClickSkip()
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            // Killing tweens stops the grow-in from fighting the shrink. Turning off raycasts
            // blocks a second click while the button shrinks.
            btnSkip.DOKill();
            btnSkip.GetComponent<UnityEngine.UI.Graphic>().raycastTarget = false;
            btnSkip.DOScale(0, 0.75f).SetEase(Ease.InBack).OnComplete(() => {
                GameObject.Destroy(btnSkip.gameObject);
            });
            // Stopping the coroutines halts PlayAnim, so its own StartRepair call never runs and
            // StartRepair happens only once. The white flash started from this object stops too.
            StopAllCoroutines();
            DialogManager.GetInstance().SetActive(false);
            DialogManager.GetInstance().HideAll();
            GameObject.Destroy(talkUIController.gameObject);
            CarRepairManager.Instance.StartRepair();
        }

        public void StartEndAnim()
        {
            StartCoroutine(CarRepairManager.Instance.uiController.FlashWhiteScreen(0, 0.2f));
            var i = CarRepairManager.Instance.viewController.GetSelectCarIndex();
            // Index 0 keeps the original car and starts the end animation at once. Any other index
            // loads a recoloured sprite; for example, 2 loads
            // "Level_CarRepair/color/Colour_1_2.png". The end animation then starts in the load
            // callback, and the original car is hidden right away.
            if (i != 0)
            {
                var path = "Level_CarRepair/color/Colour_1_" + i + ".png";
                StartCoroutine(LoadSpriteAndReplace(path,m_Car, (obj) => {
                    StartCoroutine(PlayEndAnim());
                }));
                m_OriginalCar.gameObject.SetActive(false);
            }else
            {
                StartCoroutine(PlayEndAnim());
            }

            
            
        }

        public IEnumerator PlayEndAnim()
        {
            carAnim.AnimationName = "leave";
            yield return new WaitForSeconds(2.2f);
            DialogManager.GetInstance().SetActive(true);
            DialogManager.GetInstance().ShowDialog(3);
            yield return new WaitForSeconds(4.5f);
            // Started on the manager, so the level-complete sequence does not depend on this story
            // object staying active.
            CarRepairManager.Instance.StartCoroutine(CarRepairManager.Instance.ShowLevelComplete());
        }

        public void ShakeCotainer(float duration)
        {
            // Shakes with strength 0.2, vibrato 20 and randomness 90, without snapping, and the
            // shake fades out over the duration.
            m_Cotainer.DOShakePosition(duration, 0.2f, 20, 90, false, true);
        }
    }
