using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One costume row in the UICostume carousel: its sprite, a lock while locked, full size when
/// selected, and full colour when highlighted. Tapping it asks the carousel to focus it.
/// </summary>
public class B_CostumeItem : MonoBehaviour
{
    const float UNSELECTED_SCALE = 0.7f;

    public Image image;
    public GameObject lockIcon;
    public Button button;

    [NonSerialized] public BR.CostumeItem _data;
    public int index;
    public Action<int> OnSelect;

    float m_scale = 1f;

    void Awake()
    {
        button.onClick.AddListener(() =>
        {
            if (OnSelect != null) OnSelect(index);
        });
    }

    void Update()
    {
        transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one * m_scale, Mathf.Min(1, 10 * Time.deltaTime));
    }

    public void Calibrate(BR.CostumeItem data)
    {
        _data = data;
        image.sprite = data.sprite;
        Calibrate();
    }

    /// <summary>
    /// Refreshes the lock and colour from the costume, e.g. after a purchase.
    /// </summary>
    public void Calibrate()
    {
        lockIcon.SetActive(!_data.isUnlocked);
        SetHighlighted(_data.isUnlocked);
    }

    /// <summary>
    /// A selected row grows to full size, over a few frames unless immediate.
    /// </summary>
    public void SetSelected(bool selected, bool immediate)
    {
        m_scale = selected ? 1f : UNSELECTED_SCALE;
        if (immediate) transform.localScale = Vector3.one * m_scale;
    }

    /// <summary>
    /// Highlighted rows show in full colour, the others greyed.
    /// </summary>
    public void SetHighlighted(bool highlighted)
    {
        image.color = highlighted ? Color.white : Color.gray;
    }
}
