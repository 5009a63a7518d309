/*
 * A floor-painting popup. A bar shows one of four tool panels at a time: pen, stickers, background
 * colour or desk mesh. While the pen panel is shown, Update turns pointer input into strokes on
 * paintCanvas. It also drags, pinch-scales and twist-rotates the sticker chosen in OnDown.
 * AddSticker builds sprite stickers under stickerContainer. Close renders the marked area into
 * m_ScreenTexture, and OnClose passes that texture, the background colour and the mesh index to
 * the party view controller.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FloorPaintPopupController : BasePopUp
{
    [Space]
    public RectTransform secondContent;

    public RectTransform penIcons;
    public RectTransform stickerIcons;
    public RectTransform bgColorIcons;
    public RectTransform m_DeskMeshIcons;

    public Image bg;

    public RenderTexturePainter paintCanvas;
    public Transform stickerContainer;
    public Camera screenShotCamera;
    public Transform rect;

    GameObject m_SelectedSticker;

    Texture2D m_ScreenTexture;    // 截屏贴图

    public Material maskMat;
    public RectTransform handTip;

    public Image m_Mesh;

    /// <summary>
    /// Captures the decorated area before closing. Anti-aliasing is saved, set to 0 for the render
    /// and restored at the end. The temporary target is cleared to alpha 0, so pixels
    /// screenShotCamera does not draw stay transparent in the capture.
    /// </summary>
    public override void Close()
    {
        int tempAA = QualitySettings.antiAliasing;
        QualitySettings.antiAliasing = 0;
        RenderTexture temp = new RenderTexture(UnityEngine.Screen.width, UnityEngine.Screen.height, 0);
        Graphics.SetRenderTarget(temp);
        GL.Clear(true, true, new Color(1, 1, 1, 0));

        RenderTexture.active = null;

        // Child 0 of rect is the top-left corner and child 1 the bottom-right. For example,
        // p1=(100,800) and p2=(500,200) give area x=100, y=200, width=400, height=600.
        var p1 = rect.GetChild(0).position;
        var p2 = rect.GetChild(1).position;
        var area = new Rect();
        p1 = Camera.main.WorldToScreenPoint(p1);
        p2 = Camera.main.WorldToScreenPoint(p2);
        area.x = p1.x;
        area.y = p2.y;
        area.width = p2.x - p1.x;
        area.height = p1.y - p2.y;

        screenShotCamera.gameObject.SetActive(true);

        screenShotCamera.targetTexture = temp;
        screenShotCamera.Render();
        // ReadPixels reads from RenderTexture.active, so temp must be active before the copy.
        RenderTexture.active = temp;

        m_ScreenTexture = new Texture2D((int)area.width, (int)area.height, TextureFormat.ARGB32, false);
        m_ScreenTexture.ReadPixels(area, 0, 0, false);
        m_ScreenTexture.Apply();

        RenderTexture.active = null;
        temp.Release();
        Destroy(temp);

        // The capture camera is destroyed after its single use.
        Destroy(screenShotCamera.gameObject);

        QualitySettings.antiAliasing = tempAA;

        // m_ScreenTexture is filled before base.Close runs. OnClose is what passes it on.
        base.Close();
    }

    void Awake()
    {
        // All panels start hidden; ShowSecondBar activates one of them.
        penIcons.gameObject.SetActive(false);
        stickerIcons.gameObject.SetActive(false);
        bgColorIcons.gameObject.SetActive(false);
        m_DeskMeshIcons.gameObject.SetActive(false);
    }

    protected override void OnUnlockContents()
    {
        UnlockToolIcons(penIcons);
        UnlockToolIcons(stickerIcons);
        UnlockToolIcons(bgColorIcons);
        UnlockToolIcons(m_DeskMeshIcons);
    }

    protected override void OnShow()
    {
        base.OnShow();
        GamePageManager.gamePageInstance.ResetSoundRandCount("default");
        GamePageManager.gamePageInstance.SetSounds(m_Sounds);
        // The pen panel is shown first, so painting is the active tool when the popup opens.
        ShowSecondBar(penIcons);

        paintCanvas.canvasMat.SetFloat("_BlendSrc", (float)UnityEngine.Rendering.BlendMode.One);
    }

    public void ShowSecondBar(RectTransform bar)
    {
        // secondContent holds one panel at a time; the previous one is parked first.
        ClearSecondBarContent();
        bar.gameObject.SetActive(true);
        bar.SetParent(secondContent);
        bar.localScale = Vector3.one;
        // The panel starts 30% of its width to the right and slides to x=0 over 1s with an OutBack
        // ease. For a 600-wide panel it starts at 180.
        bar.anchoredPosition = new Vector2(bar.sizeDelta.x * 0.3f, 0);
        secondContent.sizeDelta = new Vector2(bar.sizeDelta.x, secondContent.sizeDelta.y);
        secondContent.anchoredPosition = Vector2.zero;
        bar.DOKill();
        bar.DOAnchorPosX(0, 1).SetDelay(0.1f).SetEase(Ease.OutBack);
        // Sticker colliders and multi-touch are on only while the sticker panel is shown.
        // Input.multiTouchEnabled is global, so it is switched off for every other panel.
        if (bar == stickerIcons)
        {
            foreach (var c in stickerContainer.GetComponentsInChildren<Collider2D>(true))
            {
                c.enabled = true;
            }
            Input.multiTouchEnabled = true;
        }
        else
        {
            foreach (var c in stickerContainer.GetComponentsInChildren<Collider2D>(true))
            {
                c.enabled = false;
            }
            Input.multiTouchEnabled = false;
        }
    }

    /// <summary>
    /// Only child 0 is moved back under the popup, pushed to (2000,2000) and hidden.
    /// </summary>
    void ClearSecondBarContent()
    {
        if (secondContent.childCount > 0)
        {
            var oldBar = secondContent.GetChild(0) as RectTransform;
            oldBar.SetParent(transform);
            oldBar.anchoredPosition = new Vector2(2000, 2000);
            oldBar.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        // All input is ignored while an IapPopUp instance exists.
        if (IapPopUp.Instance != null) return;

        if (secondContent.childCount > 0 && secondContent.GetChild(0) == penIcons)
        {
            if (Input.GetMouseButton(0))
            {
                paintCanvas.Drawing(Input.mousePosition, null);
            }
            else if (Input.GetMouseButtonUp(0))
            {
                paintCanvas.EndDraw();
            }
        }

        if (m_SelectedSticker)
        {
            // With one touch or a mouse, the sticker follows the pointer in world space and keeps
            // its z. It does not follow after a pinch until isTwoFinger is cleared.
            if (Input.touchCount < 2)
            {
                if (!isTwoFinger)
                {
                    var pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    pos.z = m_SelectedSticker.transform.position.z;
                    m_SelectedSticker.transform.position = pos;
                }
            }
            else
            {
                var touch1 = Input.touches[0];
                var touch2 = Input.touches[1];
                var dx1 = touch1.position.x - touch2.position.x;
                var dy1 = touch1.position.y - touch2.position.y;
                var distance = Mathf.Sqrt(dx1 * dx1 + dy1 * dy1);
                // On the first two-finger frame, lastDistance equals distance, so the scale change
                // starts at 0.
                if (!isTwoFinger)
                {
                    lastDistance = distance;
                }
                // Scale changes by the change in pixel distance between the fingers. Going from
                // 200 to 230 adds 30 to x and y, and the result is clamped to 70..300 based on x.
                float deltaSize = (distance - lastDistance) * 1;
                m_SelectedSticker.transform.localScale += new Vector3(deltaSize, deltaSize, 0);

                if (m_SelectedSticker.transform.localScale.x < 70)
                {
                    m_SelectedSticker.transform.localScale = new Vector3(70, 70, 1);
                }
                else if (m_SelectedSticker.transform.localScale.x > 300)
                {
                    m_SelectedSticker.transform.localScale = new Vector3(300, 300, 1);
                }

                lastDistance = distance;

                //旋转
                var dx2 = touch1.position.x - touch2.position.x;
                var dy2 = touch1.position.y - touch2.position.y;
                // The sticker turns by the frame-to-frame change in the angle of the line between
                // the two touches, converted to degrees.
                var radian = Mathf.Atan2(dy2, dx2);
                if (!isTwoFinger)
                {
                    preRadian = radian;
                }
                m_SelectedSticker.transform.Rotate(0, 0, (radian - preRadian) * Mathf.Rad2Deg);
                preRadian = radian;
                isTwoFinger = true;
            }
        }

        // isTwoFinger is cleared only on Android and iOS, once every finger is lifted.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount == 0)
            {
                isTwoFinger = false;
            }
        }
    }

    /// <summary>
    /// Previous-frame pinch distance and angle, used to turn two-finger motion into deltas.
    /// </summary>
    float lastDistance;
    float preRadian;
    bool isTwoFinger = false;
    /// <summary>
    /// Sound pool handed to GamePageManager in OnShow and played through
    /// PlayRandomSound("default").
    /// </summary>
    string[] m_Sounds = new string[] { "Common/satisfying2", "Common/nice", "Common/perfect", "Common/stunning", "Common/great", "Common/good_job" };
    
    public void AddSticker(GameObject go)
    {
        // At most 20 stickers are allowed; beyond that only an error sound plays.
        if (stickerContainer.childCount < 20)
        {
            GameObject n = new GameObject(go.name);
            var sr = n.AddComponent<SpriteRenderer>();
            sr.material = maskMat;
            sr.sortingLayerName = "UI";
            sr.sortingOrder = 10;
            // The sticker's sprite is taken from the Image on the source button's "Icon" child.
            sr.sprite = go.transform.Find("Icon").GetComponent<Image>().sprite;
            n.transform.parent = stickerContainer;
            n.layer = stickerContainer.gameObject.layer;
            n.transform.localScale = Vector3.one;
            n.transform.localPosition = Vector3.zero;

            // The trigger BoxCollider2D gives SpriteDrag and OnDown something to hit.
            var collider = n.AddComponent<BoxCollider2D>();
            collider.isTrigger = true;
            SpriteDrag drager = n.AddComponent<SpriteDrag>();
            drager.dragCheckUGUI = false;
            drager.dragOffsetZ = -1;
            drager.isDragOriginPoint = true;
            drager.dragOffset = new Vector2(-0.25f, 0.25f);
            string[] layerNames = new string[] { "DropLayer" };
            drager.dragRayCastMask = LayerMask.GetMask(layerNames);
            // On drop, scale resets. A sticker that is not over any UI-layer collider is
            // destroyed.
            drager.OnEndDragAction += (obj) =>
            {
                obj.transform.localScale = Vector3.one;
                var underMouse = Physics2D.OverlapPointAll(obj.transform.position, 1 << LayerMask.NameToLayer("UI"));
                if (underMouse == null || underMouse.Length == 0)
                {
                    var temp = obj.transform;
                    Destroy(obj);
                    temp.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
                    {
                        Destroy(temp.gameObject);
                    });
                }
            };
            // While dragged outside every UI-layer collider, the scale wobbles by
            // sin(frameCount)*0.1 each frame. Back over one, the scale returns to one.
            drager.OnDragAction += (obj) =>
            {
                var underMouse = Physics2D.OverlapPointAll(obj.transform.position, 1 << LayerMask.NameToLayer("UI"));
                if (underMouse == null || underMouse.Length == 0)
                {
                    float value = Mathf.Sin(Time.frameCount) * 0.1f;
                    drager.transform.localScale += new Vector3(value, value, 1);
                }
                else
                {
                    obj.transform.localScale = Vector3.one;
                }
            };
            GamePageManager.gamePageInstance.PlayRandomSound("default");
        }
        else
        {
            AudioManager.Instance.PlaySoundEffect("UI/Error", 1f, 0.2f);
        }
    }

    void OnDown(SpriteLayerInputManager.TouchEvent evt)
    {
        // Selection only happens when no sticker is selected yet and the pressed object is a
        // direct child of stickerContainer.
        if (m_SelectedSticker == null && m_SelectedSticker != evt.pressObject && evt.pressObject.transform.parent == stickerContainer)
        {
            m_SelectedSticker = evt.pressObject;
            m_SelectedSticker.transform.SetAsLastSibling();
            // After moving the sticker to the end, z is restacked as -i*0.001, so the last sibling
            // is nearest. With three stickers, z becomes 0, -0.001 and -0.002.
            for (int i = 0; i < stickerContainer.childCount; i++)
            {
                var child = stickerContainer.GetChild(i);
                var p = child.localPosition;
                p.z = -i * 0.001f;
                child.localPosition = p;
            }
        }
    }

    void OnUp(SpriteLayerInputManager.TouchEvent evt)
    {
    }

    public void ChangePenColor(GameObject go)
    {
        // "Item_0" selects the multicolour line. Any other button sets a plain line in the colour
        // of its "Color" child.
        if (go.name == "Item_0")
        {
            paintCanvas.paintType = RenderTexturePainter.PaintType.DrawColorfulLine;
        }
        else
        {
            paintCanvas.paintType = RenderTexturePainter.PaintType.DrawLine;
            Image img = go.transform.Find("Color").GetComponent<Image>();
            paintCanvas.penColor = img.color;
        }

        GamePageManager.gamePageInstance.PlayRandomSound("default");
    }

    public void ChangeBgColor(GameObject go)
    {
        Image img = go.transform.Find("Color").GetComponent<Image>();
        // Any running colour tween is killed first, so only the newest target colour applies.
        bg.DOKill();
        bg.DOColor(img.color, 0.5f);

        GamePageManager.gamePageInstance.PlayRandomSound("default");
    }

    int m_CurrentDeskMeshIndex = -1;

    public void ChangeDeskMesh(int index)
    {
        // The index is stored before loading; the mesh is shown only in the load callback.
        m_CurrentDeskMeshIndex = index;

        StartCoroutine(LoadSpriteAndReplace("Level_Party/DeskPaint/Mesh/" + index + ".png", m_Mesh, (Texture2D obj) =>
        {
            m_Mesh.gameObject.SetActive(true);
            GamePageManager.gamePageInstance.PlayRandomSound("default");
        }));
    }

    public void Clear()
    {
        paintCanvas.ClearCanvas();
        // Stickers are collected into a list before being destroyed.
        List<GameObject> stickers = new List<GameObject>();
        for (int i = 0; i < stickerContainer.childCount; i++)
        {
            stickers.Add(stickerContainer.GetChild(i).gameObject);
        }
        foreach (var s in stickers)
        {
            Destroy(s);
        }

        // The loaded mesh sprite and texture are destroyed immediately, and the mesh is hidden.
        if (m_Mesh.sprite && m_Mesh.sprite.texture)
        {
            DestroyImmediate(m_Mesh.sprite.texture, false);
            DestroyImmediate(m_Mesh.sprite, false);
            m_Mesh.gameObject.SetActive(false);
        }

        bg.DOKill();
        // The background fades back to a fixed colour over 0.5s.
        bg.DOColor(new Color32(248,121,167,255), 0.5f);

        // Only the first toggle found on is turned off, and its graphic is reset to white.
        foreach (var t in bgColorIcons.GetComponentsInChildren<Toggle>(true))
        {
            if (t.isOn)
            {
                t.isOn = false;
                t.graphic.color = Color.white;
                break;
            }
        }

        // -1 marks that no mesh is chosen.
        m_CurrentDeskMeshIndex = -1;
    }

    protected override void OnClose()
    {
        // Reads bg.color as it is at this moment, so a colour tween still running passes its
        // in-between value.
        PartyDecoaManager.Instance.viewController.ShowFloorPaint(bg.color, m_ScreenTexture, m_CurrentDeskMeshIndex);
        base.OnClose();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        GamePageManager.gamePageInstance.ResetSoundRandCount("default");
        // Multi-touch is global and may have been enabled by the sticker panel, so it is turned
        // off here.
        Input.multiTouchEnabled = false;
    }
}
