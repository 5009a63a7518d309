/*
 * The mouth step of the makeup popup: lisptickPaint serves as the Painter for colour, sticker
 * icons swap the sticker sprite, and closing passes this popup to RefreshMouthStyle before the
 * base close.
 */
using UnityEngine;

public class MakeupLisptickPopupController : MakeupPaintPopup
{
    [Space]
    public RenderTexturePainter lisptickPaint;
    public SpriteRenderer sticker;
    public Transform mouthContainer;

    protected override RenderTexturePainter Painter { get { return lisptickPaint; } }

    public void ChangeLipstickColor(GameObject icon)
    {
        ChangeColor(icon);
    }

    public void ChangeSticker(GameObject icon)
    {
        ChangeSprite(sticker, icon);
    }

    protected override void OnClose()
    {
        MakeupPageManager.Instance.gameViewController.RefreshMouthStyle(this);
        base.OnClose();
    }
}
