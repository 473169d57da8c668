/*
 * One button in the weekly part list. setup loads the part's icon and adds a status badge for new
 * or ranked parts. Hovering shows a flower highlight, and a click raises onClickEvent with the
 * part stored by setup. The isOverButton flag keeps enter and exit paired, and on devices where
 * IsSP() is true a pointer release also clears the highlight.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;
using Quavibex;
using Quavibex.Models;

namespace Quavibex
{
    public class WeekPartButton : MonoBehaviour, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        private static class Constants
        {
            //ステータスタイプ クリア
            public const int STATUS_TYPE_CLEAR      = 0;
            //ステータスタイプ プレイ中
            public const int STATUS_TYPE_PLAYING    = 1;
            //ステータスタイプ 新規プレイ可能
            public const int STATUS_TYPE_NEW        = 2;

            //遊べないステージタイプ
            public const int TYPE_NO_OPEN_QUEST     = 1;
        }

        //ボタンイメージ
        [SerializeField]
        private Button button;

        //ランクオブジェクト
        [SerializeField]
        private GameObject  statusObject;

        //ランクプレファブ
        [SerializeField]
        private BadgeLwf    statusPrefab;

        //選択の花のオブジェクト
        [SerializeField]
        private GameObject  selectObject;

        //ポインターが上に乗っているかどうか
        private bool isOverButton;

        //コードちゃん
        private QuestPart info;

        public event Action<QuestPart>   onClickEvent;

        void Start()
        {
            this.isOverButton = false;
            this.button.OnClickAsObservable()
                .Subscribe(_ => {
                    this.OnClick();
                });
        }

        /// <summary>
        /// ウィークパートボタンのコードセットアップ
        /// </summary>
        /// <param name="info">情報.</param>
        public void setup(QuestPart info)
        {
            this.info = info;
            // partId is parsed as an integer to build the icon path, so it must be numeric. The
            // sprite is loaded through AssetBundleService.
            this.button.image.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetWeekPartButtonIconPath(int.Parse(this.info.partId)), BundleCacheLevel.MIN, false);

            //新規ランク判定
            if(this.info.isNew == true)
            {
                // A new part gets the "new" badge whatever its rank value.
                this.statusObject.gameObject.SetActive(true);

                var status = Instantiate(this.statusPrefab);
                status.transform.SetParent(this.statusObject.transform, false);
                status.ChangeAnimation("new");
            }
            else
            {
                //ランクを判定する
                switch (this.info.rank)
                {
                    //ランクなし
                    case 0:
                        // Rank 0 hides the badge holder, 1 plays "success" and 2 plays "great".
                        // Any other rank adds no badge and leaves the holder's active state
                        // unchanged.
                        this.statusObject.gameObject.SetActive(false);
                        break;

                    //ランク梅登録
                    case 1:
                        {
                            this.statusObject.gameObject.SetActive(true);

                            var status = Instantiate(this.statusPrefab);
                            status.transform.SetParent(this.statusObject.transform, false);
                            status.ChangeAnimation("success");
                        }
                        break;

                    //ランク竹登録
                    case 2:
                        {
                            this.statusObject.gameObject.SetActive(true);

                            var status = Instantiate(this.statusPrefab);
                            status.transform.SetParent(this.statusObject.transform, false);
                            status.ChangeAnimation("great");
                        }
                        break;
                }
            }
        }

        private void  OnClick()
        {
            this.onClickEvent(this.info);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Repeated enter events are ignored until an exit arrives, so the flower is switched
            // on once per hover.
            if (this.isOverButton)
            {
                return;
            }

            this.selectObject.SetActive(true);
            this.isOverButton = true;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (!this.isOverButton)
            {
                return;
            }

            this.selectObject.SetActive(false);
            this.isOverButton = false;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // Where IsSP() is true, lifting the pointer hides the flower the same way exit does.
            // Elsewhere, only exit hides it.
            if (!ConfigService.Instance.General.IsSP())
            {
                //SP以外では何もしない
                return;
            }

            if (!this.isOverButton)
            {
                return;
            }

            this.selectObject.SetActive(false);
            this.isOverButton = false;
        }
    }
}
