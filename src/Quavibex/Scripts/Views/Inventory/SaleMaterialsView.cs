namespace Quavibex
{
    using System;
    using System.Collections;
    using UniRx;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// インベントリ 素材売却確認(個数選択)
    /// </summary>
    public class SaleMaterialsView : ViewBase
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
        private Text quantityText = null;

        [SerializeField]
        private Text price = null;

        [SerializeField]
        private Button countMinButton = null;

        [SerializeField]
        private Button countMinusButton = null;

        [SerializeField]
        private Button countPlusButton = null;

        [SerializeField]
        private Button countMaxButton = null;

        [SerializeField]
        private Button saleButton = null;

        [SerializeField]
        private Button closeButton = null;

        private Context context;
        private int maxCount;
        private int selectCount;

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            context = viewLoadEvent.GetContext<Context>();
            maxCount = (int)context.icon.Item["quantity"];
            selectCount = 1;

            itemIcon.Initialize(context.icon.Item);
            itemName.text = (string)context.icon.Item["item_name"];

            countMinButton.OnClickAsObservable().Subscribe(_ => SetCount(1));
            countMinusButton.OnClickAsObservable().Subscribe(_ => SetCount(selectCount - 1));
            countPlusButton.OnClickAsObservable().Subscribe(_ => SetCount(selectCount + 1));
            countMaxButton.OnClickAsObservable().Subscribe(_ => SetCount(maxCount));
            saleButton.OnClickAsObservable().Subscribe(_ => StartCoroutine(Sale()));
            closeButton.OnClickAsObservable().Subscribe(_ => RemoveSelf());

            Refresh();
            yield break;
        }

        private void SetCount(int count)
        {
            selectCount = Math.Max(1, Math.Min(count, maxCount));
            Refresh();
        }

        private void Refresh()
        {
            quantityText.text = selectCount.ToString();
            price.text = ((int)context.icon.Item["price"] * selectCount).ToString();

            countMinButton.interactable = 1 < selectCount;
            countMinusButton.interactable = 1 < selectCount;
            countPlusButton.interactable = selectCount < maxCount;
            countMaxButton.interactable = selectCount < maxCount;
        }

        private IEnumerator Sale()
        {
            var rpc = SingletonComponent<RpcService>.Instance;
            var response = rpc.ObtainResponse();
            yield return rpc.CallWait(Commands.ItemBox.Sale(new int[] { (int)context.icon.Item["item_id"] }, selectCount), response);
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
