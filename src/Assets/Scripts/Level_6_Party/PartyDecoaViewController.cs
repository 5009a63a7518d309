/*
 * Runs the party-decorating scene: Init loads the background, rubbish and water sprites, and the
 * hover handlers for four drag tools then take over. Each handler turns off the tool, tweens its
 * drag target onto the hit collider and shows a block layer. It then sends the tool back and, once
 * the return tween ends, either counts rubbish or opens a popup. The public change methods swap
 * sprites, positions and colors. ShowFloorPaint and the third rubbish return set step flags on
 * PartyDecoaManager and ask it to check for completion. ShowAnim plays a timed dialogue that
 * OnClickSkip can cut short, and OnDisable restores the water material's texture cached in Init.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using UnityEngine.UI;
using System.Collections.Generic;

public class PartyDecoaViewController : BaseView
{
    public Transform btnSkip;

    [Space]
    public SpriteRenderer bg;
    public Transform m_Rubbish1;
    public Transform m_Rubbish2;
    public Transform m_Rubbish3;
    /// <summary>
    /// Counts rubbish tool returns; only the third one completes step 1, and nothing here resets
    /// it.
    /// </summary>
    int m_RubbishCount;

    public Transform m_Decorate1;
    public Transform m_Decorate2;
    public Transform m_Decorate3;
    public Transform m_SwimRing;
    public Transform m_DrinkDecorate;

    public Animator lightLAnim;
    public Animator lightRAnim;
    public SpriteRenderer bgColorSprite;
    public SpriteRenderer bgPaintSprite;

    public SkeletonAnimation anim;
    public TalkUIController talkController;

    [Space]
    public Material m_WaterAnimationMat;
    /// <summary>
    /// Texture the shared water material had before Init replaced it, kept so OnDisable can put it
    /// back on the material.
    /// </summary>
    Texture m_CachedWaterAnimationTex;
    public SpriteRenderer m_DeskMesh;
    /// <summary>
    /// Read in groups of three, one entry per drink layer: entry = choice * 3 + layer, so choice 2
    /// for layer 1 reads element 7.
    /// </summary>
    public Color32[] m_DrinkColors;
    public AudioClip storyBgMusic;

    public void Init()
    {
        bg.sprite = BasePageManager.loadedSprite["Level_Party/bg.jpg"];
        m_Rubbish1.Find("Image").GetComponent<SpriteRenderer>().sprite = BasePageManager.loadedSprite["Level_Party/Rubbish1_1.png"];
        m_Rubbish2.Find("Image").GetComponent<SpriteRenderer>().sprite = BasePageManager.loadedSprite["Level_Party/Rubbish2_1.png"];
        m_Rubbish3.Find("Image").GetComponent<SpriteRenderer>().sprite = BasePageManager.loadedSprite["Level_Party/Rubbish3_1.png"];

        m_Rubbish1.GetComponent<Animation>().Play();
        m_Rubbish2.GetComponent<Animation>().Play();
        m_Rubbish3.GetComponent<Animation>().Play();

        // Must be cached before the next line overwrites mainTexture, or the texture to restore is
        // lost.
        m_CachedWaterAnimationTex = m_WaterAnimationMat.mainTexture;
        m_WaterAnimationMat.mainTexture = BasePageManager.loadedTexture2D["Level_Party/Water.png"];
    }

    /// <summary>
    /// Hides the icon on the tool and shows the one on its drag target, so the icon seems to follow
    /// the pointer.
    /// </summary>
    public void OnTool1StartDrag(CollisionTriggerTool tool)
    {
        tool.transform.Find("Icon").gameObject.SetActive(false);
        tool.drager.dragTarget.Find("Icon").gameObject.SetActive(true);

        // Removing before adding keeps repeated drags from stacking duplicate handlers on the
        // event.
        tool.drager.OnTweenOverAction -= OnTool1EndDrag;
        tool.drager.OnTweenOverAction += OnTool1EndDrag;
    }

    /// <summary>
    /// Undoes OnTool1StartDrag's swap; the drag target is reached by the child path
    /// "DragTarget/Icon".
    /// </summary>
    public void OnTool1EndDrag(UGUIDrag drager)
    {
        drager.transform.Find("Icon").gameObject.SetActive(true);
        drager.transform.Find("DragTarget/Icon").gameObject.SetActive(false);
    }

    public void OnTool1HoverRubbish(CollisionTriggerTool tool)
    {
        // The tool is disabled first so no other collider can trigger it while the tipping
        // animation runs.
        tool.enabled = false;
        tool.SetDragEnable(false);

        Vector3 offsetPos = tool.drager.orginToTriggerOffset;
        Transform target = tool.drager.dragTarget;
        Sequence seq = DOTween.Sequence();
        // Moves to the collider plus the drag offset plus a fixed nudge, then tilts to -40 degrees
        // and back, 1.2 seconds in all.
        seq.Append(target.DOMove(tool.currentCollider.transform.position + offsetPos + new Vector3(-0.15f, -0.35f, 0), 0.2f));
        seq.AppendCallback(() => {
            AudioManager.Instance.PlaySoundEffect("Common/drink_pick");
        });
        seq.Append(target.DOLocalRotate(new Vector3(0, 0, -40f), 0.4f));
        seq.Append(target.DOLocalRotate(new Vector3(0, 0, 0), 0.6f));
        seq.Play();

        tool.HideDraggingTip();
        SpriteRenderer sr = tool.currentCollider.GetComponent<SpriteRenderer>();
        var parentAnim = tool.currentCollider.transform.parent.GetComponent<Animation>();
        parentAnim.Stop();
        // The new sprite key comes from the parent's name, so a parent "Rubbish2" loads
        // "Level_Party/Rubbish2_2.png", the partner of Init's "_1" sprite.
        sr.sprite = BasePageManager.loadedSprite["Level_Party/" + tool.currentCollider.transform.parent.name + "_2.png"];

        // Captured now because the collider is reparented and destroyed in the completion
        // callback, and the particle still needs this spot.
        var rubbishPos = tool.currentCollider.transform.position;
        // Input stays blocked until the completion callback removes the layer.
        BlockLayer.Show("BlockLayer2");
        seq.OnComplete(() => {
            tool.currentCollider.transform.SetParent(tool.drager.dragTarget.transform);
            PartyDecoaManager.Instance.quanpingsmallParticle.transform.position = rubbishPos;
            PartyDecoaManager.Instance.quanpingsmallParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
            Destroy(tool.currentCollider.gameObject);
            // Toggling enabled off and on around SetDragEnable(true) restores the tool for the
            // next piece of rubbish.
            tool.enabled = false;
            tool.SetDragEnable(true);
            tool.enabled = true;
            tool.drager.BackPosition();
            // OnRubbishToolBack runs once the BackPosition tween finishes, so a piece counts only
            // after the tool is home.
            tool.drager.OnTweenOverAction -= OnRubbishToolBack;
            tool.drager.OnTweenOverAction += OnRubbishToolBack;
            BlockLayer.Remove();
            // The swapped sprite's texture and the sprite are destroyed explicitly before their
            // GameObject goes.
            DestroyImmediate(sr.sprite.texture);
            DestroyImmediate(sr.sprite);
            Destroy(sr.gameObject);
        });
    }

    void OnRubbishToolBack(UGUIDrag drager)
    {
        // Unsubscribing itself makes each return count once, even though the handler is attached
        // again per piece.
        drager.OnTweenOverAction -= OnRubbishToolBack;
        m_RubbishCount++;

        // The STEP_1 check makes the particle, completion check and sound run once, even if the
        // count goes past 3.
        if (m_RubbishCount == 3 && PartyDecoaManager.Instance.STEP_1 == false)
        {
            PartyDecoaManager.Instance.STEP_1 = true;

            PartyDecoaManager.Instance.quanpingParticle.Play();
            PartyDecoaManager.Instance.CheckLevelComplete();

            AudioManager.Instance.PlaySoundEffect("UI/magic");
        }
    }

    /// <summary>
    /// Same pattern as the rubbish tool but with a single 0.4-second move; the block layer stays up
    /// through the return tween and is removed in OnTool2Back.
    /// </summary>
    public void OnTool2Hover(CollisionTriggerTool tool)
    {
        tool.HideDraggingTip();

        tool.enabled = false;
        tool.SetDragEnable(false);
        Sequence seq = DOTween.Sequence();

        var entry = tool.currentCollider.transform;
        seq.Append(tool.drager.dragTarget.DOMove(entry.position, 0.4f));
        seq.Play();
        BlockLayer.Show("BlockLayer2");
        seq.OnComplete(() => {
            tool.drager.OnTweenOverAction -= OnTool2Back;
            tool.drager.OnTweenOverAction += OnTool2Back;
            tool.drager.BackPosition();
            tool.SetDragEnable(true);
            tool.enabled = true;
        });
    }

    void OnTool2Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool2Back;
        BlockLayer.Remove();
        // The pump popup opens only after the tool is back and input is unblocked.
        PartyDecoaManager.Instance.uiController.ShowPumpPopup(drager.transform);
    }

    /// <summary>
    /// Same flow as OnTool2Hover, but it finishes by opening the drink popup.
    /// </summary>
    public void OnTool3Hover(CollisionTriggerTool tool)
    {
        tool.HideDraggingTip();

        tool.enabled = false;
        tool.SetDragEnable(false);
        Sequence seq = DOTween.Sequence();

        var entry = tool.currentCollider.transform;
        seq.Append(tool.drager.dragTarget.DOMove(entry.position, 0.4f));
        seq.Play();
        BlockLayer.Show("BlockLayer2");
        seq.OnComplete(() => {
            tool.drager.OnTweenOverAction -= OnTool3Back;
            tool.drager.OnTweenOverAction += OnTool3Back;
            tool.drager.BackPosition();
            tool.SetDragEnable(true);
            tool.enabled = true;
        });
    }

    void OnTool3Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool3Back;
        BlockLayer.Remove();
        // The drink popup receives the returned tool's transform.
        PartyDecoaManager.Instance.uiController.ShowMakeDrinkPopup(drager.transform);
    } 

    /// <summary>
    /// Moves through the collider's first four children as waypoints, 1.6 seconds in all; GetChild
    /// throws if the collider has fewer than four children.
    /// </summary>
    public void OnTool4Hover(CollisionTriggerTool tool)
    {
        tool.SetDragEnable(false);
        tool.enabled = false;
        Sequence seq = DOTween.Sequence();

        var pivot = tool.currentCollider.transform;
        seq.Append(tool.drager.dragTarget.DOMove(pivot.GetChild(0).position, 0.4f));
        seq.Append(tool.drager.dragTarget.DOMove(pivot.GetChild(1).position, 0.4f));
        seq.Append(tool.drager.dragTarget.DOMove(pivot.GetChild(2).position, 0.4f));
        seq.Append(tool.drager.dragTarget.DOMove(pivot.GetChild(3).position, 0.4f));
        seq.Play();
        BlockLayer.Show("BlockLayer2");
        seq.OnComplete(() => {
            tool.drager.OnTweenOverAction -= OnTool4Callback;
            tool.drager.OnTweenOverAction += OnTool4Callback;
            tool.drager.BackPosition();
            tool.SetDragEnable(true);
            tool.enabled = true;
        });
    }

    /// <summary>
    /// Opens the floor-paint popup once the tool has returned and the block layer is gone.
    /// </summary>
    void OnTool4Callback(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool4Callback;
        BlockLayer.Remove();
        BasePopUp.Show<FloorPaintPopupController>("FloorPaintPopup", drager.transform);
    }  

    /// <summary>
    /// Indices 1 and 3 place the ring at y 1.13, and 2 and 4 at y 0.73. Any other index keeps the
    /// current position but still builds a path from that index.
    /// </summary>
    public void ChangeSwimRing(int index)
    {
        AudioManager.Instance.PlaySoundEffect("Common/stars");
        var decorate = m_SwimRing.Find("Image").GetComponent<SpriteRenderer>();
        // Resets the child's offset so only the parent's position decides where the ring appears.
        decorate.transform.localPosition = Vector3.zero;
        switch (index)
        {
            case 1:
                m_SwimRing.position = new Vector3(0.98f, 1.13f, 0);
                break;
            case 2:
                m_SwimRing.position = new Vector3(0.98f, 0.73f, 0);
                break;
            case 3:
                m_SwimRing.position = new Vector3(0.98f, 1.13f, 0);
                break;
            case 4:
                m_SwimRing.position = new Vector3(0.98f, 0.73f, 0);
                break;
        }

        // For index 2 this gives "Level_Party/Pump/2_5.png".
        var path = "Level_Party/Pump/" + index + "_5.png";
        StartCoroutine(LoadSpriteAndReplace(path, decorate, (obj) => { }));
        // Replaces the random-sound pool before picking one, so the choice comes from these three
        // clips.
        GamePageManager.gamePageInstance.SetSounds(new string[] { "Common/satisfying", "Common/great", "Common/lovely" });
        GamePageManager.gamePageInstance.PlayRandomSound("default");
        decorate.GetComponentInChildren<ParticleSystem>().Play();
    }

    /// <summary>
    /// Places and orders the renderer, then starts loading the image; the particle plays at once
    /// without waiting for the load.
    /// </summary>
    public void SetDecorateInfo(SpriteRenderer decorate, string imagePath, Vector3 pos, int sortingOrder)
    { 
        decorate.transform.localPosition = pos;
        decorate.sortingOrder = sortingOrder;
        StartCoroutine(LoadSpriteAndReplace(imagePath, decorate, (obj) => { }));
        decorate.GetComponentInChildren<ParticleSystem>().Play();
    }

    public void ChangeFlower(GameObject go)
    {
        // Takes the number after the last underscore, so "Flower_8" gives 8. A name with no
        // underscore parses the whole name, and a non-numeric suffix makes int.Parse throw.
        var index = int.Parse(go.name.Substring(go.name.LastIndexOf("_") + 1));

        AudioManager.Instance.PlaySoundEffect("Common/stars");
        GamePageManager.gamePageInstance.SetSounds(new string[] { "Common/satisfying2", "Common/nice", "Common/perfect", "Common/stunning", "Common/great" });
        GamePageManager.gamePageInstance.PlayRandomSound("default");

        var decorate1 = m_Decorate1.GetChild(0).GetComponent<SpriteRenderer>();
        var decorate2 = m_Decorate2.GetChild(0).GetComponent<SpriteRenderer>();
        var decorate3 = m_Decorate3.GetChild(0).GetComponent<SpriteRenderer>();

        // The textures and sprites on all three slots are destroyed before anything new loads.
        if (decorate1.sprite && decorate1.sprite.texture)
        {
            DestroyImmediate(decorate1.sprite.texture, false);
            DestroyImmediate(decorate1.sprite, false);
        }

        if (decorate2.sprite && decorate2.sprite.texture)
        {
            DestroyImmediate(decorate2.sprite.texture, false);
            DestroyImmediate(decorate2.sprite, false);
        }

        if (decorate3.sprite && decorate3.sprite.texture)
        {
            DestroyImmediate(decorate3.sprite.texture, false);
            DestroyImmediate(decorate3.sprite, false);
        }

        var path = "Level_Party/flowers/Style_5_" + index + ".png";
        switch (index)
        {
            case 1:
                SetDecorateInfo(decorate1, path, new Vector3(0.43f, 3.75f, 0), 0);
                break;
            case 3:
                SetDecorateInfo(decorate1, path, new Vector3(0.68f, 3.17f, 0), 0);
                break;
            case 9:
                SetDecorateInfo(decorate1, path, new Vector3(0.55f, 3.02f, 0), 0);
                break;
            case 2:
            case 4:
            case 5:
            case 6:
            case 7:
                SetDecorateInfo(decorate1, path, new Vector3(0, 4.37f, 0), 0);
                break;
            // Style 8 uses the same image in all three slots at y 3.72; every other listed index
            // sets only the first slot, and unlisted indices set none.
            case 8:
                SetDecorateInfo(decorate1, path, new Vector3(-1.24f, 3.72f, 0), 0);
                SetDecorateInfo(decorate2, path, new Vector3(0.55f, 3.72f, 0), 0);
                SetDecorateInfo(decorate3, path, new Vector3(2.43f, 3.72f, 0), 0);
                break;

        }
    }
     
    public void ShowFloorPaint(Color bgColor, Texture2D tex, int deskMeshIndex = -1)
    {
        AudioManager.Instance.PlaySoundEffect("lv5/trendystyle");
        if (bgPaintSprite)
        {
            if (bgPaintSprite.sprite)
            {
                DestroyImmediate(bgPaintSprite.sprite.texture);
                DestroyImmediate(bgPaintSprite.sprite);
            }
            // The pivot at (0.5, 0.5) centers the painted sprite on its transform.
            bgPaintSprite.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);

            // Scale comes from a 1136x768 portrait reference. On a 640x1136 screen the ratio 1.775
            // exceeds 1.479, so height decides: x = 1/0.94 ≈ 1.06 and y = 1/1.4 ≈ 0.71.
            var scaleX = 1136 / (float)Screen.height / 0.94f;
            var scaleY = 1136 / (float)Screen.height / 1.4f;
            float screenRatio = Screen.height / (float)Screen.width;
            float wantedRatio = 1136 / 768f;

            // Wider screens scale by width instead; on 1536x2048, x = 768/1536/0.94 ≈ 0.53 and y ≈
            // 0.36.
            if (screenRatio < wantedRatio)
            {
                scaleX = 768 / (float)Screen.width / 0.94f;
                scaleY = 768 / (float)Screen.width / 1.4f;
            }
            bgPaintSprite.transform.localScale = new Vector3(scaleX, scaleY, 1);
        }

        if (bgColorSprite)
        {
            bgColorSprite.color = bgColor;
            bgColorSprite.GetComponentInChildren<ParticleSystem>().Play();
        }
        // -1 means no desk mesh. Otherwise the mesh becomes visible only in the load callback,
        // after its sprite is replaced.
        if(deskMeshIndex != -1)
        {
            StartCoroutine( LoadSpriteAndReplace("Level_Party/DeskPaint/Mesh/"+deskMeshIndex+".png", m_DeskMesh, (obj) => 
            {
                m_DeskMesh.gameObject.SetActive(true);
            }));
        }
        else
        {
            m_DeskMesh.gameObject.SetActive(false);
        }

        // Like STEP_1, this flag makes step 4's particle, completion check and sound run only for
        // the first paint.
        if (PartyDecoaManager.Instance.STEP_4 == false)
        {
            PartyDecoaManager.Instance.quanpingParticle.Play();
            PartyDecoaManager.Instance.STEP_4 = true;
            PartyDecoaManager.Instance.CheckLevelComplete();

            AudioManager.Instance.PlaySoundEffect("UI/magic");
        }
    }

    public IEnumerator ShowAnim()
    {
        AudioManager.Instance.PlayBgMusic(storyBgMusic, true);
        talkController.gameObject.SetActive(true);
        // The animation name is set only after the end of the frame that activated the talk
        // controller.
        yield return new WaitForEndOfFrame();
        anim.AnimationName = "animation";
        yield return new WaitForSeconds(2.5f);

        // The skip button scales in 2.5 seconds after the animation starts; OnClickSkip kills this
        // tween if it is still running.
        btnSkip.DOScale(1, 0.7f).SetEase(Ease.OutBack);
        talkController.ShowRight("dialog/dialogue4_1.png", "Level_Party/dialogue7");

        yield return new WaitForSeconds(4.5f);
        talkController.Hide();
        yield return new WaitForSeconds(1.5f);
        talkController.ShowRight("dialog/dialogue4_2.png", "Level_Party/dialogue8");

        yield return new WaitForSeconds(1.8f);
        talkController.ShowLeft("dialog/dialogue4_3.png", "Level_Party/dialogue9");

        yield return new WaitForSeconds(2.9f);
        talkController.ShowRight("dialog/dialogue4_4.png", "Level_Party/dialogue10");

        yield return new WaitForSeconds(3.5f);
        talkController.ShowLeft("dialog/dialogue4_5.png", "Level_Party/dialogue11");

        yield return new WaitForSeconds(4f);
        talkController.Hide();
        talkController.ShowLeft("dialog/dialogue4_6.png", "Level_Party/dialogue12",false,1);

        yield return new WaitForSeconds(2f);
        talkController.ShowRight("dialog/dialogue4_7.png", "Level_Party/dialogue13");

        yield return new WaitForSeconds(4.8f);
        talkController.ShowLeft("dialog/dialogue4_8.png", "Level_Party/dialogue14");

        yield return new WaitForSeconds(2.2f);
        talkController.ShowRight("dialog/dialogue4_9.png", "Level_Party/dialogue15");

        yield return new WaitForSeconds(2f);
        talkController.ShowNextBtn();
        // The level-complete coroutine runs on PartyDecoaManager, not on this component. The
        // btnSkip check covers a button that OnClickSkip has already destroyed.
        talkController.onNext = () => {
            if (btnSkip)
            {
                Destroy(btnSkip.gameObject);
            }
            talkController.Hide();
            PartyDecoaManager.Instance.StartCoroutine(PartyDecoaManager.Instance.ShowLevelComplete());
        };
    }

    public void OnClickSkip()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        // Killing the scale-in tween first keeps it from fighting the shrink, and turning off
        // raycasts blocks a second click during the 0.75-second shrink.
        btnSkip.DOKill(false);
        btnSkip.GetComponent<Graphic>().raycastTarget = false;
        btnSkip.DOScale(0, 0.75f).SetEase(Ease.InBack).OnComplete(() =>
        {  
            Destroy(btnSkip.gameObject);
        });
        // Stops ShowAnim and any sprite-loading coroutine started on this component.
        // ShowLevelComplete is then started on the manager, so this call cannot stop it.
        StopAllCoroutines();
        PartyDecoaManager.Instance.storyController.StopDrowningAnim();
        DialogManager.GetInstance().SetActive(false);
        DialogManager.GetInstance().HideAll();
        PartyDecoaManager.Instance.StartCoroutine(PartyDecoaManager.Instance.ShowLevelComplete());
    }

    void OnDisable()
    {
        // Unity's bool conversion skips the restore when either object is missing or destroyed.
        if (m_CachedWaterAnimationTex && m_WaterAnimationMat)
        {
            m_WaterAnimationMat.mainTexture = m_CachedWaterAnimationTex;
        }
    }

    public void ShowDrinkDecorate(int[] colorIndex)
    {
        m_DrinkDecorate.gameObject.SetActive(true);
        SetDrinkDecorateColor(colorIndex);
    }

    /// <summary>
    /// The index array is read in reverse. For {0, 1, 2}, Color1 reads element 6, Color2 element 4
    /// and Color3 element 2; the array needs at least three entries.
    /// </summary>
    void SetDrinkDecorateColor(int[] colorIndex)
    {
        m_DrinkDecorate.Find("Color1").GetComponent<SpriteRenderer>().color = m_DrinkColors[(colorIndex[2]) * 3];
        m_DrinkDecorate.Find("Color2").GetComponent<SpriteRenderer>().color = m_DrinkColors[(colorIndex[1]) * 3 + 1];
        m_DrinkDecorate.Find("Color3").GetComponent<SpriteRenderer>().color = m_DrinkColors[(colorIndex[0]) * 3 + 2];
    }
}
