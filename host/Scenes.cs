// The scene names the game loads.
namespace Host
{
    public static class Scenes
    {
        public const string Launcher = "launcher";
        public const string Main = "main_optim";
    }
}
