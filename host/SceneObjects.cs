/*
 * Builds the scene hierarchy under one "App" root: the managers, the music controller, the game
 * (field, player, camera and backgrounds) and the Canvas with every view, popup and notification.
 * BuildGame runs before BuildCanvas because the canvas writes its fog, scoreboard and health bar
 * into the game's fields, and App's own fields are set last from objects found inside the finished
 * canvas. Fields are filled by name through Add, Fields and Set, as a saved scene's serialized
 * values would be. Every view except Home starts inactive, and row templates are built complete
 * and then deactivated so the views can copy them.
 */
using System.Linq;
using Spine.Unity;
using SYLELIX;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The scene file: App with the managers, the game (field, player, camera) and the Canvas
    /// with every view, popup, dialog and notification, buttons wired as a scene wires them.
    /// </summary>
    public static partial class Scene
    {
        /// <summary>Field distance between two yard marks (10 yards), so a section (920 high) spans the 20 yards the stages count per section.</summary>
        const float MarkGap = 460;
        /// <summary>
        /// With eight marks 460 apart, the grid sits at -co + 8 * 460 = -co + 3680, above the
        /// starting point.
        /// </summary>
        const int MarkCount = 8;

        static GameObject BuildScene()
        {
            var root = new GameObject("App");
            var app = root.AddComponent<App>();
            Obj("Audio", root, typeof(Audio));
            Obj("ObstacleManager", root, typeof(BR_ObstacleManager));
            Obj("AnimationManager", root, typeof(BR_AnimationManager));
            Obj("ConsumableManager", root, typeof(BR_ConsumableManager));
            Obj("ShadowManager", root, typeof(BR_ShadowManager));
            // The clips are a filtered sequence, and Set converts it into the array or list type
            // of the clips field.
            var music = Add<BR_MusicController>(Obj("Music", root), "clips",
                Resources.LoadAll<AudioClip>("Audio").Where(c => c.name.StartsWith("MUSIC")));

            var game = BuildGame(root);
            var canvas = BuildCanvas(root, game);
            // Find uses First, so this throws unless BuildCanvas has made the CoinIcon and
            // FoodIcon images.
            Fields(app, "game", game, "musicController", music,
                "banner", canvas.GetComponentInChildren<UIMessageNotification>(true),
                "coin_animation_target", Find(canvas, "CoinIcon").transform, "food_animation_target", Find(canvas, "FoodIcon").transform);
            return root;
        }

        static BR_Game BuildGame(GameObject root)
        {
            // cameraOffset co places the starting point and the player's root at y = -co, and the
            // logo, grid and stadium positions below are measured from it.
            var co = SingletonSO<BRConfig>.Instance.cameraOffset;
            var white = Spr("_OTHER/WHITE");
            var game = Obj("Game", root);

            // The field scrolls down under the player: its start, sections, yard marks and props.
            var field = Obj("Field", game);
            var start = Obj("StartingPoint", field, 0, -co);
            var sections = Obj("Sections", field);
            var grid = Obj("MarkGrid", field, 0, -co + MarkCount * MarkGap);
            for (int i = 0; i < MarkCount; i++)
            {
                var mark = Obj("Mark", grid);
                // Each mark gets two Texts, Left and Right, passed as an array, plus a
                // SpriteRenderer with no sprite.
                Add<P_GameMark>(mark, "labels", new[] { Txt("Left", mark), Txt("Right", mark) }, "sr", Sprite(mark, null));
            }
            // The logo and its field copy share y = -co + 200, and the stadium start sits at -co -
            // 300. All three show the plain white sprite.
            var logo = Obj("Logo", field, 0, -co + 200);
            var logoField = Obj("LogoField", field, 0, -co + 200);
            var stadiumBeginning = Obj("StadiumBeginning", field, 0, -co - 300);
            foreach (var go in new[] { logo, logoField, stadiumBeginning }) Sprite(go, white);
            var best = Obj("BestRun", field);
            // The new-stage label starts far off the field at y -10000.
            var newStage = Obj("NewStage", field, 0, -10000);
            Txt("T_Stage", newStage);

            // The player: its box on the part that jumps, tagged for the obstacles' triggers.
            var holder = Obj("PlayerRoot", game, 0, -co);
            // The player is nested PlayerRoot, Player, Tilt, Body, so tilting and jumping move
            // separate transforms (tiltTarget and jumpTarget).
            var player = Obj("Player", holder);
            var tilt = Obj("Tilt", player);
            var body = Obj("Body", tilt);
            // Only Body carries the "Player" tag and the 60 by 60 trigger box, so collisions
            // follow the part that jumps.
            body.tag = "Player";
            Box(body, new Vector3(60, 60, 20));
            var spine = Spine(Obj("Spine", body), null);
            // The Spine object is made with no data and then given the skeleton from the costume
            // config.
            spine.skeletonDataAsset = SingletonSO<BRCostumeConfig>.Instance.PlayerSpine;
            var steps = Obj("Footsteps", player);
            // The footprints sit 15 units either side of centre and 30 below. Their spawnParent is
            // the field, so spawned prints stay on the field as it scrolls.
            var footsteps = Add<BR_Player_Footsteps>(steps, "left", Sprite(Obj("StepL", steps, -15, -30), white),
                "right", Sprite(Obj("StepR", steps, 15, -30), white), "spawnParent", field.transform, "interval", 0.25f,
                "leftAudio", Resources.Load<AudioClip>("Audio/FOOTSTEP LEFT"), "rightAudio", Resources.Load<AudioClip>("Audio/FOOTSTEP RIGHT"));
            var brPlayer = Add<BR_Player>(player, "footsteps", footsteps, "spine", spine, "tiltTarget", tilt.transform,
                "jumpTarget", body.transform, "sortingOrder", player.AddComponent<SortingOrder>(), "sortedObject", player.AddComponent<BR_SortedObject>());

            var camera = Obj("Main Camera", root, typeof(Camera));
            camera.tag = "MainCamera";
            // The camera starts at z -10, and lockZ is set on the follow so it keeps that depth
            // while tracking the player.
            camera.transform.position = new Vector3(0, 0, -10);
            var follow = Add<FollowTargetSmooth>(camera, "target", player.transform, "lockZ", true);

            // Difficulty and stages are added to the Game object itself. The confetti material
            // uses the "Particles/Additive" shader found by name.
            var brGame = Add<BR_Game>(game, "player", brPlayer, "startingPoint", start.transform, "field", field.transform,
                "logo", logo.transform, "logo_field", logoField.transform, "sections_container", sections.transform,
                "markGrid", Add<PYGrid>(grid, "gap", MarkGap), "cameraFollow", follow,
                "bestRun", Add<UIBestRun>(best, "text", Txt("T_Best", best)), "stadiumBeginning", stadiumBeginning.transform,
                "difficulty", game.AddComponent<BR_Game_Difficulty>(),
                "stages", Add<BR_Game_Stages>(game, "newStage", newStage.transform, "ConfettiMaterial", new Material(Shader.Find("Particles/Additive"))),
                "lights", Background("Lights", game), "stadium", Background("Stadium", game));
            return brGame;
        }

        /// <summary>A vertically scrolling background of three tiles.</summary>
        static BR_ScrollingBG Background(string name, GameObject parent)
        {
            var go = Obj(name, parent);
            // Three white tiles, each 720 by 640 for the scroller, stacked vertically.
            for (int i = 0; i < 3; i++) Sprite(Obj("Tile", go), Spr("_OTHER/WHITE"));
            return Add<BR_ScrollingBG>(go, "vertical", true, "size", new Vector2(720, 640));
        }

        static GameObject BuildCanvas(GameObject root, BR_Game game)
        {
            // Because Canvas is in the component list, Obj gives this object a RectTransform, and
            // so every object made under it does too.
            var canvas = Obj("Canvas", root, typeof(Canvas), typeof(CanvasScaler), typeof(UILoader));
            canvas.GetComponent<CanvasScaler>().referenceResolution = Constants.SCREEN_SIZE;
            var fog = Img("Fog", canvas);
            // The fog starts fully transparent and is handed to the stages component.
            fog.color = Color.clear;
            Set(game.stages, "Fog", fog);

            // Home, shown at start.
            var home = Obj("Home", canvas);
            // Home is made with Obj rather than View, so it is the one view active at start.
            var uiHome = Add<UIHome>(home, "T_Coin", Txt("T_Coin", home, "0"), "T_Record", Txt("T_Record", home));
            // Each entry names a UIHome method that the button calls. Entries without ":LABEL",
            // like ButtonPSelect, get no Label text.
            Buttons(home, uiHome, "ButtonPlay:PLAY", "ButtonPSelect", "ButtonShop:SHOP", "ButtonDaily:DAILY CHALLENGES", "ButtonTrophy:TROPHIES", "ButtonSettings:SETTINGS");

            // The run's HUD: scoreboard, health bar and the icons pickups fly to.
            var gameView = View("Game", canvas);
            // The Controls hint and the StatusBar are passed to UIGame by transform.
            var controls = Obj("Controls", gameView);
            Txt("T_Controls", controls, "HOLD LEFT OR RIGHT");
            var bar = Obj("StatusBar", gameView);
            ((RectTransform)bar.transform).sizeDelta = new Vector2(720, 120);
            var board = Obj("Scoreboard", bar);
            // The scoreboard and health bar are stored on the game, not on UIGame.
            Set(game, "scoreboard", Add<UIGameScoreboard>(board, "yards", Txt("T_Yards", board), "balls", Txt("T_Coins", board), "stage", Txt("T_Stage", board)));
            var health = Obj("HealthBar", bar);
            var fill = Img("Fill", health);
            fill.color = new Color(0.3f, 0.9f, 0.3f);
            Set(game, "healthBar", Add<UIHealthBar>(health, "fill", fill, "fill_2", Img("Fill2", health)));
            // These two icons are where collected coins and food fly; BuildScene finds them by
            // name for App.
            Img("CoinIcon", bar);
            Img("FoodIcon", bar);
            Add<UIGame>(gameView, "Controls", controls.transform, "StatusBar", bar.transform);

            var results = View("Results", canvas);
            var uiResults = results.AddComponent<UIResults>();
            // The buttons must exist before Fields runs, because Find<Button> looks up ButtonShop
            // and ButtonAd by name.
            Buttons(results, uiResults, "ButtonBack", "ButtonRestart:RESTART", "ButtonContinue:CONTINUE", "ButtonAd", "ButtonShop:SHOP", "ButtonShare", "ButtonFacebook", "ButtonTwitter");
            Fields(uiResults, "T_Run", Txt("T_Run", results), "T_Best", Txt("T_Best", results), "T_Coin", Txt("T_Coin", results),
                "T_Continue", Txt("T_Continue", results), "B_Shop", Find<Button>(results, "ButtonShop"), "B_ContinueAd", Find<Button>(results, "ButtonAd"));

            // Costumes: a carousel of rows made from the template, and the purchase buttons.
            var costume = View("Costume", canvas);
            var uiCostume = costume.AddComponent<UICostume>();
            // The costume row template holds an image, a LOCKED label and its own Button, and is
            // deactivated once built.
            var row = Obj("Item", costume, typeof(Image), typeof(Button));
            Add<B_CostumeItem>(row, "image", Img("Image", row), "lockIcon", Txt("T_Lock", row, "LOCKED").gameObject, "button", row.GetComponent<Button>());
            row.SetActive(false);
            var scroll = Obj("ScrollView", costume);
            var purchase = Obj("Purchase", costume);
            Buttons(costume, uiCostume, "ButtonBack", "ButtonLeft", "ButtonRight", "ButtonSelect:SELECT", "ButtonPlay:PLAY");
            Buttons(purchase, uiCostume, "ButtonPurchase:PURCHASE", "ButtonPurchaseMoney");
            // The carousel grid lays items out horizontally, 300 apart.
            Fields(uiCostume, "item", row, "sv", Add<PYScrollView>(scroll, "grid", Add<PYGrid>(Obj("Grid", scroll), "gap", 300f, "horizontal", true)),
                "I_Lock", Img("I_Lock", costume), "T_Title", Txt("T_Title", costume), "T_Coin", Txt("T_Coin", purchase), "T_Price", Txt("T_Price", purchase),
                "B_Select", Find<Button>(costume, "ButtonSelect"), "B_Play", Find<Button>(costume, "ButtonPlay"), "purchase", purchase.transform);

            // Shop: coin packs from the template, the watch-ad rows and the remove-ads button.
            var shop = View("Shop", canvas);
            var uiShop = shop.AddComponent<UIShop>();
            var ad = Obj("Ad", shop);
            var pack = Obj("Item", shop, typeof(Image), typeof(Button));
            Add<B_ShopItem>(pack, "title", Txt("T_Title", pack), "price", Txt("T_Price", pack), "button", pack.GetComponent<Button>());
            pack.SetActive(false);
            // The watch and gift buttons call PYAdServer.Show directly with the Shop and Gift ad
            // types rather than a UIShop method.
            Fields(uiShop, "ad", ad, "item", pack, "T_Ad_description", Txt("T_Ad_description", ad, "WATCH A VIDEO"), "T_Ad", Txt("T_Ad", ad, "FREE BALLS"),
                "B_Ad", Btn("ButtonAd", ad, () => PYAdServer.Show(PYAdServer.AdType.Shop), "WATCH"), "grid", Add<PYGrid>(Obj("Grid", shop), "gap", 120f));
            Btn("ButtonGift", ad, () => PYAdServer.Show(PYAdServer.AdType.Gift), "GIFT");
            // The remove-ads button gets only its BR_RemoveAdsButton component and a label; no
            // click listener is added here.
            Txt("Label", Obj("ButtonRemoveAds", shop, typeof(Image), typeof(Button), typeof(BR_RemoveAdsButton)), "REMOVE ADS");
            Buttons(shop, uiShop, "ButtonBack");

            // Settings: toggles, links (bound by UISettings itself) and a button per language.
            var settings = View("Settings", canvas);
            var uiSettings = settings.AddComponent<UISettings>();
            Buttons(settings, uiSettings, "ButtonBack", "ButtonSound:SOUND", "ButtonMusic:MUSIC");
            // Toggle adds ON and OFF texts under the already built sound and music buttons. The
            // four link buttons get no action, as UISettings binds them.
            Fields(uiSettings, "toggle_sound", Toggle(Find(settings, "ButtonSound")), "toggle_music", Toggle(Find(settings, "ButtonMusic")),
                "design", Btn("ButtonDesign", settings, null).gameObject, "dev", Btn("ButtonDeveloper", settings, null).gameObject,
                "link", Btn("ButtonLink", settings, null).gameObject, "fb", Btn("ButtonFacebook", settings, null).gameObject);
            var data = SingletonSO<LocalisationData>.Instance;
            // code is declared inside the loop, so each language button's lambda captures its own
            // language code.
            for (int i = 0; i < data.languages.Count; i++)
            {
                var code = data.languages[i];
                Btn("Language_" + code, settings, () => Localisation.SetLanguage(code), data.LanguageName(code));
            }

            var trophies = View("Trophies", canvas);
            Txt("T_Header", trophies, "TROPHIES");
            var trophy = Obj("Item", trophies);
            Add<UITrophyRoomItem>(trophy, "number", Txt("T_Number", trophy), "image", Img("Image", trophy), "locked", Txt("T_Locked", trophy, "LOCKED").gameObject);
            trophy.SetActive(false);
            // The trophy grid is a GridLayoutGroup, unlike the PYGrid the shop and challenges use.
            var uiTrophies = Add<UITrophyRoom>(trophies, "item", trophy, "grid", Obj("Grid", trophies, typeof(GridLayoutGroup)).GetComponent<GridLayoutGroup>());
            Buttons(trophies, uiTrophies, "ButtonBack");

            // Challenges: the row template's Texts are title, description, state, in that order.
            var challenges = View("Challenges", canvas);
            Txt("T_Header", challenges, "DAILY CHALLENGES");
            var challenge = Obj("Item", challenges);
            // Creation order fixes the order of the row's Texts: title, description, state.
            foreach (var t in new[] { "T_Title", "T_Description", "T_State" }) Txt(t, challenge);
            challenge.SetActive(false);
            var uiChallenges = Add<UIChallenges>(challenges, "item", challenge, "grid", Add<PYGrid>(Obj("Grid", challenges), "gap", 150f));
            Buttons(challenges, uiChallenges, "ButtonBack");

            // Popups open on the "Other" layer.
            var popup = Obj("PurchasePopUp", Obj("Other", canvas));
            // The purchase popup's buttons are bound straight to its Interact and Close methods,
            // and the popup starts inactive.
            var uiPopup = popup.AddComponent<UIAvatarPurchasePopUp>();
            Fields(uiPopup, "title", Txt("T_Title", popup), "description", Txt("T_Description", popup), "avatar", Img("Avatar", popup),
                "avatarTitle", Txt("T_Avatar", popup), "button", Btn("ButtonAccept", popup, uiPopup.Interact, "PURCHASE"),
                "buttonClose", Btn("ButtonClose", popup, uiPopup.Close));
            popup.SetActive(false);

            // The banner's messages follow UIMessageNotification.MessageType's order.
            var banner = Obj("Banner", canvas);
            // Each entry splits at ':' into the image's name and its label, so the array's order
            // must match the message enum.
            Add<UIMessageNotification>(banner, "Messages", new[] { "LowEnergy:LOW HEALTH", "HalfWay:HALF WAY!", "Highscore:NEW HIGH SCORE!", "Reward:REWARD!" }
                .Select(m => { var image = Img(m.Split(':')[0], banner); Txt("T_Message", image.gameObject, m.Split(':')[1]); return image; }));

            var rewards = Obj("Rewards", canvas);
            // RewardItem builds assets outside the scene, used as prefabs for the currency and
            // item toasts.
            Add<UIRewardNotification>(rewards, "prefab_currency", RewardItem("RewardCurrency"), "prefab_item", RewardItem("RewardItem"),
                "content", Obj("Content", rewards, typeof(UILayout)).GetComponent<UILayout>());

            // The quit dialog: Escape (Android's back key) opens its content.
            var quit = Obj("Quit", canvas);
            var content = Obj("Content", quit);
            Txt("T_Quit", content, "QUIT?");
            // Accept and Cancel are made with no action, so no click listener is added to them
            // here.
            Add<UIQuit>(quit, "Content", content, "Accept", Btn("Accept", content, null, "YES"), "Cancel", Btn("Cancel", content, null, "NO"));
            content.SetActive(false);
            return canvas;
        }

        /// <summary>A view, hidden until UI shows it (only Home starts shown).</summary>
        static GameObject View(string name, GameObject canvas)
        {
            // Every view made here starts inactive until the UI shows it.
            var go = Obj(name, canvas);
            go.SetActive(false);
            return go;
        }

        static B_Toggle Toggle(GameObject button)
        {
            // Both texts are added as children of the button, and B_Toggle receives their
            // GameObjects.
            var on = Txt("T_On", button, "ON").gameObject;
            var off = Txt("T_Off", button, "OFF").gameObject;
            return Add<B_Toggle>(button, "on", on, "off", off);
        }

        /// <summary>A reward toast prefab: a gold background and the amount or costume on a sliding content.</summary>
        static UIRewardItem RewardItem(string name)
        {
            // ui = true gives the asset root a RectTransform, so Obj gives its children
            // RectTransforms as well.
            var go = Asset(name, true);
            var content = Obj("Content", go);
            return Add<UIRewardItem>(go, "content", content.transform, "text", Txt("T_Amount", content), "img", Img("Image", content), "bg_gold", Img("Gold", content));
        }

        static GameObject Find(GameObject parent, string name)
        {
            // The search includes inactive objects and returns the first name match. First throws
            // InvalidOperationException when nothing matches.
            return parent.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;
        }

        static T Find<T>(GameObject parent, string name) where T : Component
        {
            return Find(parent, name).GetComponent<T>();
        }
    }
}
