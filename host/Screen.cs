using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using SYLELIX;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The screen as text: open popups and dialogs, the shown views with their texts and buttons,
    /// the banner and reward toasts, the run (yards, health, coins, stage) and what lies ahead on
    /// the field.
    /// </summary>
    public static class Screen
    {
        /// <summary>What is on screen: popups and the quit dialog first (they lie on top), then the views.</summary>
        public static List<(string title, GameObject root, Component owner)> Layers()
        {
            var layers = new List<(string, GameObject, Component)>();
            foreach (var popup in Object.FindObjectsOfType<UIGenericPopUp>())
                layers.Add(("popup " + popup.name, popup.gameObject, popup));
            var quit = Object.FindObjectOfType<UIQuit>();
            if (quit != null && quit.Content.activeInHierarchy)
                layers.Add(("dialog Quit", quit.Content, quit));
            var loader = Object.FindObjectOfType<UILoader>();
            if (loader != null && loader.views != null)
                foreach (var view in loader.views.Where(v => v != null && v.gameObject.activeInHierarchy))
                    layers.Add((view.name, view.gameObject, view));
            return layers;
        }

        /// <summary>The buttons of a layer by the name a player types: repeated names get #1, #2...</summary>
        public static List<(string name, Button button)> Buttons(GameObject root)
        {
            var buttons = root.GetComponentsInChildren<Button>();
            var names = buttons.Select(b => b.name.Replace("(Clone)", "")).ToList();
            return buttons.Select((b, i) => (names.Count(n => n == names[i]) > 1
                ? names[i] + "#" + (names.Take(i).Count(n => n == names[i]) + 1) : names[i], b)).ToList();
        }

        public static string Text()
        {
            var sb = new StringBuilder();
            foreach (var (title, root, _) in Layers())
                Describe(sb, title, root);

            var banner = Object.FindObjectOfType<UIMessageNotification>();
            if (banner != null)
                foreach (var message in banner.Messages.Where(m => Mathf.Abs(m.transform.localPosition.x) < 500))
                    sb.AppendLine("banner: " + Label(message.gameObject));
            var rewards = Object.FindObjectOfType<UIRewardNotification>();
            if (rewards != null)
                foreach (var item in rewards.content.GetComponentsInChildren<UIRewardItem>())
                    sb.AppendLine("reward: " + (item.text.text != "" ? "+" + item.text.text : item.img.sprite?.name));

            var app = App.Instance;
            var game = app != null ? app.game : null;
            if (game != null)
            {
                var player = game.player;
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture,
                    "yards {0}  health {1:0.00}  coins {2}  stage {3:D2}  x {4:0}  {5}{6}{7}",
                    game.yards, player.Health, Currency.Get(CurrencyType.COIN), game.stages.CurrentStageNumber,
                    player.transform.position.x, game.isStarted ? "running" : "stopped",
                    player.isInvincible ? "  invincible" : "", Time.timeScale < 1 ? "  jumping" : ""));
                if (game.isStarted)
                    sb.AppendLine("ahead: " + Ahead(game));
            }
            return sb.ToString().TrimEnd();
        }

        static void Describe(StringBuilder sb, string title, GameObject root)
        {
            sb.AppendLine("[" + title + "]");
            // Texts outside buttons, grouped by the object holding them (a row, a toggle...).
            var groups = root.GetComponentsInChildren<Text>()
                .Where(t => ButtonOf(t, root) == null && t.text != "")
                .GroupBy(t => t.transform.parent == root.transform ? null : t.transform.parent.gameObject);
            var rows = new Dictionary<string, int>();
            foreach (var group in groups)
            {
                var line = string.Join("  ", group.Select(t => t.name + " \"" + Flat(t.text) + "\""));
                if (group.Key != null)
                {
                    var name = group.Key.name.Replace("(Clone)", "");
                    rows[name] = rows.TryGetValue(name, out var n) ? n + 1 : 1;
                    line = name + (group.Key.name.EndsWith("(Clone)") ? "#" + rows[name] : "") + ": " + line;
                }
                sb.AppendLine("  " + line);
            }
            var buttons = Buttons(root).Select(b => b.name + (b.button.interactable ? "" : "(off)") + Quoted(Label(b.button.gameObject)));
            if (buttons.Any())
                sb.AppendLine("  buttons: " + string.Join("  ", buttons));
        }

        /// <summary>The nearest Button at or above the text, within root.</summary>
        static Button ButtonOf(Text text, GameObject root)
        {
            for (var t = text.transform; t != null && t != root.transform.parent; t = t.parent)
                if (t.GetComponent<Button>() != null) return t.GetComponent<Button>();
            return null;
        }

        static string Label(GameObject go)
        {
            return string.Join(" / ", go.GetComponentsInChildren<Text>().Where(t => t.text != "").Select(t => Flat(t.text)));
        }

        static string Quoted(string s)
        {
            return s == "" ? "" : " \"" + s + "\"";
        }

        static string Flat(string s)
        {
            return s.Replace("\n", " ");
        }

        /// <summary>Field objects from just behind the player to the top of the screen: name@x,+dy.</summary>
        static string Ahead(BR_Game game)
        {
            var player = game.player.transform.position;
            var things = Object.FindObjectsOfType<BR_FieldSection>()
                .SelectMany(s => s.GetComponentsInChildren<Component>())
                .Where(c => c is BR_Obstacle || c is BR_Enemy || c is BR_Base_Consumable || c is BR_KillZone)
                .Select(c => (c.name, p: c.transform.position))
                .Where(o => o.p.y > player.y - 100 && o.p.y < player.y + 1280)
                .OrderBy(o => o.p.y).Take(12)
                .Select(o => string.Format(CultureInfo.InvariantCulture, "{0}@{1:0},{2:+0;-0}", o.name.Replace("(Clone)", ""), o.p.x, o.p.y - player.y));
            return string.Join("  ", things);
        }
    }
}
