// Each test plays a game of its own: the game, the engine stand-in and the host are loaded anew
// (their static state fresh) with a new data folder, and the test body runs against them.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using Host;

namespace Tests
{
    public static class FreshGame
    {
        private sealed class GameContext : AssemblyLoadContext
        {
            public GameContext() : base("game")
            {
            }

            protected override Assembly Load(AssemblyName name)
            {
                var path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
                return File.Exists(path) && !name.Name.StartsWith("xunit") ? LoadFromAssemblyPath(path) : null;
            }
        }

        /// <summary>Runs body (a static method or a lambda that captures nothing) in a new game started on
        /// a new data folder, or on the given one to continue an earlier game.</summary>
        public static void Play(Action<GameSession> body, string dataFolder = null)
        {
            dataFolder = dataFolder ?? NewDataFolder();
            // The device clock's patch is made once, outside the games (it patches the runtime itself).
            DeviceClock.Install();
            var context = new GameContext();
            var tests = context.LoadFromAssemblyPath(typeof(FreshGame).Assembly.Location);
            var host = context.LoadFromAssemblyPath(typeof(GameSession).Assembly.Location);
            var method = tests.GetType(body.Method.DeclaringType.FullName)
                .GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .Single(m => m.Name == body.Method.Name);
            var target = method.IsStatic ? null : Activator.CreateInstance(method.DeclaringType, true);
            var session = (IDisposable)Activator.CreateInstance(host.GetType(typeof(GameSession).FullName), dataFolder, false);
            try
            {
                method.Invoke(target, new object[] { session });
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            finally
            {
                session.Dispose();
            }
        }

        public static string NewDataFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
