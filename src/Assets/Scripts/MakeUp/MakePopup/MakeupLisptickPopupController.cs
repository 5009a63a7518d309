using UnityEngine;
using UnityEngine.UI;

public class MakeupLisptickPopupController : BasePopUp
{
    [Space]
    public RenderTexturePainter lisptickPaint;
    public SpriteRenderer sticker;
    public Transform mouthContainer;

    bool m_CanPaint;
    string[] m_Sounds = new string[] { "Common/nice", "Common/perfect", "Common/great", "Common/lovely" };

    protected override void OnStart()
    {
        base.OnStart();
        lisptickPaint.Init();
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
            lisptickPaint.Drawing(Input.mousePosition, null);
        }
        else if (Input.GetMouseButtonUp(0))
        {
            lisptickPaint.EndDraw();
        }
    }

    public void ChangeLipstickColor(GameObject icon)
    {
        lisptickPaint.penColor = icon.transform.Find("Color").GetComponent<Image>().color;
        GamePageManager.gamePageInstance.PlayRandomSound("default");
    }

    public void ChangeSticker(GameObject icon)
    {
        sticker.sprite = icon.transform.Find("Icon").GetComponent<Image>().sprite;
        GamePageManager.gamePageInstance.PlayRandomSound("default");
    }

    protected override void OnClose()
    {
        MakeupPageManager.Instance.gameViewController.RefreshMouthStyle(this);
        base.OnClose();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GamePageManager.gamePageInstance.ResetSoundRandCount("default");
    }
}
