/*
 * Adds a mask tool bar to the level UI; the bar is hidden at start and its icons unlock along with
 * decor content. Checklist and bean popups open from the tapped transform.
 */
using UnityEngine;

public class FacialCareUIController : LevelUIController
{
    public RectTransform maskIcons;

    protected override void Awake()
    {
        base.Awake();
        maskIcons.gameObject.SetActive(false);
    }

    public override void UnlockDecoras()
    {
        base.UnlockDecoras();
        UnlockToolIcons(maskIcons);
    }

    public void ShowChecklistPopup(Transform btn)
    {
        BasePopUp.Show<CheckListPopup>("FacialCareCheckListPopup", btn);
    }

    public void ShowBeanPopup(Transform bean)
    {
        var popup = BasePopUp.Show<BeanPopup>("BeanPopup", bean);
        // This is set after Show returns but before the popup's Start runs, so the popup can read
        // it during setup.
        popup.m_SelectedBean = bean;
    }

    public void ShowMaskBar()
    {
        ShowSecondBar(maskIcons);
    }
}
