/*
 * On Awake, creates one LevelItem for each entry in GameManager.Instance.levels under content,
 * numbering them from 1 in list order.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelsFiller : MonoBehaviour
{
    [SerializeField]
    private LevelItem levelItemPfb;
    [SerializeField]
    private Transform content;

    private void Awake()
    {
        int index = 1;
        foreach (var item in GameManager.Instance.levels)
        {
            var levelItem = Instantiate(levelItemPfb, content, false);
            levelItem.Init(item, index++);
        }
    }
}
