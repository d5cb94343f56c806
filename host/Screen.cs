/*
 * Turns the live scene into plain text. Layers collects the open popups, a shown quit dialog and
 * the active views, and Text runs Describe on each to list its loose texts and its buttons. Text
 * then adds banner and reward toasts, newly started and still playing sounds, a status line for
 * the run and, while a run is going, its field sections and up to 16 objects ahead. Sample and
 * Text share the heard set and sounds list: Sample appends, and Text drains the list on each call.
 * Buttons numbers repeated names the same way in Describe's output and when a caller looks a
 * button up.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Spine.Unity;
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
        /// <summary>
        /// Sources already noted. Only destroyed ones are dropped, so a source that stops and later
        /// plays again is not noted a second time.
        /// </summary>
        static readonly HashSet<AudioSource> heard = new HashSet<AudioSource>();
        /// <summary>
        /// Clip names noted since Text last cleared the list. A name repeats when several sources
        /// play the same clip.
        /// </summary>
        static readonly List<string> sounds = new List<string>();

        /// <summary>Notes the sounds that started since the last call (Commands calls it every frame).</summary>
        public static void Sample()
        {
            var audio = Object.FindObjectOfType<Audio>();
            if (audio == null) return;
            // Destroyed sources compare equal to null under Unity, so this keeps dead objects out
            // of the set.
            heard.RemoveWhere(o => o == null);
            foreach (var source in audio.soundList.Concat(audio.musicList))
                if (source != null && source.isPlaying && heard.Add(source))
                    sounds.Add(Clip(source));
        }

        /// <summary>What is on screen: popups and the quit dialog first (they lie on top), then the views.</summary>
        public static List<(string title, GameObject root, Component owner)> Layers()
        {
            // The order of adding is the order Text prints the layers in.
            var layers = new List<(string, GameObject, Component)>();
            foreach (var popup in Object.FindObjectsOfType<UIGenericPopUp>())
                layers.Add(("popup " + popup.name, popup.gameObject, popup));
            var quit = Object.FindObjectOfType<UIQuit>();
            // Only a shown Content counts, and that Content object, not the component's own
            // object, is the layer's root.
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
            // Only active buttons, in hierarchy order.
            var buttons = root.GetComponentsInChildren<Button>();
            var names = buttons.Select(b => b.name.Replace("(Clone)", "")).ToList();
            // Names are compared after "(Clone)" is stripped. For example Play, Close(Clone),
            // Close become Play, Close#1, Close#2, while a unique name stays bare.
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
                foreach (var message in banner.Messages.Where(m => Mathf.Abs(m.transform.localPosition.x) < 990))
                    sb.AppendLine("banner: " + Label(message.gameObject));
            var rewards = Object.FindObjectOfType<UIRewardNotification>();
            if (rewards != null)
                foreach (var item in rewards.content.GetComponentsInChildren<UIRewardItem>())
                    sb.AppendLine("reward: " + (item.text.text != "" ? "+" + item.text.text : item.img.sprite?.name));

            // Sampling here catches sources that started since the last frame before the list is
            // printed and cleared.
            Sample();
            if (sounds.Count > 0)
                sb.AppendLine("sounds: " + string.Join(", ", sounds.GroupBy(o => o).Select(g => g.Key + (g.Count() > 1 ? " x" + g.Count() : ""))));
            sounds.Clear();
            var audio = Object.FindObjectOfType<Audio>();
            // All music plus looping sounds that are playing. This is null when there is no Audio,
            // which skips the line.
            var music = audio?.musicList.Concat(audio.soundList.Where(o => o != null && o.loop)).Where(o => o != null && o.isPlaying).ToList();
            if (music != null && music.Count > 0)
                sb.AppendLine("playing: " + string.Join(", ", music.Select(o => Clip(o)
                    + (o.GetComponent<AudioLowPassFilter>()?.cutoffFrequency < 4000 ? " (muffled)" : ""))));

            var app = Object.FindObjectOfType<App>();
            var game = app != null ? app.game : null;
            if (game != null)
            {
                var player = game.player;
                // Passing true also searches inactive children. The skin may be null and is
                // checked in the format below.
                var skin = player.GetComponentInChildren<SkeletonAnimation>(true).skeleton.Skin;
                var effects = game.GetComponentsInChildren<ParticleSystem>().Select(o => o.name.Replace("(Clone)", "")).Distinct();
                // A sample line is "yards 120  health 0.75  coins 30  stage 03  x 12  running
                // jumping". D2 pads the stage to two digits, and a slowed timeScale is what
                // reports jumping.
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture,
                    "yards {0}  health {1:0.00}  coins {2}  stage {3:D2}  x {4:0}  {5}{6}{7}{8}{9}{10}",
                    game.yards, player.Health, Currency.Get(CurrencyType.COIN), game.stages.CurrentStageNumber,
                    player.transform.position.x, game.isStarted ? "running" : "stopped",
                    player.isInvincible ? "  invincible" : "", Time.timeScale < 1 ? "  jumping" : "",
                    skin != null ? "  wearing " + skin.Name : "", game.stages.Fog.color.a > 0.01f ? "  fog" : "",
                    effects.Any() ? "  effects " + string.Join(",", effects) : ""));
                if (game.isStarted)
                {
                    sb.AppendLine("sections: " + string.Join("  ", game.GetComponentsInChildren<BR_FieldSection>().Select(o =>
                        o.Mechanic + " " + o.name.Replace("(Clone)", "") + Position(o.transform.position, player.transform.position))));
                    sb.AppendLine("ahead: " + Ahead(game));
                }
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
            // Counts per row name, so cloned rows are numbered in the order they are met.
            var rows = new Dictionary<string, int>();
            foreach (var group in groups)
            {
                var line = string.Join("  ", group.Select(t => t.name + " \"" + Flat(t.text) + "\""));
                if (group.Key != null)
                {
                    line += string.Concat(group.Key.GetComponentsInChildren<Image>().Where(i => i.sprite != null).Select(i => "  " + i.name + " " + i.sprite.name));
                    var name = group.Key.name.Replace("(Clone)", "");
                    rows[name] = rows.TryGetValue(name, out var n) ? n + 1 : 1;
                    // Only clones get a number, but a plain row of the same name still advances
                    // the count. Two Item(Clone) rows print as Item#1: and Item#2:.
                    line = name + (group.Key.name.EndsWith("(Clone)") ? "#" + rows[name] : "") + ": " + line;
                }
                sb.AppendLine("  " + line);
            }
            // Each entry is the name, then "(off)" when the button is not interactable, then its
            // label in quotes when not empty.
            var buttons = Buttons(root).Select(b => b.name + (b.button.interactable ? "" : "(off)") + Quoted(Label(b.button.gameObject)));
            if (buttons.Any())
                sb.AppendLine("  buttons: " + string.Join("  ", buttons));
        }

        /// <summary>The nearest Button at or above the text, within root.</summary>
        static Button ButtonOf(Text text, GameObject root)
        {
            // The walk stops at root's parent, so a Button on root itself still claims the text.
            for (var t = text.transform; t != null && t != root.transform.parent; t = t.parent)
            {
                var button = t.GetComponent<Button>();
                if (button != null) return button;
            }
            return null;
        }

        /// <summary>A button's texts and the sprites of the images on it (a costume row shows its costume).</summary>
        static string Label(GameObject go)
        {
            // This includes texts on go itself.
            var texts = go.GetComponentsInChildren<Text>().Where(t => t.text != "").Select(t => Flat(t.text));
            // The image on go itself is skipped, leaving only images inside it.
            var sprites = go.GetComponentsInChildren<Image>().Where(i => i.gameObject != go && i.sprite != null).Select(i => i.sprite.name);
            return string.Join(" / ", texts.Concat(sprites));
        }

        /// <summary>A source's clip name, marked when muted.</summary>
        static string Clip(AudioSource source)
        {
            return source.clip.name + (source.mute ? " (muted)" : "");
        }

        static string Quoted(string s)
        {
            // An empty label adds nothing rather than an empty pair of quotes.
            return s == "" ? "" : " \"" + s + "\"";
        }

        static string Flat(string s)
        {
            // Only line feeds are replaced, keeping each entry on one line.
            return s.Replace("\n", " ");
        }

        /// <summary>
        /// Field objects from just behind the player to the top of the screen, as name@x,+dy: units
        /// of the sections, yard marks (YD n), the best-run line and the next stage's marker.
        /// </summary>
        static string Ahead(BR_Game game)
        {
            var player = game.player.transform.position;
            // These are the kinds of field objects listed, plus any object named NewStage.
            var things = game.GetComponentsInChildren<Component>()
                .Where(c => c is BR_Obstacle || c is BR_Enemy || c is BR_Base_Consumable || c is BR_KillZone || c is P_GameMark || c is UIBestRun
                    || c.name == "NewStage")
                .Where(c => c.transform.position.y > player.y - 100 && c.transform.position.y < player.y + 1280)
                .OrderBy(c => c.transform.position.y).Take(16)
                .Select(c => Name(c) + Position(c.transform.position, player) + Look(c));
            return string.Join("  ", things);
        }

        /// <summary>How a unit shows beyond where it stands: a raised part (an aerial block's top) or a fade.</summary>
        static string Look(Component c)
        {
            var raised = c.GetComponentsInChildren<SpriteRenderer>().Where(r => r.transform != c.transform)
                .Select(r => r.transform.localPosition.y).FirstOrDefault(y => Mathf.Abs(y) >= 1);
            // Without its own SpriteRenderer the object counts as fully opaque.
            var alpha = c.GetComponent<SpriteRenderer>()?.color.a ?? 1;
            // A child at local y -3.4 and an alpha of 0.5 give " up -3 faded 0.50".
            return (raised != 0 ? " up " + raised.ToString("0", CultureInfo.InvariantCulture) : "")
                + (alpha < 0.99f ? " faded " + alpha.ToString("0.00", CultureInfo.InvariantCulture) : "");
        }

        static string Name(Component c)
        {
            // The first label's text is read as the yard count.
            if (c is P_GameMark mark) return "YD " + mark.labels[0].text;
            if (c is UIBestRun best) return Flat(best.text.text);
            if (c.name == "NewStage") return "STAGE " + c.GetComponentInChildren<Text>().text;
            return c.name.Replace("(Clone)", "");
        }

        static string Position(Vector3 p, Vector3 player)
        {
            // For p = (12.6, 340) and player y = 100 the result is "@13,+240". The section format
            // keeps the sign, so zero prints as +0.
            return string.Format(CultureInfo.InvariantCulture, "@{0:0},{1:+0;-0;+0}", p.x, p.y - player.y);
        }
    }
}
