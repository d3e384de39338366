// The launcher scene: GameLauncher with its splash and the publisher's login buttons, and the
// analytics object that lives on across scenes.
using Assets.Scripts;
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    public static class LauncherScene
    {
        public static void Build()
        {
            Add<GameAnalytics>("GameAnalytics");
            var canvas = UiNode("LauncherCanvas");
            var launcher = Add<GameLauncher>("GameLauncher");
            Set(launcher, "_splashImage", Add<Image>("SplashImage", canvas.transform).gameObject);
            Set(launcher, "TencentsplashImage", Add<Image>("TencentSplashImage", canvas.transform).gameObject);
            var qq = Add<Button>("TencentQQ", canvas.transform);
            qq.onClick.AddListener(launcher.QQLogin);
            Set(launcher, "TencentQQ", qq.gameObject);
            var weChat = Add<Button>("TencentWeChat", canvas.transform);
            weChat.onClick.AddListener(launcher.WeChatLogin);
            Set(launcher, "TencentWeChat", weChat.gameObject);
        }
    }
}
