using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A yard line on the field: its number labels and grass sprite. BR_Game recycles the marks in a
/// PYGrid.
/// </summary>
public class P_GameMark : MonoBehaviour
{
    public Text[] labels;
    public SpriteRenderer sr;

    public void Calibrate(int yardNumber)
    {
        foreach (var label in labels)
            label.text = yardNumber.ToString();
    }

    /// <summary>
    /// Moves the mark to the top of its grid.
    /// </summary>
    public void SetAsFirstSibling()
    {
        transform.SetAsFirstSibling();
    }

    public void SetSprite(Sprite sprite)
    {
        sr.sprite = sprite;
    }
}
