/*
 * Creates the prefab assets the game loads through Resources: the block, hand, food and coin
 * units, three Spine animation prefabs, a rain effect, five static field sections and four
 * variants for each of fifteen enemy mechanics. Every asset comes from Prefab, which registers it
 * under its path and adds it to the list the editor pass later walks. The unit prefabs are built
 * first because the sections' groups take them as their prefab. Block, Hand, Consumable, Group,
 * KillZone and Spine attach components and set their serialized fields by name through Add. Each
 * section is numbered in creation order and calibrated only after its fill has built all of its
 * children.
 */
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
        /// <summary>
        /// Running number appended to section names. BuildPrefabs resets it, so a rebuild registers
        /// the same paths: the static sections are 1 to 5, Punchers 6 to 9, Chasers 10 to 13, and
        /// so on through all sixty mechanic variants.
        /// </summary>
        static int sectionCount;

        static void BuildPrefabs()
        {
            sectionCount = 0;
            // The block and enemy prefabs are later handed to ObstacleGroup and EnemyGroup as the
            // item each group spawns.
            var blockPrefab = Block(Prefab("Obstacle/Prefabs/BLOCK"));
            var enemyPrefab = Hand(Prefab("Enemy/BaseEnemy"));
            var foodPrefab = Consumable<BR_Food>(Prefab("Consumables/Food/Food"), Spr("SPRITES/FOOD/FOOD_1"));
            var coinPrefab = Consumable<BR_Coin>(Prefab("Consumables/Currency/Coin"), Spr("SPRITES/COIN/COIN"));

            foreach (var name in new[] { "ConfettiBurst", "Smoke", "Collect" })
            {
                var go = Prefab("Animations/" + name);
                Add<SpinePlay>(go, "spine", Spine(go, null));
                if (name == "ConfettiBurst") go.AddComponent<ParticleSystem>();
            }
            Prefab("Effects/Rain").AddComponent<ParticleSystem>();

            // Every static section holds snacks and coins, so the low-health and coin spawns, which draw
            // from the top five by count, always bring some.
            Section("Static", s => { Block(Obj("BLOCK", s, -250, 150)); Block(Obj("BLOCK", s, 200, -150)); Group<ConsumableGroup>(s, foodPrefab, 3, Arrangement.Horizontal, 0, 300); Group<ConsumableGroup>(s, coinPrefab, 3, Arrangement.Horizontal, -100, -300); });
            Section("Static", s => { Group<ObstacleGroup>(s, blockPrefab, 3, Arrangement.Horizontal, 0, 0); Group<ConsumableGroup>(s, coinPrefab, 3, Arrangement.Vertical, 320, 0); Group<ConsumableGroup>(s, foodPrefab, 2, Arrangement.Horizontal, 0, 300); });
            Section("Static", s => { Group<ConsumableGroup>(s, foodPrefab, 4, Arrangement.Vertical, -200, 0); Block(Obj("BLOCK", s, 200, 100)); Group<ConsumableGroup>(s, coinPrefab, 3, Arrangement.Horizontal, 200, -250); });
            Section("Static", s => { Group<ConsumableGroup>(s, coinPrefab, 5, Arrangement.Vertical, 0, 0); Block(Obj("BLOCK", s, -250, 0)); Block(Obj("BLOCK", s, 250, 0)); Group<ConsumableGroup>(s, foodPrefab, 2, Arrangement.Horizontal, 0, 350); });
            // The two kill zones sit at x -430 and +430, each a 60 by 920 trigger box, so together
            // they close off both side edges of a section's full height.
            Section("Static", s => { KillZone(s, -430); KillZone(s, 430); Block(Obj("BLOCK", s, 0, 0)); Group<ConsumableGroup>(s, foodPrefab, 2, Arrangement.Horizontal, 0, 250); Group<ConsumableGroup>(s, coinPrefab, 3, Arrangement.Horizontal, 0, -250); });

            // Per mechanic, what its sections hold (m mirrors x, r reverses), for BR_ObstacleManager to sort.
            var mechanics = new (string name, Action<GameObject, float, bool> fill)[]
            {
                ("Punchers", (s, m, r) => { var duo = Obj("PunchDuo", s, 0, 0, typeof(E_Punch_Duo)); Hand(Obj("Left", duo, 0, 0), typeof(E_Punch)); Set(Hand(Obj("Right", duo, 0, 0), typeof(E_Punch)).GetComponent<E_Punch>(), "reverse", true); }),
                ("Chasers", (s, m, r) => Hand(Obj("Chaser", s, -300 * m, -200), typeof(E_Chaser))),
                ("JumpBlocks", (s, m, r) => { var b = Obj("JUMPER", s, -250 * m, 0); Spine(Obj("Spine", b), "SPINE/Obstacle"); Set(Block(b, typeof(E_JumpBlocker)).GetComponent<E_JumpBlocker>(), "height", 1f); }),
                ("PushBlocks", (s, m, r) => Block(Obj("PUSHER", s, -300 * m, 100), typeof(E_BlockPusher))),
                ("AerialBlocks", (s, m, r) => { var b = Obj("AERIAL", s, 150 * m, 0); Sprite(Obj("Top", b), Spr("SPRITES/BLOCKERS/BLOCK_Red")); Block(b, typeof(E_MovingBlocker)); }),
                ("Splitters", (s, m, r) => { var split = Obj("Splitter", s, 0, 0); Add<E_HandSplit>(split, "SplitCount", 2, "m_Group", Group<EnemyGroup>(split, enemyPrefab, 2, Arrangement.Horizontal, 0, 0)); }),
                ("ChainHands", (s, m, r) => Add<E_HandChain>(Obj("Chain", s, 0, 0), "count", 3, "reverse", r)),
                ("DashHands", (s, m, r) => Set(Hand(Obj("E_INVISIBLE_HAND_DASH", s, -400 * m, 0), typeof(E_HandDashInvisible), typeof(E_Swipe)).GetComponent<E_Swipe>(), "invisible", true)),
                ("PerimeterHands", (s, m, r) =>
                {
                    // m is 1 or -1, so a mirrored variant places this hand at x +400 instead of
                    // -400. y stays the same.
                    Hand(Obj("Perimeter", s, -400 * m, -150), typeof(E_Perimeter));
                    // The formation's spriteAll is HAND_1, the same sprite Hand gives every hand.
                    // The ZLine hand is parented to the formation rather than to the section.
                    var formation = Add<BR_Enemy_Formation>(Obj("Formation", s, 0, 250), "spriteAll", Spr("SPRITES/HANDS/HAND_1"));
                    Hand(Obj("ZLine", formation.gameObject, 400 * m, 0), typeof(E_ZLine));
                }),
                ("TallBlocks", (s, m, r) => Block(Obj("BLOCK", Obj("Tall", s, -200 * m, 0, typeof(E_FallingBlocker)), 0, 0))),
                ("Giants", (s, m, r) =>
                {
                    // The duo holds a Left and a Right slam. Each slam has a plain Hand child and
                    // carries E_HandSlam itself.
                    var duo = Obj("GiantDuo", s, 0, 0, typeof(E_Giant_Punch_Duo));
                    foreach (var side in new[] { "Left", "Right" })
                    {
                        var slam = Obj(side, duo, 0, 0);
                        Hand(Obj("Hand", slam, 0, 0));
                        slam.AddComponent<E_HandSlam>();
                    }
                }),
                ("TackleRing", (s, m, r) => { var ring = Obj("TR", s, -300 * m, 0); Sprite(Obj("Back", ring), null); Sprite(Obj("Front", ring), null); Block(ring, typeof(E_TackleRingBlocker), "TR.F", "TR"); }),
                ("CircularTraps", (s, m, r) => { var trap = Obj("Trap", s, 0, 0); Group<EnemyGroup>(trap, enemyPrefab, 4, Arrangement.Clump, 0, 0); trap.AddComponent<E_CircularTrap>(); }),
                ("Rotators", (s, m, r) => Group<EnemyGroup>(s, enemyPrefab, 3, Arrangement.Clump, 0, 0).gameObject.AddComponent<RotateGroup>()),
                ("Dynamic", (s, m, r) =>
                {
                    // Only the swipe formation and the chain hands take r, so reversal is tied to
                    // the mirrored variants.
                    Add<E_Swipe_Formation>(Obj("Swipes", s, 0, 0), "count", 2, "reverse", r);
                    Set(Hand(Obj("Passive", s, 300 * m, 300), typeof(E_Passive)).GetComponent<E_Passive>(), "amount", 1f);
                    var duplicator = Obj("Duplicator", s, -300 * m, -300);
                    // The duplicator holds a horizontal row of three blocks from the block prefab,
                    // and E_DuplicateBlocker is added after that row is in place.
                    Group<ObstacleGroup>(duplicator, blockPrefab, 3, Arrangement.Horizontal, 0, 0);
                    duplicator.AddComponent<E_DuplicateBlocker>();
                }),
            };
            // Four variants each, so a stage's pool has room for its static sections.
            foreach (var (name, fill) in mechanics)
                for (int v = 0; v < 4; v++)
                {
                    // v runs 0 to 3, so variants 1 and 3 are mirrored (m = -1, r = true). Each
                    // variant also takes (StageColor)v as its colour: v = 3 gives a mirrored,
                    // reversed section coloured (StageColor)3.
                    var mirrored = v % 2 == 1;
                    Section(name, s => fill(s, mirrored ? -1 : 1, mirrored), (StageColor)v);
                }
        }

        /// <summary>
        /// A section prefab under "Obstacle/Sections", numbered (FIX_NAME later names it colour_number);
        /// as saved, it holds its cached child lists.
        /// </summary>
        static void Section(string kind, Action<GameObject> fill, StageColor color = StageColor.Red)
        {
            // The pre-increment numbers from 1. The first static section's path is
            // "Obstacle/Sections/Static 1", and Prefab names the object "Static 1".
            var go = Prefab("Obstacle/Sections/" + kind + " " + ++sectionCount);
            // The colour is set before fill runs, and Calibrate runs after it so that the cached
            // child lists include everything fill built.
            var section = Add<BR_FieldSection>(go, "color", color);
            fill(go);
            section.Calibrate();
        }

        /// <summary>An obstacle with its stage sprite (a box as big as the sprite), plus a behaviour.</summary>
        static GameObject Block(GameObject go, Type behaviour = null, string sprite = "BLOCK", string code = "BLOCK")
        {
            // Only the _Red sprite is loaded here. The trigger box matches the sprite's width and
            // height, with a depth of 20.
            var s = Spr("SPRITES/BLOCKERS/" + sprite + "_Red");
            var sr = Sprite(go, s);
            var box = Box(go, new Vector3(s.bounds.size.x, s.bounds.size.y, 20));
            // Code and sprite default to "BLOCK". TackleRing passes "TR.F" and "TR", which loads
            // "SPRITES/BLOCKERS/TR.F_Red" and gives the obstacle the code "TR".
            Add<BR_Obstacle>(go, "Code", code, "m_SpriteRenderer", sr, "m_Collider", box);
            go.AddComponent<BR_SortedObject>();
            // The optional behaviour comes after BR_Obstacle and BR_SortedObject, so it joins an
            // object that already has them.
            if (behaviour != null) go.AddComponent(behaviour);
            return go;
        }

        /// <summary>A hand (BR_Enemy with its sprite and box, its renderer saved), plus behaviours.</summary>
        static GameObject Hand(GameObject go, params Type[] behaviours)
        {
            // Every hand gets the HAND_1 sprite and a 100 by 100 trigger box, whatever its
            // behaviours are.
            var sr = Sprite(go, Spr("SPRITES/HANDS/HAND_1"));
            Box(go, new Vector3(100, 100, 20));
            Add<BR_Enemy>(go, "_sr", sr);
            foreach (var b in behaviours) go.AddComponent(b);
            return go;
        }

        static GameObject Consumable<T>(GameObject go, Sprite sprite) where T : BR_Base_Consumable
        {
            Sprite(go, sprite);
            // Food and coins share an 80-unit cube trigger. Only T and the sprite tell them apart.
            Box(go, new Vector3(80, 80, 80));
            go.AddComponent<T>();
            return go;
        }

        static T Group<T>(GameObject parent, GameObject prefab, int count, Arrangement arrangement, float x, float y) where T : ItemGroup
        {
            // Each group is a child named "Group" at x, y with item spacing 80. It holds only its
            // settings; Scene's editor pass spawns the items later.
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
            // A null skeleton leaves skeletonDataAsset null, as for the animation prefabs and the
            // player's Spine object.
            return Add<SkeletonAnimation>(go, "skeletonDataAsset", skeleton == null ? null : Resources.Load<SkeletonDataAsset>(skeleton));
        }
    }
}
