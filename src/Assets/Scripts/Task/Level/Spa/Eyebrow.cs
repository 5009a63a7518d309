/*
 * Swaps the eyebrow between its scene object and a UI copy used while dragging; StartDrag shows
 * the copy and BackToPosition restores the original.
 */
using UnityEngine;

public class Eyebrow : MonoBehaviour
{

    public Transform m_Eyebrow;
    public RectTransform m_UIDragEyebrow;

    // Use this for initialization
    void Start()
    {

    }

    public void StartDrag(Transform parent)
    {
        m_Eyebrow.gameObject.SetActive(false);
        m_UIDragEyebrow.gameObject.SetActive(true);
    }

    public void BackToPosition()
    {
        m_Eyebrow.gameObject.SetActive(true);
        m_UIDragEyebrow.gameObject.SetActive(false);
    }
}
