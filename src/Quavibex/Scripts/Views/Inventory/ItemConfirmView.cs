/*
 * Shared confirm dialog for using or selling an inventory item. On load it reads the item from the
 * context's icon, sets the count range from MultipleCount and wires the buttons. SetCount clamps
 * the count and calls Refresh, which subclasses extend. OK sends the subclass's Command for the
 * chosen count; if there is a result, it closes the view and runs the callback.
 */
namespace Quavibex
{
    using System;
    using System.Collections;
    using UniRx;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// インベントリ アイテム使用・売却確認の共通部分(個数は1から所持数まで)
    /// </summary>
    public abstract class ItemConfirmView : ViewBase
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
        private Button countMinButton = null;

        [SerializeField]
        private Button countMinusButton = null;

        [SerializeField]
        private Button countPlusButton = null;

        [SerializeField]
        private Button countMaxButton = null;

        [SerializeField]
        private Button okButton = null;

        [SerializeField]
        private Button closeButton = null;

        private Context context;
        /// <summary>
        /// Upper bound for SelectCount. It is fixed at load, and is 1 when the count can't be
        /// chosen.
        /// </summary>
        private int maxCount;

        protected int SelectCount { get; private set; }

        protected JsonObject Item
        {
            get { return context.icon.Item; }
        }

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            context = viewLoadEvent.GetContext<Context>();
            // Subclasses return a constant, so the range is decided once here. For example, with
            // quantity 4 a multiple-count view allows 1 to 4.
            maxCount = MultipleCount ? (int)Item["quantity"] : 1;
            SelectCount = 1;

            itemIcon.Initialize(Item);
            itemName.text = (string)Item["item_name"];

            // 1個ずつのものは個数を選ばない
            Array.ForEach(new[] { countMinButton, countMinusButton, countPlusButton, countMaxButton }, i => i.gameObject.SetActive(MultipleCount));
            // Every count button goes through SetCount, so clamping and Refresh apply in the same
            // way.
            countMinButton.OnClickAsObservable().Subscribe(_ => SetCount(1));
            countMinusButton.OnClickAsObservable().Subscribe(_ => SetCount(SelectCount - 1));
            countPlusButton.OnClickAsObservable().Subscribe(_ => SetCount(SelectCount + 1));
            countMaxButton.OnClickAsObservable().Subscribe(_ => SetCount(maxCount));
            okButton.OnClickAsObservable().Subscribe(_ => StartCoroutine(Decide()));
            closeButton.OnClickAsObservable().Subscribe(_ => RemoveSelf());

            // Runs after setup so the text and button states match the starting count of 1.
            Refresh();
            yield break;
        }

        /// <summary>
        /// 個数を選べるか(選べないものは1個)
        /// </summary>
        protected abstract bool MultipleCount { get; }

        /// <summary>
        /// 選んだ個数で送るコマンド
        /// </summary>
        protected abstract RpcCommand Command(int itemId, int quantity);

        private void SetCount(int count)
        {
            // Clamps to 1..maxCount. With maxCount 5, 7 becomes 5 and 0 becomes 1; if maxCount is
            // 0, the result is still 1.
            SelectCount = Math.Max(1, Math.Min(count, maxCount));
            Refresh();
        }

        protected virtual void Refresh()
        {
            quantityText.text = SelectCount.ToString();

            // Min and minus are disabled at 1, and plus and max at maxCount, so the buttons can't
            // leave the range.
            countMinButton.interactable = 1 < SelectCount;
            countMinusButton.interactable = 1 < SelectCount;
            countPlusButton.interactable = SelectCount < maxCount;
            countMaxButton.interactable = SelectCount < maxCount;
        }

        private IEnumerator Decide()
        {
            var rpc = SingletonComponent<RpcService>.Instance;
            var response = rpc.ObtainResponse();
            yield return rpc.CallWait(Command((int)Item["item_id"], SelectCount), response);
            // A null result leaves the dialog open and skips the callback.
            if (response.result == null)
            {
                yield break;
            }

            // The dialog is removed before the callback runs.
            RemoveSelf();
            if (context.callback != null)
            {
                context.callback();
            }
        }
    }
}
