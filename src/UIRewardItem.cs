/*
 * Animates one reward entry: the gold background fades out and fades back in after one second,
 * while the content slides in and out and the entry destroys itself when the slide ends.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SYLELIX;

public class UIRewardItem : MonoBehaviour
{
    public RectTransform content;
    public Text text;
    public Image img;
    public Image bg_gold;

    public void Draw()
    {
        UIFader.Begin(bg_gold.rectTransform).FadeOut();
        Sequencer.Invoke(() =>
        {
            UIFader.Begin(bg_gold.rectTransform).FadeIn(0.2f, null, true);
        },1f);
        content.transform.SlideInOut(UITransition.Right, 3f, 0f, 0.4f,0.2f).Append(() =>
        {
            Destroy(gameObject);
        });
    }
}
