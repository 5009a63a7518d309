using DG;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class LogoController : MonoBehaviour, IPointerClickHandler
{
    private float m_sc;

    public LogoController()
    {
    }

    private void Start()
    {
        this.m_sc = base.transform.localScale.x;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        base.enabled = false;
        AudioManager.Instance.PlayMusic("Home/femalelogo0015", 1f, false, true);
        HomePageManager.Instance.logoAnimator.Play("kick");
        base.StartCoroutine(this.WaitClickFinish());
        AudioManager.Instance.PlaySoundEffect("Home/logohit", 1f, 0f);
    }

    public IEnumerator WaitClickFinish()
    {
        yield return new WaitForSeconds(1.5f);
        base.enabled = true;
        yield break;
    }
}
