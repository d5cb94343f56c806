/*
 * Mirrors the game's yard count, current stage and coin balance into three labels, polling each
 * frame and rewriting a label only when its cached value differs.
 */
using UnityEngine;
using UnityEngine.UI;
using SYLELIX;

public class UIGameScoreboard : MonoBehaviour
{
    [SerializeField]
    Text yards;
    [SerializeField]
    Text balls;
    [SerializeField]
    Text stage;

    private BR_Game m_Game;
    private int m_Yards;
    private int m_Balls;
    private int m_Stage;

    public void Reset()
    {
        // Seeding the caches with -1 makes the next Update refresh each label unless its source
        // value is also -1.
        m_Yards = m_Balls = m_Stage = -1;
    }

    void Start()
    {
        m_Game = SingletonMono<App>.Instance.game;
    }

    void Update()
    {
        CalibrateYard();
        CalibrateStage();
        CalibrateCoin();
    }

    void CalibrateStage()
    {
        if(m_Stage != m_Game.stages.CurrentStageNumber)
        {
            m_Stage = m_Game.stages.CurrentStageNumber;
            // D2 pads to two digits, so stage 3 shows as 03.
            stage.text = m_Stage.ToString("D2");
        }
    }

    void CalibrateYard()
    {
        if(m_Yards != m_Game.yards)
        {
            m_Yards = m_Game.yards;
            yards.text = m_Yards.ToString();
        }
    }

    void CalibrateCoin()
    {
        int coins = (int)Currency.Get(CurrencyType.COIN);
        if (m_Balls != coins)
        {
            // Coins animate from the old cached value to the new one over 0.3 seconds instead of
            // being set outright.
            SYLELIX.Animations.ScrollValue(balls, coins, m_Balls, 0.3f,0,"{0}");
            m_Balls = coins;
        }
    }
}
