using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The best-run line on the field; BR_Game places it at the highscore yard.
/// </summary>
public class UIBestRun : MonoBehaviour
{
    public Text text;

    public void Calibrate(int highscore)
    {
        text.text = string.Format("BEST\n{0} YD.", highscore);
    }
}
