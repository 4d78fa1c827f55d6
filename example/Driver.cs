// The host's part: launches the game on the stand-in and carries out typed commands, one a line:
// press / release a named button, key NAME down|up, slide NAME VALUE, mouse X Y (the pointer's
// screen position), wait SECONDS, show, quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    public static class Driver
    {
        /// <summary>
        /// Running tallies of what News has already reported, so each event is reported once.
        /// </summary>
        static int urlsSeen, errorsSeen, signInsSeen, boardsSeen, achievementsSeen, scoresSeen, adsSeen;
        static bool quitSeen;

        /// <summary>Starts the player: the save folder, the cross-promo list, a debug build or not,
        /// whether a sign-in succeeds and ads arrive, then scene 0.</summary>
        public static void Launch(string saveFolder, string promoList, bool debugBuild = false, bool signedIn = false, bool ads = false)
        {
            Host.Reset();
            Debug.isDebugBuild = debugBuild;
            // The sign-in result and ad readiness are fixed before scene 0 loads, so the game sees
            // them from its first frame.
            PlayGamesPlatform.Instance.AcceptsSignIn = signedIn;
            Advertisement.ReadyOnLoad = ads;
            // URL, error, score and ad tallies restart at 0, so anything logged during launch
            // shows up in the first command's news.
            urlsSeen = errorsSeen = scoresSeen = adsSeen = 0;
            quitSeen = false;
            Application.persistentDataPath = saveFolder;
            System.IO.Directory.CreateDirectory(saveFolder);
            Scenes.Register(promoList);
            Host.LoadNow(0);
            // One step after loading runs the scene's first frame before the baselines below are
            // taken.
            Host.Step();
            PlayGamesPlatform games = PlayGamesPlatform.Instance;
            // Sign-in, leaderboard and achievement counts are sampled after that step, so anything
            // done while starting is not reported as new.
            signInsSeen = games.SignInAttempts;
            boardsSeen = games.LeaderboardUIShown;
            achievementsSeen = games.AchievementsUIShown;
        }

        public static string Run(string line)
        {
            // A null separator splits on any whitespace, and empty entries are dropped, so
            // repeated spaces are harmless.
            string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # do nothing and return an empty string.
            if (words.Length == 0 || words[0].StartsWith("#")) return "";
            StringBuilder output = new StringBuilder();
            switch (words[0].ToLowerInvariant())
            {
                case "press":
                    output.Append(Pointer(words, true));
                    break;
                case "release":
                    output.Append(Pointer(words, false));
                    break;
                case "key":
                    if (words.Length < 3 || !Enum.TryParse(words[1], true, out KeyCode key)) return "usage: key NAME down|up\n";
                    // Only the word "down" presses the key; any other third word releases it, e.g.
                    // "key Space up" calls SetKey(Space, false).
                    Input.SetKey(key, words[2].ToLowerInvariant() == "down");
                    Host.Step();
                    break;
                case "slide":
                    Slider slider = words.Length > 2 ? Find<Slider>(words[1]) : null;
                    // Fewer than three words also lands here, because slider is then null.
                    if (slider == null) return "no slider named " + (words.Length > 1 ? words[1] : "") + "\n";
                    slider.value = float.Parse(words[2], CultureInfo.InvariantCulture);
                    Host.Step();
                    break;
                case "mouse":
                    if (words.Length < 3) return "usage: mouse X Y\n";
                    Input.mousePosition = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), 0f);
                    Host.Step();
                    break;
                case "wait":
                    // Without a number, wait runs one second.
                    Host.Run(words.Length > 1 ? float.Parse(words[1], CultureInfo.InvariantCulture) : 1f);
                    break;
                case "show":
                    output.Append(Show());
                    break;
                default:
                    // Unknown words return the help text at once, with no step and no news.
                    return "commands: press NAME, release NAME, key NAME down|up, slide NAME VALUE, mouse X Y, wait SECONDS, show, quit\n";
            }
            output.Append(News());
            return output.ToString();
        }

        static string Pointer(string[] words, bool down)
        {
            // The usage message uses the word as typed, so it reads "press NAME" or "release
            // NAME".
            if (words.Length < 2) return "usage: " + words[0] + " NAME\n";
            GameObject target = Pressable(words[1]);
            if (target == null) return "no button named " + words[1] + " on the screen\n";
            Selectable selectable = target.GetComponent<Selectable>();
            // A Selectable that is not interactable is refused; objects with only an EventTrigger
            // have no such check.
            if (selectable != null && !selectable.interactable) return words[1] + " can't be pressed now\n";
            PointerEventData data = new PointerEventData(null);
            if (down)
            {
                ExecuteEvents.Execute(target, data, ExecuteEvents.pointerDownHandler);
                // The click is sent right after the pointer-down, so a Button's onClick fires on
                // press; release only sends pointer-up for held controls.
                ExecuteEvents.Execute(target, data, ExecuteEvents.pointerClickHandler);
            }
            else
            {
                ExecuteEvents.Execute(target, data, ExecuteEvents.pointerUpHandler);
            }
            Host.Step();
            return "";
        }

        static IEnumerable<GameObject> Active()
        {
            // FindObjectsOfType skips inactive objects, so every lookup here sees only what is
            // active.
            return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject);
        }

        static GameObject Pressable(string name)
        {
            // The first active object with that name and either a Selectable or an EventTrigger;
            // with duplicate names, which one is found is up to the search order.
            return Active().FirstOrDefault(go => go.name == name && (go.GetComponent<Selectable>() != null || go.GetComponent<EventTrigger>() != null));
        }

        public static T Find<T>(string name) where T : Component
        {
            // Names may repeat, so this takes the first same-named object that actually carries a
            // T.
            return Active().Where(go => go.name == name).Select(go => go.GetComponent<T>()).FirstOrDefault(c => c != null);
        }

        static string Plain(string text)
        {
            // Rich-text tags are removed and line breaks become spaces, e.g. "<b>Hi</b>\nthere"
            // becomes "Hi there".
            return Regex.Replace(text, "<[^>]*>", "").Replace("\n", " ").Trim();
        }

        /// <summary>The screen: the scene, the menus that are up, the texts and the buttons to press.</summary>
        public static string Show()
        {
            StringBuilder s = new StringBuilder();
            s.AppendFormat(CultureInfo.InvariantCulture, "scene {0}, {1:0.0} s\n", Host.ActiveSceneName, Time.time);
            // A fade element counts as up when its CanvasGroup alpha is above 0.5, so one halfway
            // through a fade is listed only once past the midpoint.
            List<string> up = Active().Where(go => go.GetComponent<S_GUIFadeInOut>() != null && go.GetComponent<CanvasGroup>().alpha > 0.5f).Select(go => go.name).ToList();
            s.Append("up: ").Append(string.Join(", ", up)).Append('\n');
            foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
                if (!string.IsNullOrEmpty(t.text)) s.Append("  ").Append(t.name).Append(": ").Append(Plain(t.text)).Append('\n');
            // Interactable Selectables are listed except sliders, which get their own line; an
            // object with no Selectable is listed if it has an EventTrigger.
            List<string> buttons = Active().Where(go => go.GetComponent<Selectable>() is Selectable b ? b.interactable && !(b is Slider) : go.GetComponent<EventTrigger>() != null).Select(go => go.name).ToList();
            s.Append("buttons: ").Append(string.Join(", ", buttons)).Append('\n');
            // Slider values are printed with two decimals in the invariant culture, e.g. 0.5
            // becomes 0.50.
            List<string> sliders = Active().Select(go => go.GetComponent<Slider>()).Where(x => x != null).Select(x => x.name + "=" + x.value.ToString("0.00", CultureInfo.InvariantCulture)).ToList();
            if (sliders.Count > 0) s.Append("sliders: ").Append(string.Join(", ", sliders)).Append('\n');
            return s.ToString();
        }

        // What the game did outside its screen since the last command.
        static string News()
        {
            StringBuilder s = new StringBuilder();
            // Each loop like this one walks from the last reported index to the end of its list
            // and leaves the tally there.
            for (; urlsSeen < Application.OpenedUrls.Count; urlsSeen++) s.Append("opened ").Append(Application.OpenedUrls[urlsSeen]).Append('\n');
            // The quit request is reported once, however long the flag stays set.
            if (Application.QuitRequested && !quitSeen)
            {
                quitSeen = true;
                s.Append("the game asked to quit\n");
            }
            PlayGamesPlatform games = PlayGamesPlatform.Instance;
            // A failed sign-in is reported only when attempts grew and the local user is still not
            // authenticated.
            if (games.SignInAttempts > signInsSeen && !Social.localUser.authenticated) s.Append("sign-in: signed out, nothing to show\n");
            if (games.LeaderboardUIShown > boardsSeen) s.Append("leaderboards shown\n");
            if (games.AchievementsUIShown > achievementsSeen) s.Append("achievements shown\n");
            for (; scoresSeen < games.ReportedScores.Count; scoresSeen++) s.Append("score reported to ").Append(games.ReportedScores[scoresSeen].Key).Append(": ").Append(games.ReportedScores[scoresSeen].Value).Append('\n');
            for (; adsSeen < Advertisement.ShownPlacements.Count; adsSeen++) s.Append("ad shown: ").Append(Advertisement.ShownPlacements[adsSeen]).Append('\n');
            // These tallies are resynced after the comparisons, so each later command reports only
            // its own increases.
            signInsSeen = games.SignInAttempts;
            boardsSeen = games.LeaderboardUIShown;
            achievementsSeen = games.AchievementsUIShown;
            for (; errorsSeen < Host.Errors.Count; errorsSeen++) s.Append("error: ").Append(Host.Errors[errorsSeen].Message).Append('\n');
            return s.ToString();
        }
    }
}
