/*
 * A singleton that keeps field-section prefabs and obstacle sprites grouped by stage color and by
 * section mechanic. In the editor, OnDrawGizmos loads prefabs from Resources and rebuilds the
 * serialized grouping lists whenever EnableProcessing is ticked. In play mode, OnInitialize can
 * pre-pool the sections and turns those lists into dictionaries. The getters search the lists
 * outside play mode and use the dictionaries in play. Spawn and Despawn either pool or instantiate
 * and destroy, depending on the same BRConfig flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public class BR_ObstacleManager : SYLELIX.SingletonMono<BR_ObstacleManager>
{
    /// <summary>
    /// Acts as a one-shot trigger: OnDrawGizmos clears it after rebuilding, so ticking it in the
    /// inspector reruns the calibration exactly once.
    /// </summary>
    [SerializeField] bool EnableProcessing = true;
    public List<BR_Obstacle> obstaclePrefabs = new List<BR_Obstacle>();
    public List<BR_ObstacleSpriteData> obstacleSprites = new List<BR_ObstacleSpriteData>();
    public List<BR_FieldSection> sectionPrefabs = new List<BR_FieldSection>();
    public List<BR_SectionDataColor> sectionsByColor = new List<BR_SectionDataColor>();
    public List<BR_SectionDataMechanic> sectionsByMechanic = new List<BR_SectionDataMechanic>();
    public List<BR_FieldSection> sectionsByFood = new List<BR_FieldSection>();
    public List<BR_FieldSection> sectionsByCoin = new List<BR_FieldSection>();

    /// <summary>
    /// These lookups are filled only in play mode by OnInitialize. ToDictionary throws if two
    /// serialized entries share a key.
    /// </summary>
    Dictionary<StageColor, BR_ObstacleSpriteData> obstacleSpriteDictionary = new Dictionary<StageColor, BR_ObstacleSpriteData>();
    Dictionary<StageColor, BR_SectionDataColor> sectionColorDictionary = new Dictionary<StageColor, BR_SectionDataColor>();
    Dictionary<SectionMechanic, BR_SectionDataMechanic> sectionMechanicDictionary = new Dictionary<SectionMechanic, BR_SectionDataMechanic>();

    /// <summary>
    /// Holds groups of sections that share the exact same Score and have at least two members, for
    /// inspection in the editor.
    /// </summary>
    [SerializeField] List<BR_SectionDataScore> possibleDuplicates = new List<BR_SectionDataScore>();

    protected override void OnInitialize()
    {
        base.OnInitialize();
        // Editor-time initialization stops here and leaves the dictionaries empty, so the getters
        // fall back to searching the lists when not playing.
        if (!Application.isPlaying) return;

        // Sections
        if (SYLELIX.SingletonSO<BRConfig>.Instance.sectionPooling)
            foreach (var item in sectionPrefabs)
                SYLELIX.PoolingUtils.Pool<BR_FieldSection>(item, 1);

        // Sprites
        obstacleSpriteDictionary = obstacleSprites.ToDictionary(o => o.Color, o => o);
        // Builds each entry's code-to-sprite lookup. Two sprites with the same code in one color
        // make Dictionary.Add throw.
        foreach (var item in obstacleSprites)
            item.Calibrate();

        sectionColorDictionary = sectionsByColor.ToDictionary(o => o.Color, o => o);
        sectionMechanicDictionary = sectionsByMechanic.ToDictionary(o => o.Mechanic, o => o);
    }

    public List<BR_FieldSection> GetSections(StageColor c)
    {
        if (!Application.isPlaying) return sectionsByColor.Find(o => o.Color == c).Sections;

        // If a color has no sections, every prefab is returned, so callers always get candidates.
        // A color missing from the dictionary throws KeyNotFoundException here.
        if (sectionColorDictionary[c].Sections.Count > 0) return sectionColorDictionary[c].Sections;
        return sectionPrefabs;
    }
    public List<BR_FieldSection> GetSections(SectionMechanic c)
    {
        if (!Application.isPlaying) return sectionsByMechanic.Find(o => o.Mechanic == c).Sections;

        if (sectionMechanicDictionary[c].Sections.Count > 0) return sectionMechanicDictionary[c].Sections;
        return sectionPrefabs;
    }
    public Sprite GetObstacleSprite(StageColor c, string code)
    {
        if (!Application.isPlaying)
            return obstacleSprites.Find(o => o.Color == c).Get(code);

        // Unlike GetSections, an unknown color yields null instead of throwing.
        if (obstacleSpriteDictionary.ContainsKey(c))
            return obstacleSpriteDictionary[c].Get(code);
        return null;
    }

    public BR_FieldSection Spawn(BR_FieldSection.ConfigurationData config)
    {
        // The config must belong to its own section's Configurations. Its index picks the matching
        // configuration on the spawned copy, because the prefab's objects are not the instance's.
        // For example, a config at index 2 activates spawn.Configurations[2].Objects.
        var index = config.Section.Configurations.IndexOf(config);
        var prefab = config.Section;
        var spawn = Spawn(prefab);
        var objects = spawn.Configurations[index].Objects;

        // Every child is hidden first and only the chosen configuration's objects are re-enabled.
        // Reversing the two steps would hide everything.
        PYUtil.GetChildren(spawn.transform).ToList().ForEach(o => o.gameObject.SetActive(false));
        objects.ForEach(o => o.gameObject.SetActive(true));
        return spawn;
    }
    public BR_FieldSection Spawn(BR_FieldSection prefab)
    {
        BR_FieldSection spawn = null;
        if (SYLELIX.SingletonSO<BRConfig>.Instance.sectionPooling)
        {
            spawn = SYLELIX.PoolingUtils.Spawn<BR_FieldSection>(prefab, null);
            // Pooled instances are reused, so Reset runs before each handout; freshly instantiated
            // copies skip it.
            spawn.Reset();
        }
        else
            spawn = Instantiate(prefab);
        return spawn;
    }
    /// <summary>
    /// Pass the instance returned by Spawn. sectionPooling must read the same as at spawn time, or
    /// a pooled object gets destroyed or a plain one gets pooled.
    /// </summary>
    public void Despawn(BR_FieldSection prefab)
    {
        if (SYLELIX.SingletonSO<BRConfig>.Instance.sectionPooling)
            SYLELIX.PoolingUtils.Despawn<BR_FieldSection>(prefab);
        else
            Destroy(prefab.gameObject);
    }

    #region Calibration
    /// <summary>
    /// Runs in the editor after sectionPrefabs is loaded. Every StageColor gets an entry even when
    /// it has no sections, and each entry is sorted by ascending Score.
    /// </summary>
    void CalibrateSectionLists()
    {
        // Process Section Calibration
        foreach (var item in sectionPrefabs)
            item.CalibrateStats();

        // Color Data
        sectionsByColor =
                new List<StageColor>(Enum.GetValues(typeof(StageColor)).Cast<StageColor>())
                .Select(o => new BR_SectionDataColor() { Color = o })
                .ToList();
        foreach (var item in sectionsByColor)
        {
            item.Sections = sectionPrefabs.Where(o => o.color == item.Color).ToList();
            item.Sections = item.Sections.OrderBy(o => o.Score).ToList();
            // For example, a color with four sections is named "<Color>_4" in the inspector.
            item.Name = item.Color + "_" + item.Sections.Count;
        }

        // Mechanic Data
        var enumList = new List<SectionMechanic>(Enum.GetValues(typeof(SectionMechanic)).Cast<SectionMechanic>()).Reverse<SectionMechanic>().ToList();
        // Every list starts empty, so the uniqueness check begins with no claimed sections.
        sectionsByMechanic = enumList
            .Select(o => new BR_SectionDataMechanic() { Mechanic = o })
            .ToList();
        foreach (var item in enumList)
            CalibrateMechanic(item, unique: true);

        // Scored Possible Duplicates
        possibleDuplicates.Clear();
        // Groups sections by exact float Score; 1.5 and 1.5001 stay in separate groups.
        sectionPrefabs.ToList().ForEach(o =>
        {
            var dup = possibleDuplicates.Find(c => c.Score == o.Score);
            if (dup != null)
            {
                dup.Sections.Add(o);
            }
            else
            {
                dup = new BR_SectionDataScore()
                {
                    Score = o.Score,
                    Sections = new List<BR_FieldSection>() { o }
                };
                possibleDuplicates.Add(dup);
            }
            dup.Name = dup.Sections.Count.ToString();
        });
        // Single-member groups are dropped, leaving only real score collisions.
        possibleDuplicates.RemoveAll(o => o.Sections.Count <= 1);

        // Food Section Calibration
        sectionsByFood = GetSections(SectionMechanic.Static).OrderByDescending(o => o.foodCount).ToList();
        sectionsByCoin = GetSections(SectionMechanic.Static).OrderByDescending(o => o.coinCount).ToList();
    }

    void CalibrateMechanic(SectionMechanic m, bool unique = false)
    { CalibrateMechanic(m, () => GetSectionsByMechanic(m), unique); }
    void CalibrateMechanic(SectionMechanic m, Func<List<BR_FieldSection>> func, bool unique = false)
    {
        // GetData finds an entry because the rebuild above created one for every enum value.
        BR_SectionDataMechanic data = GetData(m);
        data.Sections.Clear();
        List<BR_FieldSection> result = func.Invoke();
        if (unique)
            result = result.Where(o => sectionsByMechanic.Where( s => s.Sections.Contains( o ) ).Count() == 0).ToList();
        // Calibrate removes duplicates, sets the name, and stamps this mechanic onto each section.
        data.Calibrate(result);
    }

    BR_SectionDataMechanic GetData(SectionMechanic m) { return sectionsByMechanic.Find(o => o.Mechanic == m); }
    List<BR_FieldSection> GetSectionsByMechanic(SectionMechanic mechanic)
    {
        var sections = new List<BR_FieldSection>();
        switch (mechanic)
        {
            case SectionMechanic.Chasers: sections = GetSections<E_Chaser>(); break;
            // Appending can list a section twice; Distinct in Calibrate removes it.
            case SectionMechanic.Giants: sections = SYLELIX.Util.Append(GetSections<E_Giant_Punch_Duo>(), GetSections<E_HandSlam>()); break;
            case SectionMechanic.DashHands: sections = GetSections("E_INVISIBLE_HAND_DASH"); break;

            case SectionMechanic.JumpBlocks: sections = GetSections<E_JumpBlocker>(); break;
            case SectionMechanic.AerialBlocks: sections = GetSections<E_MovingBlocker>(); break;
            case SectionMechanic.PushBlocks: sections = GetSections<E_BlockPusher>(); break;
            case SectionMechanic.Splitters: sections = GetSections<E_HandSplit>(); break;
            case SectionMechanic.TackleRing: sections = GetSections<E_TackleRingBlocker>(); break;
            case SectionMechanic.PerimeterHands: sections = SYLELIX.Util.Append(GetSections<E_Perimeter>(), GetSections<E_ZLine>()); break;

            case SectionMechanic.Punchers: sections = SYLELIX.Util.Append(GetSections<E_Punch_Duo>(), GetSections<E_Giant_Punch_Duo>()); break;
            case SectionMechanic.ChainHands: sections = GetSections<E_HandChain>(); break;
            case SectionMechanic.TallBlocks: sections = SYLELIX.Util.Append(GetSections("FALLING_BLOCKER"), GetSections<E_FallingBlocker>()); break;
            case SectionMechanic.CircularTraps: sections = GetSections<E_CircularTrap>(); break;
            // A section counts as a Rotator when a RotateGroup's own GameObject also carries an
            // EnemyGroup.
            case SectionMechanic.Rotators: sections = sectionPrefabs.Where(o =>
                {
                    RotateGroup[] units = o.GetComponentsInChildren<RotateGroup>();
                    foreach (var item in units)
                        if (item.GetComponent<EnemyGroup>() != null)
                            return true;
                    return false;
                }).ToList(); break;

            case SectionMechanic.Dynamic: sections = GetSections<E_Behaviour>(); break;
            case SectionMechanic.Static: sections = sectionPrefabs; break;
            // Unmatched mechanics get an empty list.
            default:
                break;
        }
        return sections.OrderBy(o => o.Score).ToList();
    }

    List<BR_FieldSection> GetSections(string name, List<BR_FieldSection> sections = null)
    {
        // With no list given, a copy of sectionPrefabs is filtered, keeping sections that have at
        // least one matching unit.
        return (sections ?? sectionPrefabs.ToList()).Where(o => o.GetUnits(name).Count > 0).ToList();
    }

    List<BR_FieldSection> GetSections<T>(List<BR_FieldSection> sections = null) where T : Component
    {
        return (sections ?? sectionPrefabs.ToList()).Where(o => o.GetUnits<T>().Count > 0).ToList();
    }

    /// <summary>
    /// Rebuilds one sprite entry per color from BlockerSprites whose names contain that color's
    /// name, skipping null slots. The test is a substring match, so one color's name inside
    /// another's matches both.
    /// </summary>
    void CalibrateObstacleSprites()
    {
        obstacleSprites.Clear();
        foreach (var color in SYLELIX.Util.GetEnumValues<StageColor>())
        {
            var data = new BR_ObstacleSpriteData();
            data.Color = color;
            data.Sprites = SYLELIX.SingletonSO<BRStageConfig>.Instance.BlockerSprites.Where(o =>
                (o != null) && o.name.Contains(color.ToString())
            ).ToArray();
            obstacleSprites.Add(data);
        }
    }
    /// <summary>
    /// Stage i gets the mechanic whose name equals the i-th SectionMechanicStageOrder value. That
    /// enum needs at least as many values as StageConfigs, and each name must parse as a
    /// SectionMechanic.
    /// </summary>
    void CalibrateStageMechanics()
    {
        var enumList = SYLELIX.Util.GetEnumValues<SectionMechanicStageOrder>();
        for (int i = 0; i < SYLELIX.SingletonSO<BRStageConfig>.Instance.StageConfigs.Count; i++)
        {
            var stage = SYLELIX.SingletonSO<BRStageConfig>.Instance.StageConfigs[i];
            stage.Mechanic = PYUtil.Parse<SectionMechanic>(enumList[i].ToString());
        }
    }
    #endregion

    /// <summary>
    /// Used as an editor-only rebuild hook rather than for drawing; it does nothing in play mode or
    /// once EnableProcessing is cleared.
    /// </summary>
    void OnDrawGizmos()
    {
        if (Application.isPlaying || !EnableProcessing) return;
        EnableProcessing = false;

        // Obstacle Prefab Types
        obstaclePrefabs = Resources.LoadAll<BR_Obstacle>("Obstacle/Prefabs").ToList();

        // Loaded prefabs are kept in ascending Score order.
        sectionPrefabs =
            Resources.LoadAll<BR_FieldSection>("Obstacle/Sections")
            .OrderBy(o => o.Score).ToList();

        // Section lists are rebuilt first; sprite and stage-mechanic calibration do not depend on
        // them.
        CalibrateSectionLists();
        CalibrateObstacleSprites();
        CalibrateStageMechanics();
        foreach (var item in sectionPrefabs)
            item.Calibrate();
    }
}

/// <summary>
/// One bucket of sections sharing a Score; Name shows the bucket size.
/// </summary>
[System.Serializable]
public class BR_SectionDataScore
{
    public string Name;
    public float Score;
    public List<BR_FieldSection> Sections = new List<BR_FieldSection>();
}
[System.Serializable]
public class BR_SectionDataColor
{
    public string Name;
    public StageColor Color;
    public List<BR_FieldSection> Sections = new List<BR_FieldSection>();
}
[System.Serializable]
public class BR_SectionDataMechanic
{
    public string Name;
    public SectionMechanic Mechanic;
    public List<BR_FieldSection> Sections = new List<BR_FieldSection>();

    /// <summary>
    /// Each section's Mechanic is overwritten with this entry's value, and the name becomes
    /// mechanic plus count.
    /// </summary>
    public void Calibrate(List<BR_FieldSection> sections)
    {
        Sections = sections.Distinct().ToList();
        Name = Mechanic + "_" + Sections.Count;
        Sections.ForEach(o => o.Mechanic = Mechanic);
    }
}

[System.Serializable]
public class BR_ObstacleSpriteData
{
    public StageColor Color;
    public Sprite[] Sprites;
    /// <summary>
    /// This field is private and not serialized, so it is empty until Calibrate runs at play time.
    /// </summary>
    Dictionary<string, Sprite> dictionary = new Dictionary<string, Sprite>();
    public void Calibrate()
    {
        foreach (var item in Sprites)
        {
            var s = GetCode(item);
            if (!string.IsNullOrEmpty(s))
                dictionary.Add(s, item);
        }
    }
    string GetCode(Sprite sprite)
    {
        // The code is the uppercased text before the first underscore, so "abc_Red" gives "ABC". A
        // name with no underscore, or one that starts with one, yields an empty code and is
        // skipped.
        int index = Regex.Match(sprite.name, "_").Index;
        if (index > 0)
            return sprite.name.ToUpper().Substring(0, index);
        return string.Empty;
    }
    public Sprite Get(string code)
    {
        if (!Application.isPlaying)
            return SYLELIX.Util.First(Sprites.ToList().Where(o => code == GetCode(o)).ToList());

        // Stored codes are uppercase, so a lowercase code misses and returns null.
        if (dictionary.ContainsKey(code))
            return dictionary[code];
        return null;
    }
}
