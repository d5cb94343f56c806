using System;
using Spine.Unity;
using SYLELIX;
using UnityEngine;
using Arrangement = ItemGroup.Arrangement;

namespace Host
{
    /// <summary>
    /// The prefab files, registered under the Resources paths the code loads: the units, the
    /// pooled animations, a stage effect and the field sections (static ones with obstacles,
    /// snacks, coins and kill zones, and per enemy mechanic four variants).
    /// </summary>
    public static partial class Scene
    {
        static GameObject blockPrefab, enemyPrefab, foodPrefab, coinPrefab;

        static void BuildPrefabs()
        {
            blockPrefab = Block(Prefab("Obstacle/Prefabs/BLOCK"));
            enemyPrefab = Hand(Prefab("Enemy/BaseEnemy"));
            foodPrefab = Consumable<BR_Food>(Prefab("Consumables/Food/Food"), Spr("SPRITES/FOOD/FOOD_1"));
            coinPrefab = Consumable<BR_Coin>(Prefab("Consumables/Currency/Coin"), Spr("SPRITES/COIN/COIN"));

            foreach (var name in new[] { "ConfettiBurst", "Smoke", "Collect" })
            {
                var go = Prefab("Animations/" + name);
                Add<SpinePlay>(go, "spine", Spine(go, null));
                if (name == "ConfettiBurst") go.AddComponent<ParticleSystem>();
            }
            Prefab("Effects/Rain").AddComponent<ParticleSystem>();

            Section("Static_1", s => { Block(Unit(s, "BLOCK", -250, 150)); Block(Unit(s, "BLOCK", 200, -150)); Group<ConsumableGroup>(s, foodPrefab, 3, Arrangement.Horizontal, 0, 300); });
            Section("Static_2", s => { Group<ObstacleGroup>(s, blockPrefab, 3, Arrangement.Horizontal, -150, 0); Group<ConsumableGroup>(s, coinPrefab, 3, Arrangement.Vertical, 300, 0); });
            Section("Food_1", s => { Group<ConsumableGroup>(s, foodPrefab, 4, Arrangement.Vertical, -200, 0); Block(Unit(s, "BLOCK", 200, 100)); });
            Section("Coins_1", s => { Group<ConsumableGroup>(s, coinPrefab, 5, Arrangement.Vertical, 0, 0); Block(Unit(s, "BLOCK", -250, 0)); Block(Unit(s, "BLOCK", 250, 0)); });
            Section("KillZone_1", s => { KillZone(s, -430); KillZone(s, 430); Block(Unit(s, "BLOCK", 0, 0)); Group<ConsumableGroup>(s, foodPrefab, 2, Arrangement.Horizontal, 0, 250); });

            // Per mechanic, what its sections hold (m mirrors x, r reverses), for BR_ObstacleManager to sort.
            var mechanics = new (string name, Action<GameObject, float, bool> fill)[]
            {
                ("Punchers", (s, m, r) => { var duo = Unit(s, "PunchDuo", 0, 0, typeof(E_Punch_Duo)); Hand(Unit(duo, "Left", 0, 0), typeof(E_Punch)); Set(Hand(Unit(duo, "Right", 0, 0), typeof(E_Punch)).GetComponent<E_Punch>(), "reverse", true); }),
                ("Chasers", (s, m, r) => Hand(Unit(s, "Chaser", -300 * m, -200), typeof(E_Chaser))),
                ("JumpBlocks", (s, m, r) => { var b = Unit(s, "BLOCK", -250 * m, 0); Spine(Obj("Spine", b), "SPINE/Obstacle"); Set(Block(b, typeof(E_JumpBlocker)).GetComponent<E_JumpBlocker>(), "height", 1f); }),
                ("PushBlocks", (s, m, r) => Block(Unit(s, "BLOCK", -300 * m, 100), typeof(E_BlockPusher))),
                ("AerialBlocks", (s, m, r) => { var b = Unit(s, "BLOCK", 150 * m, 0); Sprite(Obj("Top", b), Spr("SPRITES/BLOCKERS/BLOCK_Red")); Block(b, typeof(E_MovingBlocker)); }),
                ("Splitters", (s, m, r) => { var split = Unit(s, "Splitter", 0, 0); Add<E_HandSplit>(split, "SplitCount", 2, "m_Group", Group<EnemyGroup>(split, enemyPrefab, 2, Arrangement.Horizontal, 0, 0)); }),
                ("ChainHands", (s, m, r) => Add<E_HandChain>(Unit(s, "Chain", 0, 0), "count", 3, "reverse", r)),
                ("DashHands", (s, m, r) => Set(Hand(Unit(s, "E_INVISIBLE_HAND_DASH", -400 * m, 0), typeof(E_HandDashInvisible), typeof(E_Swipe)).GetComponent<E_Swipe>(), "invisible", true)),
                ("PerimeterHands", (s, m, r) => Hand(Unit(s, "Perimeter", -400 * m, -150), typeof(E_Perimeter))),
                ("TallBlocks", (s, m, r) => Block(Unit(s, "FALLING_BLOCKER", -200 * m, 0), typeof(E_FallingBlocker))),
                ("Giants", (s, m, r) => { var slam = Unit(s, "Slam", 100 * m, 0); Hand(Unit(slam, "Hand", 0, 0)); slam.AddComponent<E_HandSlam>(); }),
                ("TackleRing", (s, m, r) => { var ring = Unit(s, "TR", -300 * m, 0); Sprite(Obj("Back", ring), null); Sprite(Obj("Front", ring), null); Block(ring, typeof(E_TackleRingBlocker), "TR.F", "TR"); }),
                ("CircularTraps", (s, m, r) => { var trap = Unit(s, "Trap", 0, 0); Group<EnemyGroup>(trap, enemyPrefab, 4, Arrangement.Clump, 0, 0); trap.AddComponent<E_CircularTrap>(); }),
                ("Rotators", (s, m, r) => Group<EnemyGroup>(s, enemyPrefab, 3, Arrangement.Clump, 0, 0).gameObject.AddComponent<RotateGroup>()),
                ("Dynamic", (s, m, r) => Add<E_Swipe_Formation>(Unit(s, "Swipes", 0, 0), "count", 2, "reverse", r)),
            };
            // Four variants each, so a stage's pool has room for its static sections.
            foreach (var (name, fill) in mechanics)
                for (int v = 0; v < 4; v++)
                {
                    var mirrored = v % 2 == 1;
                    Section(name + "_" + (v + 1), s => fill(s, mirrored ? -1 : 1, mirrored), (StageColor)v);
                }
        }

