/*
 * Drives the game from standard input. Main resets the engine, loads Menu, runs a few frames and
 * prints the screen. Then, for each non-blank line, it echoes the line, runs it through Do and
 * prints the screen again, until input ends or the game quits. Do turns tap, type, key and wait
 * into listener calls, field text, a queued Escape press or timed frames. Every command but wait
 * is followed by Settle's fixed run of frames. Find and Screen both walk Engine.Roots in creation
 * order and name each object by its slash-separated path from its root.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Taps.Controllers;

namespace Taps.Example
{
    /// <summary>
    /// Does the engine's part: loads the first scene, turns typed commands into clicks, key
    /// presses and waits, runs the frames and prints what a player sees.
    /// </summary>
    public class Host
    {
        /// <summary>
        /// Each frame the host runs advances Time.time by this much, so wait and Settle count time
        /// in tenths of a second.
        /// </summary>
        public const float FrameSeconds = 0.1f;

        // Enough frames for a loaded scene to start and a panel to fade
        const int FramesPerCommand = 5;

        public static void Main()
        {
            var host = new Host();
            host.Start();
            host.Settle();
            Console.Write(host.Screen());
            string line;
            // Ends when standard input closes, which makes ReadLine return null, or once a script
            // has called Application.Quit.
            while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
            {
                // Blank lines are skipped with no echo and no screen.
                if (line.Trim().Length == 0)
                    continue;
                Console.WriteLine("> " + line.Trim());
                // Only ArgumentException is caught, so a bad command prints its message and the
                // loop goes on, while any other exception ends the program.
                try
                {
                    host.Do(line);
                }
                catch (ArgumentException ex)
                {
                    Console.WriteLine(ex.Message);
                }
                // No screen is printed after the command that quit.
                if (!Engine.HasQuit)
                    Console.Write(host.Screen());
            }
        }

        /// <summary>Builds the first scene, "Menu"; its scripts start in the first frame.</summary>
        public void Start()
        {
            // Reset also empties the engine's scene table, so it must come before Register.
            Engine.Reset();
            Scenes.Register();
            SceneManager.LoadScene("Menu");
            // Engine.Frame loads a requested scene at its end, so this zero-length frame builds
            // Menu while Time.time stays 0; Start for its scripts then runs in the next frame, the
            // first one that Settle runs.
            Engine.Frame(0);
        }

        /// <summary>tap NAME, key escape, type NAME TEXT or wait SECONDS.</summary>
        public void Do(string command)
        {
            // Split into at most three parts, so typed text keeps its spaces: "type InputField ab
            // cd" gives type, InputField and "ab cd".
            var parts = command.Trim().Split(' ', 3);
            var argument = parts.Length > 1 ? parts[1] : string.Empty;
            switch (parts[0])
            {
                case "tap":
                    // Runs the button's listeners directly, as a click would.
                    Find<Button>(argument).onClick.Invoke();
                    break;
                case "key":
                    if (argument != "escape")
                        throw new ArgumentException("Only the escape key is used");
                    // The press is only queued; Input.GetKeyDown reads it during the next frame,
                    // which is Settle's first.
                    Engine.PressKey(KeyCode.Escape);
                    break;
                case "type":
                    Find<InputField>(argument).text = parts.Length > 2 ? parts[2] : string.Empty;
                    break;
                case "wait":
                    float seconds;
                    if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                        throw new ArgumentException("wait takes a number of seconds");
                    // Runs one frame for each step while less than the asked time has passed.
                    // "wait 0.25" runs three frames, because 0, 0.1 and 0.2 are below 0.25, and
                    // "wait 0" runs none.
                    for (float waited = 0; waited < seconds && !Engine.HasQuit; waited += FrameSeconds)
                        Engine.Frame(FrameSeconds);
                    // Returns before Settle, so a wait runs only the frames it asked for.
                    return;
                default:
                    throw new ArgumentException("Unknown command: " + command.Trim());
            }
            Settle();
        }

        public void Settle()
        {
            // Stops early if a frame quit the game.
            for (int i = 0; i < FramesPerCommand && !Engine.HasQuit; i++)
                Engine.Frame(FrameSeconds);
        }

        /// <summary>The earliest made active component of that type whose object's path ends with the name.</summary>
        public T Find<T>(string name) where T : Component
        {
            // Putting a slash before both the path and the name matches whole path segments.
            // "StartGame" matches CampaignPanel/StartGame but not RestartGame, and
            // "CustomGamePanel/StartGame" picks one of two buttons with the same name. Among
            // several matches, the earliest-made root wins, then the order GetComponentsInChildren
            // returns.
            var found = Engine.Roots.SelectMany(root => root.GetComponentsInChildren<T>())
                .FirstOrDefault(c => c.gameObject.activeInHierarchy && ("/" + PathOf(c.transform)).EndsWith("/" + name));
            if (found == null)
                throw new ArgumentException("Nothing active named " + name);
            return found;
        }

        /// <summary>The scene's name, every shown text with its object's path, and each grid as rows of numbers.</summary>
        public string Screen()
        {
            var screen = new StringBuilder("== " + SceneManager.GetActiveScene().name + " ==\n");
            foreach (var root in Engine.Roots)
                Print(root.transform, screen);
            return screen.ToString();
        }

        void Print(Transform transform, StringBuilder screen)
        {
            // An inactive object hides its whole subtree, and its children are not visited.
            if (!transform.gameObject.activeSelf)
                return;
            var grid = transform.GetComponent<GridController>();
            if (grid != null)
            {
                // A grid prints as size rows of tile numbers: with size 5, row 2 holds flat tiles
                // 10 to 14, each padded to two characters.
                screen.AppendLine(PathOf(transform) + ":");
                for (int y = 0; y < grid.size; y++)
                    screen.AppendLine("  " + string.Join(" ", grid.FlatTiles.Skip(y * grid.size).Take(grid.size).Select(t => t.GetTileNumber().ToString().PadLeft(2))));
                // The tiles' own Number texts are not printed a second time.
                return;
            }
            var text = transform.GetComponent<Text>();
            // A text shows only when it is non-empty and not fully transparent, so a label that
            // has faded out is left off.
            if (text != null && text.text.Length > 0 && text.color.a > 0)
                screen.AppendLine(PathOf(transform) + ": " + text.text);
            else if (text == null && transform.GetComponent<Button>() != null && transform.childCount == 0)
                screen.AppendLine(PathOf(transform) + ": [button]");
            for (int i = 0; i < transform.childCount; i++)
                Print(transform.GetChild(i), screen);
        }

        static string PathOf(Transform transform)
        {
            // Gives the root's name first, then each child's name after a slash, e.g.
            // Game/MenuPanel/Difficulty.
            return transform.parent == null ? transform.name : PathOf(transform.parent) + "/" + transform.name;
        }
    }
}
