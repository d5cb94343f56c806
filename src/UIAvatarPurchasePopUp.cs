using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The costume purchase confirm popup, which also shows the costume and its name.
/// </summary>
public class UIAvatarPurchasePopUp : UIGenericPopUp
{
    public Image avatar;
    public Text avatarTitle;

    public void SetAvatar(Sprite sprite, string title)
    {
        avatar.sprite = sprite;
        avatarTitle.text = title;
    }
}
