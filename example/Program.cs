/*
 * Runs the game without a window and drives it from a list of steps. It registers the scenes,
 * loads MainMenu, then walks the steps taken from the command line, or the built-in demonstration
 * when there are none. A number advances that many frames, a leading + or - holds or releases a
 * key, and any other step is tapped for a single frame. After every frame, Report compares the
 * game's state with what it last printed and writes only what changed. The exit code is 0 when
 * UnityHost.Errors is empty and 1 otherwise.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The host's part: what the Unity player does for this game. It registers the scenes it builds,
/// loads MainMenu, runs the frame loop with the input script from the command line and prints what
/// happens. No game logic lives here.
/// </summary>
public static class Program
{
    /// <summary>
    /// Shown only when the single argument is -h or --help; if either flag appears among other
    /// steps, it is read as a step, so "-h" releases the key "h".
    /// </summary>
    const string Usage =
        "usage: dotnet run --project example -- [step ...]\n" +
        "  N       run N frames (60 a second)\n" +
        "  +key    hold a key (a, d, w, s, space, escape, tab, mouse 0, pad Action1 ...)\n" +
        "  -key    release a key\n" +
        "  key     press a key for one frame\n" +
        "  Submit  press the selected button\n" +
        "With no steps it plays a short demonstration run.";

    /// <summary>
    /// Each "mouse 0" is a tap that runs one frame of its own, so "mouse 0", "12" takes 13 frames.
    /// "+d", "45", "-d" holds d through 45 frames.
    /// </summary>
    static readonly string[] Demonstration =
    {
        "30", "space", "30", "+d", "45", "-d",
        "mouse 0", "12", "mouse 0", "12", "mouse 0", "40",
        "mouse 0", "12", "mouse 0", "12", "mouse 0", "40",
        "+d", "90", "-d", "escape", "30", "escape", "30"
    };

    public static int Main(string[] args)
    {
        if (args.Length == 1 && (args[0] == "-h" || args[0] == "--help"))
        {
            Console.WriteLine(Usage);
            return 0;
        }
        // Each log line from the host is indented and bracketed so it stands apart from the
        // report's own lines.
        UnityHost.LogWriter = line => Console.WriteLine("  [" + line + "]");
        Scenes.Register();
        var report = new Report();
        UnityHost.LoadScene("MainMenu");
        // Reports once before any step, so the loaded scene is printed at the starting time.
        report.Frame();
        foreach (string step in args.Length > 0 ? args : Demonstration)
        {
            // A quit is checked before each step and again inside the frame loop, so the frames
            // still due after a quit are not run.
            if (UnityHost.QuitRequested) break;
            // The number test comes first and accepts a sign, so "+5" runs 5 frames rather than
            // holding "5", and "-5" parses as -5 and runs no frames rather than releasing "5".
            if (int.TryParse(step, NumberStyles.Integer, CultureInfo.InvariantCulture, out int frames))
            {
                for (int i = 0; i < frames && !UnityHost.QuitRequested; i++)
                {
                    UnityHost.Frame();
                    report.Frame();
                }
            }
            else if (step.StartsWith("+")) UnityHost.Hold(step.Substring(1));
            else if (step.StartsWith("-")) UnityHost.Release(step.Substring(1));
            else
            {
                // The tap needs a frame to be seen, so one frame is run and reported straight
                // after it.
                UnityHost.Tap(step);
                UnityHost.Frame();
                report.Frame();
            }
        }
        report.Summary();
        return UnityHost.Errors.Count == 0 ? 0 : 1;
    }

    /// <summary>Prints each change it sees: scene, screens, health, money, enemies; the player's place every second.</summary>
    sealed class Report
    {
        /// <summary>
        /// Maps each report key to the text last printed for it.
        /// </summary>
        readonly Dictionary<string, string> last = new Dictionary<string, string>();

        void Show(string key, string value)
        {
            // A key is always printed the first time it is seen; after that, only when its text
            // differs.
            if (last.TryGetValue(key, out string old) && old == value) return;
            last[key] = value;
            // The time is right-aligned in five places with two decimals, so 1.5 seconds prints as
            // " 1.50s  scene: Level1".
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0,5:0.00}s  {1}: {2}", Time.unscaledTime, key, value));
        }

        public void Frame()
        {
            Show("scene", SceneManager.GetActiveScene().name);
            if (UnityHost.QuitRequested) Show("game", "quit");
            GUIManager gui = GUIManager.Instance;
            // The screens line is skipped while there is no GUIManager instance.
            if (gui != null)
            {
                var open = new List<string>();
                if (gui.pauseScr != null) open.Add("pause");
                if (gui.restartScr != null) open.Add("restart");
                if (gui.upgradeScr != null) open.Add("upgrade");
                if (gui.finalScr != null) open.Add("final");
                if (gui.mobileScr != null) open.Add("mobile");
                Show("screens", open.Count == 0 ? "none" : string.Join(", ", open));
            }
            GameManager game = GameManager.Instance;
            // All player lines wait until a player exists whose MaxHealth is not 0.
            if (game == null || game.Player == null || game.Player._HealthPlayer.MaxHealth == 0) return;
            PlayerCotroller player = game.Player;
            Show("player health", player._HealthPlayer.CurrentHealth + "/" + player._HealthPlayer.MaxHealth);
            Show("money", game.dreamMoney.ToString(CultureInfo.InvariantCulture));
            Show("room", game.roomManager == null ? "none" : game.roomManager.name);
            Show("time scale", Time.timeScale.ToString("0.##", CultureInfo.InvariantCulture));
            if (player.BehaviorState.MeleeAttacking) Show("player attack", "combo " + player._melee.combosRuleNow);
            else Show("player attack", "none");
            // Searches the scene every frame. An enemy without HealthEnemy formats its null health
            // as empty, giving "1 [MeleeEnemy hp ]".
            EnemyControllerBase[] enemies = UnityEngine.Object.FindObjectsOfType<EnemyControllerBase>();
            Show("enemies alive", enemies.Count(e => !e.isDead).ToString(CultureInfo.InvariantCulture) +
                 string.Concat(enemies.Where(e => !e.isDead).Select(e => string.Format(CultureInfo.InvariantCulture, " [{0} hp {1}]", e.name, e.GetComponent<HealthEnemy>()?.CurrentHealth))));
            // Printed on every 60th frame, once a second at the usage's 60 frames a second, and
            // only x and z are shown.
            if (Time.frameCount % 60 == 0)
            {
                Vector3 p = player.transform.position;
                Show("player at", string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0})", p.x, p.z));
            }
        }

        public void Summary()
        {
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} frames, {1} errors", Time.frameCount, UnityHost.Errors.Count));
        }
    }
}
