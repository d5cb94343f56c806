/*
 * Health bar with two fills: fill_2 jumps to each new value while fill eases toward it, and below
 * a configured threshold fill's colour pulses between its original colour and white.
 */
using UnityEngine;
using UnityEngine.UI;
using SYLELIX;

public class UIHealthBar : MonoBehaviour {
    [SerializeField]
    Image fill,fill_2;

    float _value;
    float _flashCounter = 0;
    Color _flashColor;

    float _flashDuration = 0.5f;
    int _flashDirection = 1;

    float value
    {
        get { return _value; }
        set
        {
            _value = value;
        }
    }

    public void UpdateValue(float value, bool immediate=false)
    {
        this.value = value;
        if(immediate)
        {
            fill.fillAmount = value;
        }
        fill_2.fillAmount = value-0.001f;
    }

    void Update()
    {
        // Closes 6*deltaTime of the gap each frame; at 60 fps that is a tenth, so easing from 0.2
        // toward 0.8 first moves to 0.26.
        fill.fillAmount = Mathf.Lerp(fill.fillAmount , value , 6*Time.deltaTime);

        if(value < SingletonSO<BRConfig>.Instance.healthBarFlashThreshold)
        {
            _flashCounter-= Time.deltaTime;
            if(_flashCounter<0)
            {
                _flashCounter = _flashDuration;
                TweenColor.Begin(fill.gameObject,_flashDuration,_flashDirection>0? _flashColor:Color.white);
                _flashDirection *= (-1);
            }
        }
        else
        {
            fill.color = _flashColor;
        }
    }

    void Awake()
    {
        _flashColor = fill.color;
    }

}
