/*
 * Shows the first splash object and hides the second on Awake, then starts loading the main_optim
 * scene asynchronously in Single mode, which replaces every open scene once it finishes. Two
 * public methods pass a login channel code to UnityHelper, and a third hides both login objects
 * and starts the same load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts
{
    public class GameLauncher : MonoBehaviour
    {
        [SerializeField] private GameObject _splashImage;      
        [SerializeField] private GameObject TencentsplashImage;      
        [SerializeField] private GameObject TencentQQ;      
        [SerializeField] private GameObject TencentWeChat;      

        public static GameLauncher _Instance;

        private void Awake()
        {
            // Each Awake overwrites the static reference.
            _Instance = this;

            _splashImage.SetActive(true);
            TencentsplashImage.SetActive(false);
        }

        private void Start()
        {
            SceneManager.LoadSceneAsync("main_optim", LoadSceneMode.Single);
        }

        public void TencentGame()
        {
            HideQQWeChat();
            SceneManager.LoadSceneAsync("main_optim", LoadSceneMode.Single);
        }
        public void QQLogin()
        {
            UnityHelper.Unity_Login("QQ");
        }
        public void WeChatLogin()
        {
            UnityHelper.Unity_Login("WX");
        }
        private void HideQQWeChat()
        {
            TencentQQ.SetActive(false);
            TencentWeChat.SetActive(false);
        }
    }
}
