/*
 * Once triggered, Update spreads the obstacle group from spacing 0 to 55 with an exponential
 * ease-in, which takes 1/3s at Speed 3. An "EXPAND" sound is queued 0.3s after the trigger. In the
 * editor, Calibrate sets the group to three obstacles at zero spacing.
 */
using UnityEngine;

public class E_DuplicateBlocker : E_Behaviour
{
    private float m_Timer = 0f;
    private float m_Spacing;
    private int SplitCount = 3;
    private int SpacingMax = 55;

    private bool m_TrapStarted = false;
    
    private float Speed = 3;

    [HideInInspector, SerializeField] ObstacleGroup m_Group;

    private BR_Obstacle[] m_Obstacles;

    protected override void InitializeMovement()
    {
        m_Obstacles = m_Group.GetComponentsInChildren<BR_Obstacle>();
        // The second obstacle's sort offset is set one below the first's. This needs at least two
        // obstacles in the group.
        m_Obstacles[1].GetComponent<BR_SortedObject>().Offset = m_Obstacles[0].GetComponent<BR_SortedObject>().Offset - 1;

        m_Spacing = m_Group.spacing;

        Begin();
        ShakeX(amount: 1);
        
        Callback(() => {
            m_TrapStarted = true;
        });

        // Because the sound goes through Callback, it plays on its own delay while the sequence
        // goes on.
        PlaySound("EXPAND", 0.3f);
        
        Wait(1000);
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
        m_Group = GetComponentInChildren<ObstacleGroup>();
        m_Group.SetSpacing(0);
        m_Group.count = SplitCount;
    }
}
