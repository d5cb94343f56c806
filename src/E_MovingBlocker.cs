/*
 * Raises the first child by 150 units over 1s, shakes, drops it back quickly with InExpo, and
 * shakes the screen, with the collider following virtual height. It also swaps the child's sprite
 * when the obstacle's stage color changes, and the editor previews the current color.
 */
using DG.Tweening;
using UnityEngine;
using SYLELIX;

public class E_MovingBlocker : E_Behaviour
{
	BR_Obstacle obstacle;

	private float m_Timer = 0;

	private float height = 1.5f;

	protected override void InitializeMovement()
	{
		Target = transform.GetChild(0);
		
		useVirtualHeight = true;
		
		int speed = 700;
    	Begin();

    	int distance = 100;
    	
    	// Distance 100 times height 1.5 is 150 units, which takes 1s at speed 150.
    	MoveByY(distance * height, 150, Ease.Linear);
    	ShakeX(amount: 1f);
    	MoveByY(-distance * height, speed, Ease.InExpo);
    	ScreenShake();

    	End();
	}

	private void OnChangeColor(StageColor c)
	{
		var spr = SingletonMono<BR_ObstacleManager>.Instance.GetObstacleSprite(c, obstacle.Code);
		
		// When the manager returns no sprite for the color, the current sprite is left as it is.
		if (spr != null)
			transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = spr;
	}

	void Calibrate()
	{
		obstacle = GetComponent<BR_Obstacle>();
	}

	void Awake()
	{
		Calibrate();
		obstacle.OnChangeColor += OnChangeColor;
	}

	protected override void OnDrawGizmos()
	{
		base.OnDrawGizmos();
		
		if (!Application.isPlaying)
		{
			Calibrate();
			
			OnChangeColor(obstacle.Color);
		}
	}
}
