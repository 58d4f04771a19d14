/*
 * Colors a skin tile by ownership. Init stores the skin data and colors, registers for OnUIUpdated
 * and runs the refresh. The refresh applies the unlocked color and enables the tile when saved
 * data has the skin's id, and applies the locked color otherwise. Open forces the unlocked look
 * without checking the data.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Graphic))]
public class SkinPreview : MonoBehaviour
{
    public SkinViewData skinViewData { get; private set; }
    public bool isEnable { get; private set; }

    private Graphic graphic;

    private Color unlocked = Color.white;
    private Color locked = Color.gray;

    private void Awake()
    {
        // Init and the refresh both rely on this Graphic being set.
        graphic = GetComponent<Graphic>();
    }

    public void Init(SkinViewData skinViewData, Color locked, Color unlocked)
    {
        Messenger.RegisterAll(this);
        this.skinViewData = skinViewData;
        this.locked = locked;
        this.unlocked = unlocked;
        OnUIUpdated();
    }

    [Messenger.Handler(Events.OnUIUpdated)]
    private void OnUIUpdated()
    {
        // Init with null data leaves the color and isEnable untouched.
        if(skinViewData == null)
        {
            return;
        }
        var skinData = GameManager.Instance.data.FindSkinDataById(skinViewData.id);
        if (skinData == null)
        {
            graphic.color = locked;
        }
        else
        {
            graphic.color = unlocked;
        }
        isEnable = skinData != null;
    }

    public void Unselect()
    {

    }

    public void Select()
    {

    }

    public void Open()
    {
        graphic.color = unlocked;
        isEnable = true;
    }
}