        /// <summary>A section prefab under "Obstacle/Sections"; as saved, it holds its cached child lists.</summary>
        static void Section(string name, Action<GameObject> fill, StageColor color = StageColor.Red)
        {
            var go = Prefab("Obstacle/Sections/" + name);
            var section = Add<BR_FieldSection>(go, "color", color);
            fill(go);
            section.Calibrate();
        }

        static GameObject Unit(GameObject parent, string name, float x, float y, params Type[] components)
        {
            return Obj(name, parent, x, y, components);
        }

        /// <summary>An obstacle with its stage sprite (a box as big as the sprite), plus a behaviour.</summary>
        static GameObject Block(GameObject go, Type behaviour = null, string sprite = "BLOCK", string code = "BLOCK")
        {
            var s = Spr("SPRITES/BLOCKERS/" + sprite + "_Red");
            var sr = Sprite(go, s);
            var box = Box(go, new Vector3(s.bounds.size.x, s.bounds.size.y, 20));
            Add<BR_Obstacle>(go, "Code", code, "m_SpriteRenderer", sr, "m_Collider", box);
            if (behaviour != null) go.AddComponent(behaviour);
            return go;
        }

        /// <summary>A hand (BR_Enemy with its sprite and box), plus behaviours.</summary>
        static GameObject Hand(GameObject go, params Type[] behaviours)
        {
            Sprite(go, Spr("SPRITES/HANDS/HAND_1"));
            Box(go, new Vector3(100, 100, 20));
            go.AddComponent<BR_Enemy>();
            foreach (var b in behaviours) go.AddComponent(b);
            return go;
        }

        static GameObject Consumable<T>(GameObject go, Sprite sprite) where T : BR_Base_Consumable
        {
            Sprite(go, sprite);
            Box(go, new Vector3(80, 80, 80));
            go.AddComponent<T>();
            return go;
        }

        static T Group<T>(GameObject parent, GameObject prefab, int count, Arrangement arrangement, float x, float y) where T : ItemGroup
        {
            return Add<T>(Obj("Group", parent, x, y), "prefab", prefab, "count", count, "arrangement", arrangement, "spacing", 80);
        }

        static void KillZone(GameObject section, float x)
        {
            var go = Obj("KillZone", section, x, 0);
            Box(go, new Vector3(60, 920, 40));
            go.AddComponent<BR_KillZone>();
        }

        static SkeletonAnimation Spine(GameObject go, string skeleton)
        {
            go.AddComponent<MeshRenderer>();
            return Add<SkeletonAnimation>(go, "skeletonDataAsset", skeleton == null ? null : Resources.Load<SkeletonDataAsset>(skeleton));
        }
    }
}
