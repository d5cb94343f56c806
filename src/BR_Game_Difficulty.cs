/*
 * Computes a running difficulty value and chooses the next field section. Update advances two
 * wrapping timers only while Play(true) is in effect, and sums their outputs into difficulty.
 * SpawnCoin and SpawnFood only arm a pending request. GetSection then uses up that request one
 * section per call, and otherwise asks the stages for the next configuration. A cooldown starts
 * once a request is fully used up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SYLELIX;

/// <summary>
/// Keeps track of global difficulty curve
/// and spawns obstacles
/// </summary>
public class BR_Game_Difficulty : MonoBehaviour
{
    public float difficulty;
    private float curvePeriod = 30f;
    private float curveHeight = 0.3f;
    private float linearPeriod = 180f;
    private float specialSpawnCooldown = 5f;

    public float difficultyLinear;
    public float difficultyCurve;
    private float m_linearTime;
    private float m_curveTime;

    private float m_coinAutoSpawnCounter;
    private float coinAutoSpawnInterval = 30f;
    private float m_coinSpawnCooldown;
    private float m_foodSpawnCooldown;
    private int m_coinSpawnCount;
    private int m_foodSpawnCount;
    private bool m_isPlaying;
    private bool m_isSpawningCoin;
    private bool m_isSpawningFood;

    private BR_Game_Stages m_Stages;

    // The last three sections spawned
    public List<BR_FieldSection> section_history = new List<BR_FieldSection>();

    void Awake()
    {
        m_Stages = FindObjectOfType<BR_Game_Stages>();
    }

    void Update()
    {
        // Config values are reread every frame, even when paused, so edits take effect at once.
        curvePeriod = SingletonSO<BRConfig>.Instance.difficultyCurvePeriod;
        curveHeight = SingletonSO<BRConfig>.Instance.difficultyCurveHeight;
        linearPeriod = SingletonSO<BRConfig>.Instance.difficultyLinearPeriod;
        coinAutoSpawnInterval = SingletonSO<BRConfig>.Instance.difficultyCoinAutoSpawnInterval;

        if (!m_isPlaying)
            return;
        // m_linearTime is a 0..1 phase. With linearPeriod 180 it gains deltaTime/180 per frame and
        // wraps to 0 after about 180 seconds, so the linear part falls back to its start.
        m_linearTime += Time.deltaTime / linearPeriod;
        if (m_linearTime > 1)
            m_linearTime = 0;
        m_curveTime += Time.deltaTime / curvePeriod;
        if (m_curveTime > 1)
            m_curveTime = 0;
        // The curve part is a sawtooth. With curveHeight 0.3 and a phase of 0.5, it is 0.15.
        difficultyCurve = Easings.Linear(m_curveTime) * curveHeight;
        difficultyLinear = Easings.QuadraticEaseOut(m_linearTime);
        if (difficultyCurve >= curveHeight)
        {
            difficultyCurve = 0f;
        }
        difficulty = difficultyLinear + difficultyCurve;
        m_coinSpawnCooldown -= Time.deltaTime;
        m_foodSpawnCooldown -= Time.deltaTime;
        // An interval of zero or less turns off the timed coin requests.
        if (coinAutoSpawnInterval > 0)
        {
            m_coinAutoSpawnCounter += Time.deltaTime;
            if (m_coinAutoSpawnCounter > coinAutoSpawnInterval)
            {
                m_coinAutoSpawnCounter = 0;
                SpawnCoin(1);
            }
        }
    }

    public void Play(bool isPlaying)
    {
        m_isPlaying = isPlaying;
    }

    public void Reset()
    {
        m_linearTime =
        m_curveTime =
        difficulty = 0;
    }

    public void SpawnCoin(int count)
    {
        // A new request is dropped while another is pending or the cooldown runs. Its count is not
        // added to the pending one.
        if (m_isSpawningCoin) return;
        if (m_coinSpawnCooldown > 0) return;
        if (SingletonSO<BRConfig>.Instance.difficultyLogsEnabled)
        {
            Debug.Log("Spawn Coin");
        }

        m_coinSpawnCount = count;
        m_isSpawningCoin = true;
    }
    public void SpawnFood(int count)
    {
        if (m_isSpawningFood) return;
        if (m_foodSpawnCooldown > 0) return;
        if (SingletonSO<BRConfig>.Instance.difficultyLogsEnabled)
        {
            Debug.Log("Spawn Food");
        }

        m_foodSpawnCount = count;
        m_isSpawningFood = true;
    }

    public BR_FieldSection GetSection()
    {
        BR_FieldSection section = null;

        // Coin requests take priority over food requests. A food request waits until every coin
        // section has been handed out.
        if (m_isSpawningCoin)
        {
            m_coinSpawnCount--;
            if (m_coinSpawnCount <= 0)
            {
                m_isSpawningCoin = false;
                // The 5-second cooldown starts only after the last requested section is spawned.
                m_coinSpawnCooldown = specialSpawnCooldown;
            }
            var sections = SingletonMono<BR_ObstacleManager>.Instance.sectionsByCoin;

            // Take with position 0 limits the random pick to the first five entries, or fewer if
            // the list is shorter.
            section = SingletonMono<BR_ObstacleManager>.Instance.Spawn(
                PYUtil.GetRandom(Take(sections, 5, 0))
            );
        }
        else if (m_isSpawningFood)
        {
            m_foodSpawnCount--;
            if (m_foodSpawnCount <= 0)
            {
                m_isSpawningFood = false;
                m_foodSpawnCooldown = specialSpawnCooldown;
            }

            var sections = SingletonMono<BR_ObstacleManager>.Instance.sectionsByFood;

            section = SingletonMono<BR_ObstacleManager>.Instance.Spawn(
                PYUtil.GetRandom(Take(sections, 5, 0))
            );
        }
        else
        {
            BR_FieldSection.ConfigurationData config = m_Stages.NextSectionConfig;
            section = SingletonMono<BR_ObstacleManager>.Instance.Spawn(config);
        }

        // Only the three most recent sections are kept.
        section_history.Add(section);
        if (section_history.Count > 3)
            Util.RemoveFirst(section_history);

        return section;
    }

    public List<T> Take<T>(List<T> list, int count, float position)
    {
        // For a list of 8 with count 5 and position 0, start is clamp(-2.5, 0, 3), which gives 0,
        // so items 0 to 4 are taken. With position 1 it is clamp(5.5, 0, 3), which gives 3, so
        // items 3 to 7 are taken. An empty list yields an empty result.
        count = Mathf.Clamp(count, 0, list.Count);
        // The upper clamp keeps the window inside the list.
        int start = (int)Mathf.Clamp(position * list.Count - count / 2f, 0, list.Count - count);
        List<T> buff = new List<T>();
        for (int i = start; i < start + count; i++)
        {
            buff.Add(list[i]);
        }
        return buff;
    }
}
