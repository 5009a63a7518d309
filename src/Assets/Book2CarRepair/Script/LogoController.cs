/*
 * Replays the logo's kick animation, music and hit sound when the logo is tapped. The component
 * then stays disabled for 1.5 seconds, so taps during that time are not handled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class LogoController : MonoBehaviour, IPointerClickHandler
{
    private float m_sc;

    private void Start()
    {
        m_sc = transform.localScale.x;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        enabled = false;
        AudioManager.Instance.PlayMusic("Home/femalelogo0015", 1f, false, true);
        HomePageManager.Instance.logoAnimator.Play("kick");
        StartCoroutine(WaitClickFinish());
        AudioManager.Instance.PlaySoundEffect("Home/logohit", 1f, 0f);
    }

    public IEnumerator WaitClickFinish()
    {
        yield return new WaitForSeconds(1.5f);
        enabled = true;
    }
}
