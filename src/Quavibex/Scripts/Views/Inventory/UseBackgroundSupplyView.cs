namespace Quavibex
{
    using System.Collections;
    using UniRx;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// インベントリ 背景絵巻使用確認(使用しても失われない)
    /// </summary>
    public class UseBackgroundSupplyView : ViewBase
    {
        public class Context : ViewContext
        {
            public ItemIconSmall icon;
        }

        [SerializeField]
        private ItemIcon itemIcon = null;

        [SerializeField]
        private Text itemName = null;

        [SerializeField]
        private Button useButton = null;

        [SerializeField]
        private Button closeButton = null;

        private Context context;

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            context = viewLoadEvent.GetContext<Context>();

            itemIcon.Initialize(context.icon.Item);
            itemName.text = (string)context.icon.Item["item_name"];

            useButton.OnClickAsObservable().Subscribe(_ => StartCoroutine(Use()));
            closeButton.OnClickAsObservable().Subscribe(_ => RemoveSelf());
            yield break;
        }

        private IEnumerator Use()
        {
            var rpc = SingletonComponent<RpcService>.Instance;
            var response = rpc.ObtainResponse();
            yield return rpc.CallWait(Commands.ItemBox.Use((int)context.icon.Item["item_id"], 1), response);
            if (response.result == null)
            {
                yield break;
            }

            RemoveSelf();
        }
    }
}
