// The start, in-process: plays Unity's part (folders, the first scene, frames, input) and lets the
// game's own flow run. The console (Program) and the tests drive it with the same commands.
using System;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public class GameHost
    {
        /// <summary>Seconds of game time per frame; the Timer's days last 2 frames at normal speed, 1 at fast.</summary>
        public const float FrameStep = 0.05f;
        /// <summary>Frames run after a start, or after an input in menus or while the clock stands.</summary>
        public const int SettleFrames = 20;

        readonly StringBuilder log = new StringBuilder();
        bool quitCommand;

        public string Root { get; private set; }
        public int Seed { get; private set; }
        public bool HasQuit { get { return quitCommand || Engine.QuitRequested; } }
        public int FramesRun { get; private set; }

        public GameHost(string root, int seed = 1)
        {
            Root = Path.GetFullPath(root);
            Seed = seed;
        }

        /// <summary>Starts the program as Unity would: the first scene, then a few frames; returns what it printed.</summary>
        public string Start()
        {
            Engine.Reset();
            Debug.Sink = (type, message) => log.AppendLine(type == LogType.Log ? message : "[" + type + "] " + Shorten(message));
            Directory.CreateDirectory(Root);
            Application.RootFolder = Root;
            UnityEngine.Random.InitState(Seed);
            Engine.FrameStep = FrameStep;
            Views.Reset();
            SceneManager.BuildScenes.Clear();
            SceneManager.BuildScenes.AddRange(Scenes.Names);
            Engine.SceneBuilder = Scenes.Build;
            SceneManager.StartWith(Scenes.MainMenu);
            Frames(SettleFrames);
            return TakeLog();
        }

        /// <summary>Runs one command line (see Commands) and returns what it printed, with the game's log since the last one.</summary>
        public string Execute(string line)
        {
            string output;
            try { output = Commands.Run(this, line ?? string.Empty); }
            catch (Exception e) { output = "Error: " + e.Message; }
            var text = TakeLog() + output;
            return text.Length == 0 || text.EndsWith("\n") ? text : text + "\n";
        }

        public void Quit() { quitCommand = true; }

        public void Frames(int count)
        {
            for (int i = 0; i < count && !Engine.QuitRequested; i++)
            {
                Engine.Frame();
                FramesRun++;
            }
        }

        /// <summary>The wait after an input: long enough for menus and scene loads; once the game's clock runs,
        /// three frames (a day and a half at normal speed); and until what the input showed has started (as in Unity,
        /// a window on screen has run its Start before the next input reaches it).</summary>
        public void Settle()
        {
            int running = 0;
            for (int i = 0; i < SettleFrames && running < 3 && !HasQuit; i++)
            {
                Frames(1);
                var timer = GlobalManager.Instance != null ? GlobalManager.Instance.timer : null;
                if (timer != null && timer.IsTimeRunning) running++;
            }
            for (int i = 0; i < 2 && !HasQuit && Engine.StartPending(); i++) Frames(1);
            // The start's own capital selection (StartActualGame: SelectProvince half a second after the camera's move)
            // lands before the next input, as a player sees that move end before acting.
            var camera = GlobalManager.Instance != null ? GlobalManager.Instance.camSelector : null;
            for (int i = 0; i < SettleFrames && !HasQuit && camera != null && Engine.HasCoroutines(camera); i++) Frames(1);
        }

        string TakeLog()
        {
            var text = log.ToString();
            log.Clear();
            return text;
        }

        // An exception's first line and the game's frame it came from, not the whole stack.
        static string Shorten(string message)
        {
            var lines = message.Split('\n');
            if (lines.Length <= 2) return message.TrimEnd();
            var sb = new StringBuilder(lines[0].TrimEnd());
            foreach (var l in lines)
                if (l.TrimStart().StartsWith("at ") && !l.Contains(" UnityEngine.") && !l.Contains(" System."))
                {
                    sb.Append("\n   ").Append(l.Trim());
                    break;
                }
            return sb.ToString();
        }
    }
}
