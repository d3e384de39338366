/*
 * A followers window that lists one item per FollowersData element. Awake routes the back button
 * to the animated hide, and Initialize builds the list.
 */
using Assets.Scripts.Extentions;
using Assets.Scripts.Player.Followers;
using Assets.Scripts.UI.Components;
using UnityEngine;

namespace Assets.Scripts.UI.Followers
{
    public class FollowersWindow : Window
    {

        [SerializeField]
        private RectTransform _content;

        [SerializeField]
        private FollowersWindowItem _item;

        [SerializeField]
        private BackButtonHandler _backButtonHandler;

        /// <summary>
        /// 所有的在角色窗口中的信息都是初始化这个界面
        /// </summary>
        public void Initialize()
        {
            // Each call adds a full new set of items; existing items are not removed.
            foreach (var element in SingletonResourcesAsset<FollowersData>.Instance)
            {
                var item = Instantiate(_item);
                // The item is kept inactive while its data and parent are set, so it is activated
                // only once configured.
                item.gameObject.SetActive(false);
                item.FollowerData = element;
                item.transform.SetParent(_content, false);
                item.name = element.Value.Name + "Item";
                item.gameObject.SetActive(true);
            }
        }

        protected override void Awake()
        {
            base.Awake();
            _backButtonHandler.CloseMethod = () => Hide(false);
        }
    }
}
