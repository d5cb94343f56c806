/*
 * Makes sure an enemy group child exists and sets its count. When the group has two or fewer
 * enemies, it shakes, spreads them from spacing 0 to SpacingMax with an exponential ease-in, and
 * then fades the sprites. Otherwise the object is deactivated.
 */
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using SYLELIX;
using UnityEngine;

public class E_HandSplit : E_Behaviour
{
    private float m_Timer = 0f;
    private float m_Spacing;
    public int SplitCount = 4;
    private int SpacingMax = 400;
    private float fadeTime = 0.7f;

    private bool m_TrapStarted = false;
    
    private float Speed = 1.5f;

    [HideInInspector, SerializeField] EnemyGroup m_Group;

    protected override void InitializeMovement()
    {
	    // Calibrate also runs in play mode, so the group exists and its count is set before the
	    // check below.
	    Calibrate();
	    
			m_Spacing = m_Group.spacing;

			Begin();

			if (m_Group.count <= 2)
			{
        gameObject.SetActive(true);

				ShakeX(amount: 1f);
        Callback(() =>
        {
            m_TrapStarted = true;
        });

	      // Waits for the spread (1/1.5, about 0.67s) plus half the fade, roughly 1.02s, before
	      // fading.
	      Wait(1 / Speed + fadeTime / 2);
	      Callback(FadeOut);
			}
			else
			{
        gameObject.SetActive(false);
      }
      
			Wait(1000);
    }

    void FadeOut()
    {
      foreach (var renderer in GetComponentsInChildren<SpriteRenderer>())
      {
        renderer.DOFade(0, fadeTime);
      }
    }

    private void Update()
    {
        if (m_TrapStarted)
        {
            m_Timer += Time.deltaTime * Speed;
            m_Spacing = SpacingMax * Easings.ExponentialEaseIn(Mathf.Clamp01(m_Timer));
            m_Spacing = Mathf.Clamp(m_Spacing, 0, SpacingMax);

            m_Group.SetSpacing((int)m_Spacing);
        }
    }

    protected override void OnDrawGizmos()
    {
        if (!Application.isPlaying && enabled)
        {
            Calibrate();
        }

        base.OnDrawGizmos();
    }

    private void Calibrate()
    {
	    if (m_Group == null)
	    	m_Group = gameObject.GetOrAddComponentAsChild<EnemyGroup>();

        m_Group.SetSpacing(0);
        m_Group.count = SplitCount;

        // Groups of fewer than four spread to 300, and larger groups spread to 400.
        SpacingMax = SplitCount < 4 ? 300 : 400;
    }
}
