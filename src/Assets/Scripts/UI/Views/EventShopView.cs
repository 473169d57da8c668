/*
 * Event shop screen and the scrolling row window it uses for item lists. EventShopView keeps one
 * lineup per tab category (2, 3 and 4) in categorys, fetches it from the server the first time
 * that tab is shown, and builds a buy window for the active tab. A buy click opens a check popup,
 * and confirming it sends a Buy request. A Buy reply opens a completion popup whose callback
 * fetches the lineup again and refreshes the battle coin label. Separately, Update drives the shop
 * character's blinking, and PlayVoice picks one of two lines at random.
 */
namespace Quavibex
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using UniRx;

    /// <summary>
    /// Row list that creates one EventShopBuyItemField per shop entry under a scroll pager and
    /// forwards each row's click upward.
    /// </summary>
    public class EventShopBuyItemWindow : MonoBehaviour
    {
        [SerializeField]
        private EventShopBuyItemField itemPrefab;

        [SerializeField]
        private GameObject contentGameObject;

        [SerializeField]
        private ScrollPagerLimit scrollPager;

        /// <summary>
        /// Raised with shop, price and item count when a row reports a change click.
        /// </summary>
        public event Action<Models.Shop, Models.Shop.Price, int> onClickChangeEvent;

        private List<EventShopBuyItemField> itemFieldList;

        private List<Models.Shop> shops;

        /// <summary>
        /// Builds a fresh row list in which each row gets its shop and its index n. CheckParent is
        /// called once, after all rows are attached.
        /// </summary>
        public void Setup(List<Models.Shop>shops)
        {
            this.shops = shops;
            this.itemFieldList = new List<EventShopBuyItemField>();
            for(var n = 0; n < this.shops.Count; n++)
            {
                var item = Instantiate(this.itemPrefab) as EventShopBuyItemField;
                this.scrollPager.SetChildAll(item.gameObject);
                item.Setup(this.shops[n], n);
                item.onClickChangeEvent += this.onChangeClick;
                this.itemFieldList.Add(item);
            }
            this.scrollPager.CheckParent();
        }

        /// <summary>
        /// Reuses existing rows by index and only instantiates rows past the current count. Rows
        /// beyond the new shop count are left as they are, and CheckParent is not called here.
        /// </summary>
        public void UpdateItem(List<Models.Shop> shops)
        {
            this.shops = shops;
            for(var n = 0; n < this.shops.Count; n++)
            {
                if(this.itemFieldList.Count > n)
                {
                    this.itemFieldList[n].Setup(this.shops[n], n);
                    continue;
                }
                var item = Instantiate(this.itemPrefab) as EventShopBuyItemField;
                this.scrollPager.SetChildAll(item.gameObject);
                item.Setup(this.shops[n], n);
                item.onClickChangeEvent += this.onChangeClick;
                this.itemFieldList.Add(item);
            }
        }

        /// <summary>
        /// Clears only the pager's children; itemFieldList keeps its entries, and EventShopView
        /// drops the window reference right after calling this.
        /// </summary>
        public void DestroyList()
        {
            this.scrollPager.AllChildDestroy();
        }

        /// <summary>
        /// The row index is dropped, so subscribers get only shop, price and count; nothing happens
        /// when no subscriber is attached.
        /// </summary>
        private void onChangeClick(Models.Shop shop, Models.Shop.Price price,int itemNum, int itemIndex)
        {
            if(this.onClickChangeEvent == null)
            {
                return;
            }

            this.onClickChangeEvent(shop, price, itemNum);
        }
    }

    public class EventShopView : ViewBase
    {
        private static class Constants
        {
            /// <summary>
            /// Parallel arrays that blinkType indexes together: how many seconds to wait (5, 2, 3)
            /// and which blink type to start next.
            /// </summary>
            public static readonly int[] EyeCounts = { 5, 2, 3 };
            public static readonly int[] EyeTypes = { 0, 1, 2 };
        }

        /// <summary>
        /// A spoken line paired with the voice key passed to LoadAndPlay_Voice.
        /// </summary>
        private class VoiceData 
        {
            public long voiceKey;
            public string message = string.Empty;
            public VoiceData(string message,long voiceKey)
            {
                this.message = message;
                this.voiceKey = voiceKey;
            }
        }

        private enum eRequestType
        {
            GetLineUp,
            Buy,
        }

        public class Context : ViewContext
        {
            public MagicView.OnCloseEvent onCloseEvent;

            /// <summary>
            /// Tab to open first, as a category index; shop windows are only built for 2, 3 and 4.
            /// </summary>
            public int tabType = 3;
        }

        public delegate void OnCloseEvent();

        [SerializeField]
        private Button closeButton;

        [SerializeField]
        private ShopTabButton itemTabButton;

        [SerializeField]
        private ShopTabButton furnitureTabButton;

        [SerializeField]
        private ShopTabButton backGroundTabButton;

        [SerializeField]
        private GameObject buyItemWindowGameObject;

        [SerializeField]
        private EventShopBuyItemWindow buyItemWindowPrefab;

        [SerializeField]
        private EventShopBuyBackGroundWindow buyBackGroundPrefab;

        [SerializeField]
        private HomeChara homeChara;

        [SerializeField]
        private Text messageText;

        [SerializeField]
        private Text battleCoinText;

        /// <summary>
        /// Indexed by category; slots 0 and 1 are null, which is why loops over it start at 2.
        /// </summary>
        private ShopTabButton[] tabList;

        /// <summary>
        /// Cached lineup per category, null until its GetLineUp reply has been parsed; a null slot
        /// makes GetItem request it.
        /// </summary>
        private List<Models.Shop>[] categorys;

        private int selectCategory = 0;

        /// <summary>
        /// The selected shop, price and count are kept between the check popup and the Buy request,
        /// and read again to build the completion popup.
        /// </summary>
        private Models.Shop selectShop;

        private Models.Shop.Price selectPrice;

        private int selectItemCount = 0;

        private Context context;

        private EventShopBuyItemWindow eventShopBuyItem;

        private EventShopBuyItemWindow eventShopBuyFurniture;

        private EventShopBuyBackGroundWindow eventShopBuyBackground;

        /// <summary>
        /// Two voice lines created in OnViewDidLoad; PlayVoice picks index 0 or 1.
        /// </summary>
        private VoiceData[] messags;

        /// <summary>
        /// Accumulates frame time; each full second adds one to eyeTimer.
        /// </summary>
        private float timerCount = 0;

        private int eyeTimer = 0;

        private int blinkType = 0;


        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            this.messags = new VoiceData[] {
                new VoiceData("うちの儲けは\nぼちぼちでんな～。",10030002),
                new VoiceData("ええっと、\n願いましては〜と…。",10030003),
            };

            this.context = viewLoadEvent.GetContext<Context>();
            this.tabList = new ShopTabButton[] {
                                                    null,
                                                    null,
                                                    this.itemTabButton,
                                                    this.furnitureTabButton,
                                                    this.backGroundTabButton,
                                                    };
            // Used by initialize to mark the active tab and by GetItem to choose which lineup to
            // load.
            this.selectCategory = this.context.tabType;
            this.closeButton.OnClickAsObservable().Subscribe(_ => OnClickCloseButton());
            this.itemTabButton.onClickEvent += this.OnClickTabButton;
            this.furnitureTabButton.onClickEvent += this.OnClickTabButton;
            this.backGroundTabButton.onClickEvent += this.OnClickTabButton;
            this.homeChara.onClickEvent += this.OnMainCharaClickButton;

            // Preloads a sound effect key for this view.
            SingletonComponent<SoundService>.Instance.AddLoadSe(new string[] { "_10670001" });
            this.initialize();
            yield break;
        }

        private void initialize()
        {
            this.homeChara.Setup(10821001L);
            // Five slots, so category indices 0 to 4 can be used directly; every slot starts null,
            // so each tab is fetched once.
            categorys = new List<Models.Shop>[5];
            for(var n = 0; n < 5; n++)
            {
                categorys[n] = null;
            }
            for (var n = 2; n < tabList.Length; n++)
            {
                // Each tab gets its category index and whether it starts selected.
                this.tabList[n].Setup(n, this.selectCategory == n);
            }

            this.PlayVoice();

            this.battleCoinText.text =SingletonComponent<UserService>.Instance.resource.battleCoin.ToString();
            // The first lineup loads in a coroutine, so the view finishes loading before the
            // server answers.
            StartCoroutine(GetItem());
        }

        //点滅開始処理
        private void Update()
        {


            this.timerCount += 1.0f * Time.deltaTime;

            if (this.timerCount >= 1.0f)
            {
                eyeTimer ++;
                // Keeps the fractional remainder. A frame longer than one second still adds only
                // one tick.
                this.timerCount %= 1.0f;
            }
            else
            {
                return;
            }

            // Example: after 5 seconds eyeTimer is 5, and 5 % 5 is 0, so blink type 0 starts, the
            // timer resets and blinkType moves to 1. The next blink comes 2 seconds later with
            // type 1, then 3 seconds later with type 2, and then the cycle repeats.
            if (eyeTimer % Constants.EyeCounts[this.blinkType] == 0)
            {
                this.homeChara.StartBlink(Constants.EyeTypes[this.blinkType]);
                eyeTimer = 0;
                this.blinkType++;
                this.blinkType = this.blinkType % Constants.EyeCounts.Length;
            }

        }

        /// <summary>
        /// Item and furniture tabs share the item window prefab, and each has its own instance,
        /// created on first use and otherwise refilled with UpdateItem. The background window is
        /// created once and then gets Setup on every call.
        /// </summary>
        private void SetShop()
        {
            switch(this.selectCategory)
            {
                case 2:
                    if(this.eventShopBuyItem == null) {
                        this.eventShopBuyItem = Instantiate(this.buyItemWindowPrefab);
                        this.eventShopBuyItem.transform.SetParent(this.buyItemWindowGameObject.transform, false);
                        this.eventShopBuyItem.Setup(this.categorys[this.selectCategory]);
                        this.eventShopBuyItem.onClickChangeEvent += this.onItemChangeClick;
                    }
                    else
                    {
                        this.eventShopBuyItem.UpdateItem(this.categorys[this.selectCategory]);
                    }
                    break;
                case 3:
                    if (this.eventShopBuyFurniture == null)
                    {
                        this.eventShopBuyFurniture = Instantiate(this.buyItemWindowPrefab);
                        this.eventShopBuyFurniture.transform.SetParent(this.buyItemWindowGameObject.transform, false);
                        this.eventShopBuyFurniture.Setup(this.categorys[this.selectCategory]);
                        this.eventShopBuyFurniture.onClickChangeEvent += this.onItemChangeClick;
                    }
                    else
                    {
                        this.eventShopBuyFurniture.UpdateItem(this.categorys[this.selectCategory]);
                    }
                    break;
                case 4:

                    if (this.eventShopBuyBackground == null)
                    {
                        this.eventShopBuyBackground = Instantiate(this.buyBackGroundPrefab);
                        this.eventShopBuyBackground.transform.SetParent(this.buyItemWindowGameObject.transform, false);
                        this.eventShopBuyBackground.onClickChangeEvent += this.onBackGroundChangeClick;
                    }
                    this.eventShopBuyBackground.Setup(this.categorys[this.selectCategory]);
                    break;
            }
        }

        private IEnumerator GetItem()
        {
            // A cached lineup is shown at once; otherwise the parsed reply of the request calls
            // SetShop.
            if (this.categorys[this.selectCategory] == null)
            {
                var param = new ArrayList();
                param.Add(this.selectCategory);
                yield return StartCoroutine(CallRequest(eRequestType.GetLineUp, param));
            }
            else
            {
                this.SetShop();
            }
            yield break;
        }

        private IEnumerator CallRequest(eRequestType type, ArrayList param = null)
        {
            var rpc = SingletonComponent<RpcService>.Instance;
            var response = rpc.ObtainResponse();
            switch (type)
            {
                case eRequestType.GetLineUp:
                    // Both requests use the Event16092901 command set; the lineup category is
                    // unboxed from param[0] as an int.
                    yield return rpc.CallWait(Quavibex.Commands.Event16092901.GetLineup((int)param[0]), response);
                    break;
                case eRequestType.Buy:
                    // Buy params are item shop id, count and price dictionary. The id goes through
                    // ToString before int.Parse, so either a string or a numeric id parses.
                    yield return rpc.CallWait(Quavibex.Commands.Event16092901.Buy(int.Parse(param[0].ToString()),(int)param[1],param[2]), response);
                    break;
            }
            // A lineup reply is dropped if the tab has changed since it was requested. For
            // example, a reply for category 3 that arrives after switching to 4 is ignored, so it
            // cannot fill the wrong slot. A Buy reply is handled whenever its result is non-null.
            if (response.result != null && (type != eRequestType.GetLineUp || (int)param[0] == this.selectCategory))
            {
                this.AnalysisJson(response.result, type);
            }
        }

        private void AnalysisJson(JsonObject jsonObj, eRequestType type)
        {
            switch (type)
            {
                case eRequestType.GetLineUp:
                    var shops = new List<Models.Shop>();
                    // Category 1 lineups come in groups of three entries: the first entry of each
                    // group creates a Shop and the next two are added to it as types. For example,
                    // seven entries give three shops, and the last shop holds only one entry.
                    if(this.selectCategory == 1)
                    {
                        var collection = jsonObj.collection;
                        if (collection != null)
                        {
                            for (int n = 0; n < collection.Count; n++)
                            {
                                if (n % 3 == 0) {
                                    var commodity = new Models.Shop(collection[n].dictionary);
                                    shops.Add(commodity);
                                }
                                else
                                {
                                    shops[shops.Count - 1].AddType(collection[n].dictionary);
                                }
                            }
                        }
                    }
                    else
                    {
                        var collection = jsonObj.collection;
                        if (collection != null)
                        {
                            collection.ForEach(i =>
                            {
                                var commodity = new Models.Shop(i.dictionary);
                                shops.Add(commodity);
                            });
                        }
                    }
                    // Stored under the current category, which matches the request because of the
                    // check in CallRequest.
                    this.categorys[this.selectCategory] = shops;
                    this.SetShop();
                    break;
                case eRequestType.Buy:
                    this.SetCompletionWindow();
                    break;
            }
        }

        private void SetCompletionWindow()
        {
            switch (this.selectCategory)
            {
                // Items and furniture share one completion popup type, while backgrounds use their
                // own popup without a count. Every popup calls OnCompletionClick, which fetches
                // the lineup again.
                case 2:
                    var itemContext = new EventShopBuyItemCompletionPopUp.Context();
                    itemContext.price = selectPrice;
                    itemContext.shop = this.selectShop;
                    itemContext.itemCount = this.selectCategory ==1?this.selectPrice.quantity: this.selectItemCount;
                    itemContext.onCompletionEvent += this.OnCompletionClick;
                    SingletonComponent<ViewService>.Instance.AddModalView(itemContext);
                    break;
                case 3:
                    var fniContext = new EventShopBuyItemCompletionPopUp.Context();
                    fniContext.price = selectPrice;
                    fniContext.shop = this.selectShop;
                    fniContext.itemCount = this.selectCategory == 1 ? this.selectPrice.quantity : this.selectItemCount;
                    fniContext.onCompletionEvent += this.OnCompletionClick;
                    SingletonComponent<ViewService>.Instance.AddModalView(fniContext);
                    break;
                case 4:
                    var bckContext = new EventShopBuyBackGroundCompletionPopUp.Context();
                    bckContext.price = selectPrice;
                    bckContext.shop = this.selectShop;
                    bckContext.onCompletionEvent += this.OnCompletionClick;
                    SingletonComponent<ViewService>.Instance.AddModalView(bckContext);
                    break;
            }
        }

        private void DestroyBuyWindow()
        {
            // Row lists are cleared before the references are dropped. Then every child of the
            // container is destroyed, including the background window.
            if(this.eventShopBuyItem != null)
            {
                this.eventShopBuyItem.DestroyList();
            }
            if (this.eventShopBuyFurniture != null)
            {
                this.eventShopBuyFurniture.DestroyList();
            }
            this.eventShopBuyItem = null;
            this.eventShopBuyFurniture = null;
            this.eventShopBuyBackground = null;
            foreach (Transform n in this.buyItemWindowGameObject.transform)
            {
                Destroy(n.gameObject);
            }
        }

        private void UpdateResource()
        {
            this.battleCoinText.text = SingletonComponent<UserService>.Instance.resource.battleCoin.ToString();
        }

        /// <summary>
        /// Refreshes the coin label and always fetches the current category again, replacing its
        /// cached lineup.
        /// </summary>
        private IEnumerator UpdateWindow()
        {
            this.battleCoinText.text = SingletonComponent<UserService>.Instance.resource.battleCoin.ToString();
            var param = new ArrayList();
            param.Add(this.selectCategory);
            yield return StartCoroutine(CallRequest(eRequestType.GetLineUp, param));
        }

        private IEnumerator ChangeTab(int tabType)
        {
            this.selectCategory = tabType;
            yield return StartCoroutine(this.GetItem());
            // Other tabs are reset after the lineup load; the clicked tab is not touched here.
            for (var n = 2; n < tabList.Length; n++)
            {
                if(tabType != n)
                {
                    this.tabList[n].SetState(false);
                }
            }

        }

        private void PlayVoice()
        {
            var rnd = new System.Random();
            // Next(0, 2) returns 0 or 1, matching the two entries in messags.
            var type = rnd.Next(0, 2);
            SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(10821001L, messags[type].voiceKey);
            this.messageText.text = messags[type].message;
        }

        private void OnClickCloseButton()
        {
            // The close callback runs before the view is removed.
            if (this.context.onCloseEvent != null)
            {
                this.context.onCloseEvent();
            }
            this.RemoveSelf();
        }

        private void OnClickTabButton(bool isButton,int tabType)
        {
            // Acts only when isButton is false. The current windows are torn down first, then the
            // new tab is loaded.
            if(!isButton)
            {
                this.DestroyBuyWindow();
                StartCoroutine(this.ChangeTab(tabType));
            }
        }

        private void onItemChangeClick(Models.Shop shop, Models.Shop.Price price,int itemNum)
        {
            this.selectShop = shop;
            this.selectPrice = price;
            this.selectItemCount = itemNum;
            var context = new EventShopBuyItemCheckPopUp.Context();
            context.price = price;
            context.shop = shop;
            context.itemNum = itemNum;
            context.onCancelEvent += this.onCheckItemCancelClick;
            context.onChangeEvent += this.onCheckItemChangeClick;
            SingletonComponent<ViewService>.Instance.AddModalView(context);
        }

        private void onBackGroundChangeClick(Models.Shop shop, Models.Shop.Price price)
        {
            this.selectShop = shop;
            this.selectPrice = price;

            var context = new EventShopBuyBackGroundCheckPopUp.Context();
            context.price = price;
            context.shop = shop;
            context.onCancelEvent += this.onCheckBackGroundCancelClick;
            context.onChangeEvent += this.onCheckBackGroundChangeClick;
            SingletonComponent<ViewService>.Instance.AddModalView(context);

        }

        private void onCheckItemChangeClick()
        {
            // The price key follows priceType: 1 is magic, 3 is battle_coin, and anything else is
            // money. The value is unit price times count; for example, a price of 50 and a count
            // of 3 sends 150.
            var price = new Dictionary<string, long>();
            var priceType = "money";
            if (this.selectShop.priceType == 1)
            {
                priceType = "magic";
            }
            else if (this.selectShop.priceType == 3)
            {
                priceType = "battle_coin";
            }
            else
            {
                priceType = "money";
            }
            price.Add(priceType, this.selectShop.priceValue * this.selectItemCount);
            var param = new ArrayList();
            param.Add(this.selectShop.itemShopId);
            param.Add(this.selectItemCount);
            param.Add(price);
            StartCoroutine(CallRequest(eRequestType.Buy,param));
        }

        /// <summary>
        /// Cancelling keeps the selection fields and changes nothing else.
        /// </summary>
        private void onCheckItemCancelClick()
        {

        }

        private void onCheckBackGroundChangeClick()
        {
            // Backgrounds are bought one at a time and always priced in battle_coin, whatever the
            // shop's priceType.
            var price = new Dictionary<string, long>();
            price.Add("battle_coin", this.selectShop.priceValue);

            var param = new ArrayList();
            param.Add(this.selectShop.itemShopId);
            param.Add(1);
            param.Add(price);
            StartCoroutine(CallRequest(eRequestType.Buy, param));
        }

        private void onCheckBackGroundCancelClick()
        {

        }

        private void OnCompletionClick()
        {
            // Fetches the lineup again after a purchase so the list and coin label reflect it.
            StartCoroutine(this.UpdateWindow());
        }


        private void OnCompletionBuyMagic()
        {
            // Refreshes only the coin label, without fetching the lineup again.
            this.UpdateResource();
        }

        private void OnMainCharaClickButton()
        {
            // Tapping the character plays a new random line.
            this.PlayVoice();
        }
    }
}
