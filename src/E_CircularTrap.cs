/*
 * Once the sequence reaches its callback, Update shrinks the enemy group's spacing from 300 toward
 * 120 along a quadratic ease. At Speed 0.1 this takes 10 seconds. In the editor, Calibrate finds
 * the child group and shows it at full spacing.
 */
using UnityEngine;
using SYLELIX;
using static Easings;

public class E_CircularTrap : E_Behaviour
{
    private float m_Timer = 0f;
    private float m_Spacing;
    private int SpacingMin = 120;
    private int SpacingMax = 300;

    private bool m_TrapStarted = false;

    public float Speed = 0.1f;

    [HideInInspector, SerializeField] EnemyGroup m_Group;

    protected override void InitializeMovement()
    {
        // m_Group is serialized from the editor Calibrate pass, which is why play mode can read it
        // here without looking it up.
        m_Spacing = m_Group.spacing;

        Begin();
        ShakeX(amount: 1f);

        Callback(() => {
            m_TrapStarted = true;
        });

        Wait(1000);
    }

    private void Update()
    {
        if (m_TrapStarted)
        {
            m_Timer += Time.deltaTime * Speed;
            // A timer of 0 gives 300 and a timer of 1 or more gives 120. The clamp keeps any ease
            // overshoot within range.
            m_Spacing = SpacingMax - (SpacingMax - SpacingMin) * QuadraticEaseInOut(Mathf.Clamp01(m_Timer));
            m_Spacing = Mathf.Clamp(m_Spacing, SpacingMin, SpacingMax);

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
        m_Group = GetComponentInChildren<EnemyGroup>();
        m_Group.SetSpacing(SpacingMax);
    }
}
