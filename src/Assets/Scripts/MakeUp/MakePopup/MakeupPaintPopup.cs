/*
 * Base for makeup popups that paint onto a RenderTexturePainter the subclass supplies. OnStart
 * initialises it, OnShow loads praise sounds into the game page and allows painting, and Update
 * feeds the held mouse position to it and ends the stroke on release. The colour and sprite
 * helpers read an icon's Color or Icon child and play a random praise sound.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class MakeupPaintPopup : BasePopUp
{
    bool m_CanPaint;
    string[] m_Sounds = new string[] { "Common/nice", "Common/perfect", "Common/great", "Common/lovely" };

    protected abstract RenderTexturePainter Painter { get; }

    protected override void OnStart()
    {
        base.OnStart();
        Painter.Init();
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
        // No painting happens while an IapPopUp is open, or before OnShow, since m_CanPaint starts
        // false.
        if (IapPopUp.Instance != null || !m_CanPaint) return;

        if (Input.GetMouseButton(0))
        {
            Painter.Drawing(Input.mousePosition, null);
        }
        else if (Input.GetMouseButtonUp(0))
        {
            Painter.EndDraw();
        }
    }

    protected void ChangeColor(GameObject icon)
    {
        Painter.penColor = icon.transform.Find("Color").GetComponent<Image>().color;
        GamePageManager.gamePageInstance.PlayRandomSound("default");
    }

    protected void ChangeSprite(SpriteRenderer target, GameObject icon)
    {
        target.sprite = icon.transform.Find("Icon").GetComponent<Image>().sprite;
        GamePageManager.gamePageInstance.PlayRandomSound("default");
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GamePageManager.gamePageInstance.ResetSoundRandCount("default");
    }
}
