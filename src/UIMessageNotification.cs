/*
 * Slides one notification image at a time with DOTween: Display picks the image by message type,
 * slides any current one out and the new one in, and Update slides it out after three seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SYLELIX;

public class UIMessageNotification : MonoBehaviour
{
    
	public List<Image> 	Messages = new List<Image>();
		
	Tween tween;
	float animTime = 0.7f;
	Transform m_Current;
	float m_Timer;

    void Update()
    {
        if (m_Current != null)
        {
            m_Timer -= Time.deltaTime;
            if(m_Timer<=0)
            {
                SlideOutCurrent();
            }
        }
    }

	void Start () {
		Messages.ForEach (o => SlideOut (o.transform, true));
	}

    public void Display(MessageType type)
    {
        // The enum's integer value is the list index, so the order of Messages must follow
        // MessageType.
        var newMessage = Messages.HasIndex((int)type) ? Messages[(int)type] : null;
        if(newMessage != null)
        {
            var target = newMessage.transform;
            // Repeating the message already showing does nothing and does not restart its timer.
            if(m_Current!=target)
            {
                SlideOutCurrent();
                SlideIn(target);
                m_Current = target;
                m_Timer = 3;
            }
        }
    }

    void SlideOutCurrent()
    {
        if(m_Current!= null)
        {
            SlideOut(m_Current);
            m_Current = null;
        }
    }

	//Show it
	Tween SlideIn(Transform target) {
		// Jump left off-screen first so every slide-in starts from the same side.
		target.DOLocalMoveX (-1000, 0);
		return target.DOLocalMoveX (0, animTime).SetEase (Ease.InOutExpo);
	}

	//Hide it
	Tween SlideOut(Transform target, bool immediate = false) {
		return target.DOLocalMoveX (1000, immediate ? 0 : animTime).SetEase (Ease.InOutExpo);
	}

    public enum MessageType
    {
        LowEnergy, HalfWay,Highscore,Reward
    }
}
