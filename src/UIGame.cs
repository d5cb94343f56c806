/*
 * In-game HUD view that toggles the controls panel directly and slides the status bar in when
 * showing begins and out when hiding begins.
 */
using SYLELIX;
using UnityEngine;

public class UIGame : UIView,IOnShowBegin,IOnHideBegin
{
    public RectTransform Controls;
    public RectTransform StatusBar;
    private void Awake()
    {
        // Start the bar shifted up by its own height so it stays out of view until the view shows.
        StatusBar.anchoredPosition = new Vector2(0, StatusBar.sizeDelta.y);
    }
    public void SetControlsDisplayed(bool isDisplayed)
    {
        Controls.gameObject.SetActive(isDisplayed);
    }
    private void SetStatusBarDisplayed(bool isEnabled)
    {
        TweenPosition.Begin(StatusBar.gameObject, 0.3f, new Vector3(0, isEnabled ? 0f : StatusBar.sizeDelta.y, 0)).
            method = Easings.Functions.SineEaseInOut;
    }
    public void OnShowBegin()
    {
        SetStatusBarDisplayed(true);
    }
    public void OnHideBegin()
    {
        SetStatusBarDisplayed(false);
    }
}
