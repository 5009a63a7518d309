/*
 * Makes a cream patch fade away as the player rubs it with the pointer. Start finds the child
 * stages Step1 to Step3, hides them and shows the first. Update starts a rub when a press lands on
 * this collider and adds frame time only on frames where the pointer moved. It turns that time
 * into a stage index for SetCreamStep and fades the current stage's sprite by the time left. Stage
 * 3 removes the cream, plays an effect and reports to viewController.Tool5CheckComplete.
 */
using UnityEngine;

public class Cream : MonoBehaviour {

    public LayerMask layerMask;
    Collider2D m_Collider;

    /// <summary>
    /// Total rubbing seconds needed; each of the three stages lasts a third of it.
    /// </summary>
    float m_HoverTotalTime = 3;

    Vector3 m_LastPoint;
    bool m_PressOnMe;
    float m_HoverTime;

    /// <summary>
    /// Starts at -1 so the first SetCreamStep(0) is not skipped by the equality check.
    /// </summary>
    int m_Step = -1;

    Transform[] m_StepT;

    bool m_IsRemoved;

    SpriteRenderer m_CurrentRanderer;

    // Use this for initialization
    void Start () {
        m_Collider = GetComponent<Collider2D>();

        m_StepT = new Transform[3];
        m_StepT[0] = transform.Find("Step1");
        m_StepT[1] = transform.Find("Step2");
        m_StepT[2] = transform.Find("Step3");

        m_StepT[0].gameObject.SetActive(false);
        m_StepT[1].gameObject.SetActive(false);
        m_StepT[2].gameObject.SetActive(false);
        SetCreamStep(0);
    }
    
    // Update is called once per frame
    void Update () {
        if (m_Collider == null || !m_Collider.enabled || m_IsRemoved)
            return;

        if (Input.GetMouseButtonDown(0) && !InputUtil.CheckMouseOnUI())
        {
            Collider2D[] col = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), layerMask);
            // A rub starts only when this collider is the first hit returned under the pointer on
            // layerMask.
            if (!m_PressOnMe && col!=null && col.Length>0 && col[0]== m_Collider)
            {
                m_PressOnMe = true;
                m_LastPoint = Input.mousePosition;
                FacialCarePageManager.Instance.viewController.HideCreamTips();
            }
        }

        if(m_PressOnMe && Input.GetMouseButtonUp(0))
        {
            m_PressOnMe = false;
            m_LastPoint = Vector3.zero;
            AudioManager.Instance.StopMusicByPath("Level_Spa/facemask_use");
        }
            
        if (m_PressOnMe)
        {
            if (Input.touchCount > 0 || Input.GetMouseButton(0))
            {
                // Time advances only while the pointer moves, so holding still on the cream does
                // not wipe it.
                if(m_LastPoint != Input.mousePosition)
                {
                    m_HoverTime += Time.deltaTime;
                    m_LastPoint = Input.mousePosition;

                    // With 3 total seconds each stage is 1 second. For example, 2.1 seconds gives
                    // step 2 and 3.0 gives step 3, which removes the cream.
                    int step = (int)(m_HoverTime / (m_HoverTotalTime/3));

                    AudioManager.Instance.PlayMusic("Level_Spa/facemask_use");
                    SetCreamStep(step);
                }

              
            }
        }

        if (m_CurrentRanderer)
        {
            // Alpha falls smoothly over the whole rub, not per stage. For example, 1.5 seconds
            // rubbed gives (3 - 1.5) / 3 = 0.5.
            Color c = new Color(1, 1, 1,(m_HoverTotalTime-m_HoverTime)/ m_HoverTotalTime);
            m_CurrentRanderer.color = c;
        }

    }

    public void SetCreamStep(int step)
    {
        // m_Step is updated at the end, so repeated calls with the same index do nothing, and
        // nothing changes after removal.
        if (m_Step == step|| m_IsRemoved)
            return;

        switch(step)
        {
            // Each case hides the previous stage and shows the next, and sets the renderer whose
            // alpha Update fades.
            case 0:
                m_StepT[0].gameObject.SetActive(true);
                m_StepT[1].gameObject.SetActive(false);
                m_CurrentRanderer = m_StepT[0].GetComponent<SpriteRenderer>();
                break;
            case 1:
                m_StepT[0].gameObject.SetActive(false);
                m_StepT[1].gameObject.SetActive(true);
                m_CurrentRanderer = m_StepT[1].GetComponent<SpriteRenderer>();
                break;
            case 2:
                m_StepT[1].gameObject.SetActive(false);
                m_StepT[2].gameObject.SetActive(true);
                m_CurrentRanderer = m_StepT[2].GetComponent<SpriteRenderer>();
                break;
            case 3:
                m_StepT[0].gameObject.SetActive(false);
                m_StepT[1].gameObject.SetActive(false);
                m_StepT[2].gameObject.SetActive(false);
                FacialCarePageManager.Instance.quanpingsmallParticle.transform.position = transform.position;
                FacialCarePageManager.Instance.quanpingsmallParticle.Play();
                AudioManager.Instance.PlaySoundEffect("UI/shiny", 1f);
                FacialCarePageManager.Instance.viewController.Tool5CheckComplete();
                m_IsRemoved = true;
                m_PressOnMe = false;
                AudioManager.Instance.StopMusicByPath("Level_Spa/facemask_use");
                break;
        }

        m_Step = step;
    }

}
