/*
 * Tracks the player's progress through stages of fixed length in yards, and changes each stage's
 * look, rewards and obstacle sections as stage boundaries are crossed. Calibrate compares the
 * game's yard count with the next boundary. Shortly before a boundary it advances m_Index through
 * Next. At the boundary, CalibrateStage brings m_IndexCalibrated up to m_Index, grants rewards for
 * the finished stage, and refreshes effects, fog, confetti tint and the section pool. Next and
 * CalibrateStage each refuse to run until the other has run since, so the two indices differ by at
 * most one. NextSectionConfig then hands out the rebuilt pool one entry per read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using SYLELIX;
using RR;

public class BR_Game_Stages : MonoBehaviour
{
    /// <summary>
    /// Config for the stage m_Index points at. SetCurrentStage sets it before CalibrateStage reads
    /// it for effects, fog, confetti and sections.
    /// </summary>
    public StageConfig CurrentStage;

    /// <summary>
    /// Section configs for the calibrated stage. CalibrateSections rebuilds this list, and
    /// NextSectionConfig reads it in order.
    /// </summary>
    [SerializeField]
    private List<BR_FieldSection.ConfigurationData> SectionConfigPool = new List<BR_FieldSection.ConfigurationData>();

    /// <summary>
    /// Zero-based index of the stage entered. It runs one ahead of m_IndexCalibrated between a Next
    /// call and the following CalibrateStage call.
    /// </summary>
    private int m_Index;

    /// <summary>
    /// Index of the last stage set up by CalibrateStage, and the value the stage boundaries in
    /// yards are derived from. Reset sets it to -1 so that the first calibration runs.
    /// </summary>
    private int m_IndexCalibrated;

    public int CurrentStageNumber
    {
        get
        {
            return m_Index + 1;
        }
    }

    /// <summary>
    /// Each read advances the cursor, so reading twice skips an entry. Past the end it wraps to 0,
    /// and it gives null when the pool is empty.
    /// </summary>
    public BR_FieldSection.ConfigurationData NextSectionConfig
    {
        get
        {
            m_SectionIndex++;
            if (m_SectionIndex >= SectionConfigPool.Count)
            {
                m_SectionIndex = 0;
            }
            if (!SectionConfigPool.HasIndex<BR_FieldSection.ConfigurationData>(m_SectionIndex))
            {
                return null;
            }
            return SectionConfigPool[m_SectionIndex];
        }
    }

    /// <summary>
    /// With yardsPerStage 500 and m_IndexCalibrated 2, this is 1000 and NextStageYards is 1500.
    /// </summary>
    public int CurrentStageYards
    {
        get
        {
            return m_IndexCalibrated * SingletonSO<BRConfig>.Instance.yardsPerStage;
        }
    }

    public int NextStageYards
    {
        get
        {
            return (m_IndexCalibrated + 1) * SingletonSO<BRConfig>.Instance.yardsPerStage;
        }
    }

    private bool StageCalibrated
    {
        get
        {
            return m_IndexCalibrated == m_Index;
        }
    }

    /// <summary>
    /// Pools one instance of each stage's effects up front so that CalibrateEffects can spawn them
    /// later.
    /// </summary>
    private void Awake()
    {
        m_Game = SingletonMono<App>.Instance.game;
        foreach (StageConfig stageConfig in SingletonSO<BRStageConfig>.Instance.StageConfigs)
        {
            if (stageConfig.Effects != null)
            {
                PoolingUtils.Pool(stageConfig.Effects, 1);
            }
        }
    }

    /// <summary>
    /// Returns false while a stage is still awaiting calibration, which keeps m_Index at most one
    /// ahead of m_IndexCalibrated.
    /// </summary>
    public bool Next()
    {
        if (StageCalibrated == false)
        {
            return false;
        }
        m_Index += 1;
        SetCurrentStage();
        return true;
    }

    /// <summary>
    /// Rewards use the old m_IndexCalibrated, which is the stage just finished, so CheckRewards has
    /// to run before that index is overwritten. The later steps read CurrentStage, which Next or
    /// Reset has already set.
    /// </summary>
    public bool CalibrateStage()
    {
        if (this.StageCalibrated)
        {
            return false;
        }
        this.CheckRewards(this.m_IndexCalibrated);
        this.m_IndexCalibrated = this.m_Index;
        this.CalibrateEffects();
        this.CalibrateFog();
        this.CalibrateConfetti();
        this.CalibrateSections();
        return true;
    }

    /// <summary>
    /// Wraps the index so stages loop over the configs: with 5 configs, index 7 reads config 2.
    /// StageConfigs must not be empty, because the modulo divides by its count. For index -1, C#
    /// evaluates -1 % Count as -1.
    /// </summary>
    private static StageConfig GetStageForIndex(int index)
    {
        int wrappedIndex = index % SingletonSO<BRStageConfig>.Instance.StageConfigs.Count;
        if (!SingletonSO<BRStageConfig>.Instance.StageConfigs.HasIndex<StageConfig>(wrappedIndex))
        {
            return null;
        }
        return SingletonSO<BRStageConfig>.Instance.StageConfigs[wrappedIndex];
    }

    /// <summary>
    /// Built from the unwrapped index, so index 0 gives STAGE_REWARD_COSTUME_1. A looped stage that
    /// reuses an earlier config still gets its own key.
    /// </summary>
    private static string StageRewardCostumeKey(int index)
    {
        return string.Format("STAGE_REWARD_COSTUME_{0}", index + 1);
    }

    /// <summary>
    /// The costume unlock happens once per key, with the flag saved through Saver, and only when
    /// the random pick is non-empty. The coin grant and the banner follow for every stage that
    /// resolves to a config.
    /// </summary>
    private void CheckRewards(int stageIndex)
    {
        StageConfig stage = BR_Game_Stages.GetStageForIndex(stageIndex);
        if (stage == null)
        {
            return;
        }
        if (stage.FirstTimeCostumeRewards.Count > 0)
        {
            string rewardKey = BR_Game_Stages.StageRewardCostumeKey(stageIndex);
            if (!Saver.Get<bool>(rewardKey))
            {
                string costume = stage.FirstTimeCostumeRewards.GetRandom<string>();
                if (!string.IsNullOrEmpty(costume))
                {
                    MonoBehaviour.print("Reward: " + costume);
                    Singleton<CostumeManager>.Instance.FreeUnlock(costume);
                    Saver.Set<bool>(rewardKey, true);
                }
            }
            else
            {
                MonoBehaviour.print("Reward already received: " + rewardKey);
            }
        }
        // Draws a coin amount between 10 and 25 and passes it through PYUtil.RoundBy with 5.
        SingletonMono<RewardController>.Instance.Grant(RR.RewardType.Coin, PYUtil.RoundBy(UnityEngine.Random.Range(10f, 25f), 5), new string[0]);
        SingletonMono<App>.Instance.banner.Display(UIMessageNotification.MessageType.Reward);
    }

    /// <summary>
    /// Splits yardsPerStage / 20 sections into static, current-mechanic and mixed groups. With 500
    /// yards there are 25 sections. At stage 1, static is (int)12.5 = 12, stage sections are 6 and
    /// mixed are 7; at stage 2 the split is 11, 7 and 7. The static count drops by one per stage
    /// until it is clamped at 0.
    /// </summary>
    private void CalibrateSections()
    {
        int sectionCount = (int)(SingletonSO<BRConfig>.Instance.yardsPerStage / 20f);

        int staticCount = (int)Mathf.Clamp(sectionCount * 0.5f - this.CurrentStageNumber + 1f, 0f, sectionCount);
        int stageCount = (int)((sectionCount - staticCount) * 0.5f);
        int mixedCount = sectionCount - staticCount - stageCount;
        // Collects the mechanics of the stage configs up to the current stage number. Mixed
        // sections come from any prefab that uses one of these mechanics.
        List<SectionMechanic> mechanics = (from o in SingletonSO<BRStageConfig>.Instance.StageConfigs.SafeTake(this.CurrentStageNumber)
                                           select o.Mechanic).ToList<SectionMechanic>();
        if (mechanics.Count > 1)
        {
            mechanics.RemoveFirst<SectionMechanic>();
        }
        // Take returns fewer items when the manager has fewer sections, so the pool can end up
        // shorter than sectionCount.
        List<BR_FieldSection.ConfigurationData> stageSections = (from o in SingletonMono<BR_ObstacleManager>.Instance.GetSections(this.CurrentStage.Mechanic).Shuffle().Take(stageCount)
                                                                 select o.DefaultConfiguration).ToList<BR_FieldSection.ConfigurationData>();
        List<BR_FieldSection.ConfigurationData> staticSections = (from o in SingletonMono<BR_ObstacleManager>.Instance.GetSections(SectionMechanic.Static).Shuffle().Take(staticCount)
                                                                  select o.DefaultConfiguration).ToList<BR_FieldSection.ConfigurationData>();
        List<BR_FieldSection.ConfigurationData> mixedSections = (from o in SingletonMono<BR_ObstacleManager>.Instance.sectionPrefabs.Where((BR_FieldSection o) => mechanics.Contains(o.Mechanic)).ToList<BR_FieldSection>().Shuffle<BR_FieldSection>().Take(mixedCount)
                                                                 select o.DefaultConfiguration).ToList<BR_FieldSection.ConfigurationData>();
        this.SectionConfigPool = stageSections.Concat(mixedSections).ToList<BR_FieldSection.ConfigurationData>().ShuffleInPlace<BR_FieldSection.ConfigurationData>().ToList<BR_FieldSection.ConfigurationData>();
        // When staticCount is 0, staticSections is empty and the loop never runs, so the float
        // division by zero is never used.
        for (int i = 0; i < staticSections.Count; i++)
        {
            // Spreads static sections evenly: with 25 sections and 12 static, slot i lands near
            // 2.08 × i + 1. Inserting shifts later entries, which moves the final positions; a slot
            // past the end of a short pool appends.
            float position = (float)sectionCount / staticCount * i + 1f;
            this.SectionConfigPool.Insert(Mathf.Min((int)position, this.SectionConfigPool.Count), staticSections[i]);
        }
        // NextSectionConfig advances before it reads, so the first read gives entry 0.
        this.m_SectionIndex = -1;
    }

    private void CalibrateFog()
    {
        // Fades the fog over 2 seconds to the stage's fog color, or to clear when fog is off.
        TweenColor.Begin(Fog.gameObject, 2f, this.CurrentStage.FogEnabled ? this.CurrentStage.FogColor : Color.clear);
    }

    private void CalibrateConfetti()
    {
        this.ConfettiMaterial.SetColor("_TintColor", this.CurrentStage.Color.GetColor());
    }

    /// <summary>
    /// Checks thresholds below NextStageYards in rising order. With yardsPerStage 500 and
    /// m_IndexCalibrated 0: the halfway banner shows at 250 and the section offset applies at 470.
    /// At 480, Next moves the marker to yard 500 and labels it 2. At 500, CalibrateStage moves the
    /// boundary to 1000.
    /// </summary>
    public void Calibrate()
    {
        if (m_Game.yards >= NextStageYards - SingletonSO<BRConfig>.Instance.yardsPerStage / 2)
        {
            if (m_HalfWayPassed == false)
            {
                m_HalfWayPassed = true;
                SingletonMono<App>.Instance.banner.Display(UIMessageNotification.MessageType.HalfWay);
                SYLELIX.Audio.Play("HALF WAY KEEP GOING", 0f, false);
            }
        }

        if (m_Game.yards >= NextStageYards - 30)
        {
            if (m_DidStageOffset == false)
            {
                m_Game.AddSectionOffset(SingletonSO<BRConfig>.Instance.yardsStageOffset);
                m_DidStageOffset = true;
            }
        }

        // Next succeeds only once per stage; on later calls it returns false until calibration has
        // run.
        if (m_Game.yards >= NextStageYards - 20)
        {
            if (Next())
            {
                newStage.GetComponentInChildren<Text>().text = CurrentStageNumber.ToString();
                newStage.position = new Vector3(0, m_Game.YARDS_TO_POSITION(NextStageYards), 0);
            }
        }

        if (m_Game.yards >= NextStageYards)
        {
            if (CalibrateStage())
            {
                if (CurrentStageNumber > 1)
                {
                    m_Game.ConfettiBurst();
                }
                // Clears the one-shot halfway and offset flags so they fire again for the new
                // stage.
                m_DidStageOffset = false;
                m_HalfWayPassed = false;
            }
        }
    }

    /// <summary>
    /// The old object is held in a local so the delayed despawn still reaches it after
    /// EffectsObject is replaced. Its stopped particles get 5 seconds before the despawn.
    /// </summary>
    private void CalibrateEffects()
    {
        if (EffectsObject != null)
        {
            var effectsParticles = EffectsParticles;
            for (int i = 0; i < effectsParticles.Length; i++)
            {
                effectsParticles[i].Stop();
            }
            var instance = EffectsObject;
            Sequencer.Invoke(() =>
            {
                instance.Despawn();
            }, 5f, 0f);
            EffectsObject = null;
        }

        if (CurrentStage.Effects != null)
        {
            EffectsObject = CurrentStage.Effects.Spawn();
            EffectsParticles = this.m_Game.SpawnParticles(EffectsObject);
        }
    }

    private void SetCurrentStage()
    {
        CurrentStage = GetStageForIndex(m_Index);
        MonoBehaviour.print("Stage: " + this.CurrentStageNumber);
    }

    /// <summary>
    /// Setting m_IndexCalibrated to -1 makes StageCalibrated false, so CalibrateStage fully sets up
    /// stage 1 and puts the first boundary at yardsPerStage.
    /// </summary>
    public void Reset()
    {
        m_Index = 0;
        m_IndexCalibrated = -1;
        m_HalfWayPassed = false;
        m_DidStageOffset = false;
        SetCurrentStage();
        CalibrateStage();
    }

    public Image Fog;

    /// <summary>
    /// Marker moved to the next boundary and labelled with the upcoming stage number.
    /// </summary>
    public Transform newStage;

    [SerializeField]
    private Material ConfettiMaterial;

    /// <summary>
    /// This flag and m_HalfWayPassed are one-shot flags per stage, cleared after each calibration
    /// in Calibrate and by Reset.
    /// </summary>
    private bool m_DidStageOffset;

    private bool m_HalfWayPassed;

    private ParticleSystem[] EffectsParticles;

    private GameObject EffectsObject;

    private BR_Game m_Game;

    /// <summary>
    /// Cursor into SectionConfigPool.
    /// </summary>
    private int m_SectionIndex;
}
