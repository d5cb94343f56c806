/*
 * Describes one level section built from its child objects. Calibrate caches the child groups,
 * enemies, obstacles and food. CalibrateStats counts food and coins and ranks candidate
 * configurations, and both this and CalibrateStage read those cached arrays, so Calibrate has to
 * run first. Configurations are scored by SectionScoringUtil and sorted best first, and the
 * section's Score is taken from the first one. The upper-case methods are editor helpers that
 * rename, recentre, re-sort and respawn children, while Reset restores the active consumable
 * groups and enemies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using SYLELIX;
using UnityEngine;

public class BR_FieldSection : MonoBehaviour
{
    /// <summary>
    /// One candidate set of child objects. The constructor scores it straight away, fills Scores
    /// through the scoring call's out parameter, and names it with the score text.
    /// </summary>
    [Serializable]
    public class ConfigurationData
    {
        public string Name;
        public float Score;
        public BR_FieldSection Section;
        public List<GameObject> Objects = new List<GameObject>();
        public List<SectionScoreData> Scores = new List<SectionScoreData>();

        public ConfigurationData(BR_FieldSection section, List<GameObject> objects)
        {
            Section = section;
            Objects = objects;
            Score = SectionScoringUtil.GetScore(Objects, out Scores);
            Name = Score.ToString();
        }
    }

    public BR_FieldSection.ConfigurationData DefaultConfiguration
    {
        // Because CalibrateConfigurations sorts the list best first, this is the highest-scoring
        // configuration.
        get { return SYLELIX.Util.First(Configurations); }
    }

    public float Score
    {
        // If DefaultConfiguration is null, the score is 0.
        get { return DefaultConfiguration?.Score ?? 0; }
    }

    public float height = 920;
    public float width = 920;

    public SectionMechanic Mechanic;
    public StageColor color;
    public ConsumableGroup[] consumableGroups;
    public ObstacleGroup[] obstacleGroups;
    public EnemyGroup[] enemyGroups;
    public E_Behaviour[] enemies;
    public BR_Obstacle[] obstacles;
    public BR_Food[] food;

    public List<ConfigurationData> Configurations = new List<ConfigurationData>();

    public int coinCount;
    public int foodCount;
    public float foodValue;

    public void Calibrate()
    {
        consumableGroups = GetComponentsInChildren<ConsumableGroup>();
        enemies = GetComponentsInChildren<E_Behaviour>();
        enemyGroups = GetComponentsInChildren<EnemyGroup>();
        obstacleGroups = GetComponentsInChildren<ObstacleGroup>();
        obstacles = GetComponentsInChildren<BR_Obstacle>();
        food = GetComponentsInChildren<BR_Food>();
    }

    public void CalibrateStats()
    {
        foodValue = FoodValue();
        foodCount = FoodCount();
        coinCount = CoinCount();
        // This reads obstacleGroups, so Calibrate must fill that array first; otherwise the Length
        // check fails on null.
        CalibrateConfigurations();
    }

    private void CalibrateConfigurations()
    {
        Configurations.Clear();
        var objects = transform.GetChildren().Select(o => o.gameObject).ToList();

        // The first configuration holds every direct child. Each obstacle group then adds one more
        // that leaves that group out, so 3 groups give 4 configurations, and a group that is not a
        // direct child removes nothing.
        AddConfiguration(objects);
        if (obstacleGroups.Length > 0)
        {
            obstacleGroups.ToList().ForEach(g =>
            {
                // A new list is built for each group so that removals do not add up across
                // configurations.
                var list = transform.GetChildren().Select(o => o.gameObject).ToList();
                list.Remove(g.gameObject);
                AddConfiguration(list);
            });
        }
        // The sort is descending, so DefaultConfiguration is the best score.
        Configurations = Configurations.OrderByDescending(o => o.Score).ToList();
    }

    private Vector3 GetCenterPosition(Transform trans)
    {
        var pos = Vector3.zero;
        trans.GetChildren().ToList().ForEach(o => pos += o.localPosition);
        return pos;
    }

    private void AddConfiguration(List<GameObject> objects)
    {
        var conf = new ConfigurationData(this, objects);
        Configurations.Add(conf);
    }

    void OnDrawGizmos()
    {
    }

    public void FIX_NAME()
    {
        // A StageColor whose name appears in the object name, ignoring case, becomes the color,
        // with the first match in enum order winning; with no match the current color is kept.
        var colorNames = SYLELIX.Util.GetEnumValues<StageColor>().ToList().Where(o => name.ToUpper().Contains(o.ToString().ToUpper()));
        if (colorNames.Count() > 0)
        {
            color = colorNames.First();
        }
        // Only ASCII letters, underscores and spaces are removed, so a name "X Section_12" that
        // matched color X becomes "X_12".
        name = string.Format("{0}_{1}", color, Regex.Replace(name, "[A-Za-z_ ]", string.Empty));
    }

    public void SAVE_PREFAB()
    {
    }

    public void FIX_CENTERING()
    {
        // Moving the section to its origin would drag its children along, so their world positions
        // are saved first and put back afterwards, and they stay where they were.
        if (transform.localPosition != Vector3.zero)
        {
            var children = transform.GetChildren();

            var positions = children.Select(t => t.position).ToList();
            transform.localPosition = Vector3.zero;
            for (var i = 0; i < children.Length; i++)
            {
                children[i].position = positions[i];
            }
        }
    }

    public void FIX_SORTING()
    {
        // Sorting is handed to each obstacle and enemy beneath the section.
        var obstacles = GetComponentsInChildren<BR_Obstacle>();
        foreach (var item in obstacles)
        {
            item.FIX_SORTING();
        }
        var enemies = GetComponentsInChildren<BR_Enemy>();
        foreach (var item in enemies)
        {
            item.FIX_SORTING();
        }
    }

    public void RESPAWN_GROUPS()
    {
        var groups = GetComponentsInChildren<ItemGroup>();
        foreach (var item in groups)
        {
            item.CalibrateItems();
        }
    }

    public void RESPAWN_SOLO_UNITS()
    {
        // Only obstacles outside any ObstacleGroup are replaced. The first prefab whose name is
        // contained in the object's name is instantiated under the same parent and given both
        // transforms through Util.Copy, and then the old object is destroyed at once.
        var obstacles = GetComponentsInChildren<BR_Obstacle>();
        foreach (var item in obstacles)
        {
            if (item.transform.GetComponentInParent<ObstacleGroup>() == null)
            {
                foreach (var obstacle in SingletonMono<BR_ObstacleManager>.Instance.obstaclePrefabs)
                {
                    if (item.name.Contains(obstacle.name))
                    {
                        var instance = Instantiate(obstacle);
                        instance.transform.SetParent(item.transform.parent);
                        SYLELIX.Util.Copy(instance.transform, item.transform);
                        DestroyImmediate(item.gameObject);
                        break;
                    }
                }
            }
        }
        var enemies = GetComponentsInChildren<BR_Enemy>();
        foreach (var item in enemies)
        {
            if (item.transform.GetComponentInParent<EnemyGroup>() == null)
            {
                // Enemy prefabs are loaded from the Resources "Enemy" folder and matched by name
                // in the same way as obstacles.
                var enemyPrefabs = Resources.LoadAll<BR_Enemy>("Enemy");
                foreach (var enemy in enemyPrefabs)
                {
                    if (item.name.Contains(enemy.name))
                    {
                        var instance = Instantiate(enemy);
                        instance.transform.SetParent(item.transform.parent);
                        SYLELIX.Util.Copy(instance.transform, item.transform);
                        DestroyImmediate(item.gameObject);
                        break;
                    }
                }
            }
        }
    }

    public void Reset()
    {
        // Only the arrays cached by Calibrate are used: null arrays are skipped and inactive
        // objects are left as they are.
        if (consumableGroups != null)
        {
            foreach (var item in consumableGroups)
            {
                if (item.gameObject.activeSelf)
                {
                    item.Reset();
                }
            }
        }
        if (enemies != null)
        {
            foreach (var item in enemies)
            {
                if (item.gameObject.activeSelf)
                {
                    item.Reset();
                }
            }
        }
    }

    private int FoodCount()
    {
        // These counts query the children live instead of using the cached arrays, and inactive
        // children are not counted.
        return GetComponentsInChildren<BR_Food>().Length;
    }

    private float FoodValue()
    {
        float val = 0;
        var foods = GetComponentsInChildren<BR_Food>();
        foreach (var item in foods)
        {
            val += item.Value;
        }
        return val;
    }

    private int CoinCount()
    {
        return GetComponentsInChildren<BR_Coin>().Length;
    }

    public List<T> GetUnits<T>() where T : Component
    {
        return GetComponentsInChildren<T>().ToList();
    }

    public List<Transform> GetUnits(string name)
    {
        // Matches by substring, so "Rock" would also match "BigRock_2".
        return transform.GetChildrenRecursive().Where(c => c.name.Contains(name)).ToList();
    }

    /// <summary>
    /// This works on the food, obstacles and enemies cached by Calibrate.
    /// </summary>
    public void CalibrateStage(StageConfig config)
    {
        SetFoodSprites(config.Food);
        SetSpineSkins(config.Color);
        if (config.GhostEffectEnabled)
        {
            EnableGhostEffect();
        }
    }

    private void EnableGhostEffect()
    {
        foreach (var item in enemies)
        {
            // An existing E_GhostEffect is reused, otherwise one is added.
            item.gameObject.GetOrAddComponent<E_GhostEffect>();
        }
    }

    private void SetFoodSprites(Sprite sprite)
    {
        foreach (var item in food)
        {
            item.SetSprite(sprite);
        }
    }

    /// <summary>
    /// Despite the name, this applies the stage color to every cached obstacle.
    /// </summary>
    private void SetSpineSkins(StageColor color)
    {
        foreach (var item in obstacles)
        {
            item.SetColor(color);
        }
    }
}
