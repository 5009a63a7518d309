using UnityEngine;
using UnityEngine.UI;

public class MakeupEyePopupController : BasePopUp
{
    [Space]
    public RenderTexturePainter eyeshadowPaint;
    public SpriteRenderer stick;
    public SpriteRenderer eyelash;
    public Transform eyeContainer;

    bool m_CanPaint;
    string[] m_Sounds = new string[] { "Common/nice", "Common/perfect", "Common/great", "Common/lovely" };

    protected override void OnStart()
    {
        base.OnStart();
        eyeshadowPaint.Init();
    }

    protected override void OnShow()
    {
        base.OnShow();
        GamePageManager.gamePageInstance.ResetSoundRandCount("default");
        GamePageManager.gamePageInstance.SetSounds(m_Sounds);
        m_CanPaint = true;
    }

    protected override void OnUnlockContents()
    {
        UnlockToolIcons(transform);
    }

    void Update()
    {
        if (IapPopUp.Instance != null || !m_CanPaint) return;

        if (Input.GetMouseButton(0))
        {
            eyeshadowPaint.Drawing(Input.mousePosition, null);
        }
        else if (Input.GetMouseButtonUp(0))
        {
            eyeshadowPaint.EndDraw();
        }
    }

    public void ChangeEyeshadowColor(GameObject icon)
    {
        eyeshadowPaint.penColor = icon.transform.Find("Color").GetComponent<Image>().color;
        GamePageManager.gamePageInstance.PlayRandomSound("default");
    }

    public void ChangeEyelash(GameObject icon)
    {
        eyelash.sprite = icon.transform.Find("Icon").GetComponent<Image>().sprite;
        GamePageManager.gamePageInstance.PlayRandomSound("default");
    }

    public void ChangeSticker(GameObject icon)
    {
        stick.sprite = icon.transform.Find("Icon").GetComponent<Image>().sprite;
        GamePageManager.gamePageInstance.PlayRandomSound("default");
    }

    protected override void OnClose()
    {
        MakeupPageManager.Instance.gameViewController.RefreshEyeStyle(this);
        base.OnClose();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GamePageManager.gamePageInstance.ResetSoundRandCount("default");
    }
}
