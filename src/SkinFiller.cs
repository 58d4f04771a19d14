/*
 * On Awake, instantiates each skin's preview prefab under content and gives its SkinPreview the
 * locked and unlocked colors. Hidden skins are skipped unless saved data holds an entry for their
 * id.
 */
using UnityEngine;

public class SkinFiller : MonoBehaviour
{
    [SerializeField]
    private Transform content;

    [SerializeField]
    private Color unlocked = Color.white;
    [SerializeField]
    private Color locked = Color.gray;

    private void Awake()
    {
        foreach (var item in GameManager.Instance.skins)
        {
            if(item.hidden && GameManager.Data.FindSkinDataById(item.id) == null)
            {
                continue;
            }
            var skin = Instantiate(item.preview, content, false);
            var skinPreveiw = skin.GetComponent<SkinPreview>();
            skinPreveiw.Init(item, locked, unlocked);
        }
    }
}
