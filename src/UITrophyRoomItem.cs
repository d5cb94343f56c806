using BR;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One trophy in the trophy room: its number, sprite, and a lock while it is locked.
/// </summary>
public class UITrophyRoomItem : MonoBehaviour
{
    public Text number;
    public Image image;
    public GameObject locked;

    public void Calibrate(int number, TrophyItem item)
    {
        this.number.text = number.ToString();
        image.sprite = item.sprite;
        locked.SetActive(!item.isUnlocked);
    }
}
