namespace Quavibex
{
    using System;
    using System.Collections;
    using UniRx;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// インベントリ 素材売却確認(1個)
    /// </summary>
    public class SaleMaterialView : ViewBase
    {
        public class Context : ViewContext
        {
            public ItemIconSmall icon;
            public Action callback;
        }

        [SerializeField]
        private ItemIcon itemIcon = null;

        [SerializeField]
        private Text itemName = null;

        [SerializeField]
        private Text price = null;

        [SerializeField]
        private Button saleButton = null;

        [SerializeField]
        private Button closeButton = null;

        private Context context;

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            context = viewLoadEvent.GetContext<Context>();

            itemIcon.Initialize(context.icon.Item);
            itemName.text = (string)context.icon.Item["item_name"];
            price.text = (string)context.icon.Item["price"];

            saleButton.OnClickAsObservable().Subscribe(_ => StartCoroutine(Sale()));
            closeButton.OnClickAsObservable().Subscribe(_ => RemoveSelf());
            yield break;
        }

        private IEnumerator Sale()
        {
            var rpc = SingletonComponent<RpcService>.Instance;
            var response = rpc.ObtainResponse();
            yield return rpc.CallWait(Commands.ItemBox.Sale(new int[] { (int)context.icon.Item["item_id"] }, 1), response);
            if (response.result == null)
            {
                yield break;
            }

            RemoveSelf();
            if (context.callback != null)
            {
                context.callback();
            }
        }
    }
}
