// The host's side of a running game: the data folder, the game-server stand-in, the two scenes,
// the frames (60 per second of game time) and what a person and the device do: taps, clicks,
// contacts reported by physics, the back key, going to the background, time away.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GameServerStandIn;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Client = Assets.Scripts.Services.ServerAPI.Client;

namespace Host
{
    public sealed class GameSession : IDisposable
    {
        public const float FrameTime = 1f / 60f;

        private GameServer _server;

        /// <summary>Starts the game: PlayerPrefs in the data folder, the server stand-in, the scenes, the launcher.</summary>
        public GameSession(string dataFolder, bool echoLog = true)
        {
            Engine.EchoLog = echoLog;
            DeviceClock.Install();
            Application.SetPersistentDataPath(dataFolder);
            UnityHelper.ExitRequested += Application.Quit;

            _server = GameServer.Start();
            PointClientAtServer(_server);

            Prefabs.Register();
            Engine.RegisterScene(Scenes.Launcher, LauncherScene.Build);
            Engine.RegisterScene(Scenes.Main, MainScene.Build);
            Engine.LoadScene(Scenes.Launcher, LoadSceneMode.Single);
        }

        public bool HasQuit
        {
            get { return Engine.QuitRequested; }
        }

        /// <summary>Sets the Client settings asset's server address to the stand-in and maps its routes there.</summary>
        private static void PointClientAtServer(GameServer server)
        {
            var client = Client.Instance;
            Func<string, string> field = name => (string)typeof(Client).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(client);
            typeof(Client).GetField("_serverAdress", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(client, server.BaseAddress);
            server.Map(field("_highscoresRequestProcessor") + field("_getHighscores"), RouteKind.GetHighscores);
            server.Map(field("_highscoresRequestProcessor") + field("_setHighscore"), RouteKind.SetHighscore);
            server.Map(field("_progressSavingRequestProcessor") + field("_getGameProgress"), RouteKind.GetGameProgress);
            server.Map(field("_progressSavingRequestProcessor") + field("_setGameProgress"), RouteKind.SetGameProgress);
            server.Map(field("_progressSavingRequestProcessor") + field("_setUsername"), RouteKind.SetUsername);
        }

        /// <summary>Game time passes: frames run, 60 a second, and the device clock moves on with them.</summary>
        public void Wait(float seconds)
        {
            var frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (var i = 0; i < frames && !HasQuit; i++)
            {
                DeviceClock.MoveOn(FrameTime);
                Engine.RunFrame(FrameTime);
            }
        }

        /// <summary>A touch begins over the named object, or over empty space: there it lands on the
        /// tutorial's full-screen blocker while that is shown, else on nothing.</summary>
        public void Tap(string objectName = null, bool force = false)
        {
            var target = objectName != null ? Find(objectName) : Engine.SceneRoots.SelectMany(Walk).FirstOrDefault(g => g.name == "Blocker" && g.activeInHierarchy);
            Input.QueueTouch(target == null ? new GameObject[0] : new[] { target }, force);
            Wait(FrameTime);
        }

        /// <summary>A UI click on the named object; false when nothing shown there takes clicks.</summary>
        public bool Click(string objectName)
        {
            var handled = EventSystem.Click(Find(objectName));
            Wait(FrameTime);
            return handled;
        }

        /// <summary>The device keyboard sets the named input field's text.</summary>
        public void Type(string objectName, string text)
        {
            var field = Find(objectName).GetComponent<TMP_InputField>();
            if (field == null)
            {
                throw new ArgumentException("'" + objectName + "' is no input field");
            }
            field.text = text;
            Wait(FrameTime);
        }

        public void Contact(string objectName, string otherName, ContactKind kind = ContactKind.Enter)
        {
            Engine.ReportContact(Find(objectName), Find(otherName), kind);
            Wait(FrameTime);
        }

        public void Back()
        {
            Input.QueueKey(KeyCode.Escape);
            Wait(FrameTime);
        }

        public void Pause()
        {
            Engine.ApplicationPause(true);
        }

        public void Resume()
        {
            Engine.ApplicationPause(false);
            Wait(FrameTime);
        }

        /// <summary>The device's screen size, given as "1080x2400".</summary>
        public void SetScreen(string size)
        {
            var sides = size.Split('x');
            UnityEngine.Screen.width = int.Parse(sides[0]);
            UnityEngine.Screen.height = int.Parse(sides[1]);
        }

        /// <summary>The device clock moves on without frames (time away from the game).</summary>
        public void Clock(double seconds)
        {
            DeviceClock.MoveOn(seconds);
        }

        public string Screen()
        {
            return ScreenPrinter.Print();
        }

        /// <summary>An object by hierarchy path (Root/Child/...) or by a unique name; shown objects win;
        /// "name[n]" is the n-th shown object of that name, in screen order.</summary>
        public GameObject Find(string nameOrPath)
        {
            var bracket = nameOrPath.LastIndexOf('[');
            if (bracket > 0 && nameOrPath.EndsWith("]"))
            {
                var shownOnes = Engine.SceneRoots.SelectMany(Walk).Where(g => g.activeInHierarchy && g.name == nameOrPath.Substring(0, bracket)).ToArray();
                var n = int.Parse(nameOrPath.Substring(bracket + 1, nameOrPath.Length - bracket - 2));
                return n >= 1 && n <= shownOnes.Length ? shownOnes[n - 1] : throw new ArgumentException("no shown object '" + nameOrPath + "'");
            }
            var all = Engine.SceneRoots.SelectMany(Walk).ToArray();
            var byPath = all.Where(g => PathOf(g) == nameOrPath || PathOf(g).EndsWith("/" + nameOrPath)).ToArray();
            var candidates = byPath.Length > 0 ? byPath : all.Where(g => g.name == nameOrPath).ToArray();
            var shown = candidates.Where(g => g.activeInHierarchy).ToArray();
            var pick = shown.Length > 0 ? shown : candidates;
            if (pick.Length == 0)
            {
                throw new ArgumentException("no object named '" + nameOrPath + "'");
            }
            if (pick.Length > 1)
            {
                throw new ArgumentException("'" + nameOrPath + "' names " + pick.Length + " objects (" + nameOrPath + "[1] is the first shown): " + string.Join(", ", pick.Take(6).Select(PathOf)));
            }
            return pick[0];
        }

        internal static System.Collections.Generic.IEnumerable<GameObject> Walk(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform)
            {
                foreach (var g in Walk(child.gameObject))
                {
                    yield return g;
                }
            }
        }

        internal static string PathOf(GameObject go)
        {
            var parent = go.transform.parent;
            return parent == null ? go.name : PathOf(parent.gameObject) + "/" + go.name;
        }

        public void Dispose()
        {
            UnityHelper.ExitRequested -= Application.Quit;
            if (_server != null)
            {
                _server.Dispose();
                _server = null;
            }
        }
    }
}
