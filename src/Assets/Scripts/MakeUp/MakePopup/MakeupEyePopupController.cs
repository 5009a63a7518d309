/*
 * The eye step of the makeup popup: eyeshadowPaint serves as the base class's Painter for colour,
 * eyelash and sticker icons swap sprites, and closing passes this popup to RefreshEyeStyle on the
 * game view before the base close.
 */
using UnityEngine;

public class MakeupEyePopupController : MakeupPaintPopup
{
    [Space]
    public RenderTexturePainter eyeshadowPaint;
    public SpriteRenderer stick;
    public SpriteRenderer eyelash;
    public Transform eyeContainer;

    protected override RenderTexturePainter Painter { get { return eyeshadowPaint; } }

    public void ChangeEyeshadowColor(GameObject icon)
    {
        ChangeColor(icon);
    }

    public void ChangeEyelash(GameObject icon)
    {
        ChangeSprite(eyelash, icon);
    }

    public void ChangeSticker(GameObject icon)
    {
        ChangeSprite(stick, icon);
    }

    protected override void OnClose()
    {
        MakeupPageManager.Instance.gameViewController.RefreshEyeStyle(this);
        base.OnClose();
    }
}
