/*
 * Shows a paged list of skills, five per page. OnViewDidLoad takes the skill list from the view
 * context and calls Initialized, which wires up the pager, back button and flick handler, computes
 * the page count and builds page 1. Each page change rebuilds the whole list through CreateList,
 * and both pager directions wrap around at the ends.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Quavibex.Models;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class GachaSkillListView : ViewBase
    {
        const int CONTENT_COUNT = 5;
        [SerializeField] private GachaSkillColumn _gachaSkillColumnPrefab;

        [SerializeField] private GameObject _skillList; //描画先
        [SerializeField] private Text _pagerNumText;    // ページャ テキスト
        [SerializeField] private Text _pagerMaxNumText;    // ページャ 最終ページテキスト
        [SerializeField] private Button _pagerLeftButton; //戻るボタン
        [SerializeField] private Button _pagerRightButton; //進むボタン
        [SerializeField] private Button _backButton;    // 戻るボタン

        private int _pageNum;  //現在ページ数
        private int _maxPageNum;  //最大ページ数

        List<Skill> skillModelList;   //スキルリスト.

        public class Context : ViewContext
        {
            public List<Skill> SkillModelList;
        }

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {

            Context context = viewLoadEvent.GetContext<Context>();
            skillModelList = context.SkillModelList;

            Initialized();
            yield break;
        }

        //初期化.
        void Initialized()
        {
            //ボタンイベント登録
            _pagerLeftButton.OnClickAsObservable().Subscribe(_ => OnClickPagerLeftButton());
            _pagerRightButton.OnClickAsObservable().Subscribe(_ => OnClickPagerRightButton());
            _backButton.OnClickAsObservable().Subscribe(_ => OnClickBackButton());

            _pageNum = 1;  //現在ページ数
            // The page count is the ceiling of count divided by five. For example, 12 skills give
            // 12 / 5 = 2 with remainder 2, so 3 pages. An empty list gives 0 pages, while page 1
            // is still shown with no rows.
            _maxPageNum = skillModelList.Count() / CONTENT_COUNT;   //最大ページ数
            if (skillModelList.Count() % CONTENT_COUNT > 0)
            {
                _maxPageNum++;
            }

            CreateList();

            _skillList.GetComponent<FlickHandler>().SetLister(OnFlick);
        }

        /// <summary>
        /// スキル一覧を作成
        /// </summary>
        void CreateList()
        {
            //リストを全て破棄
            foreach (Transform child in _skillList.transform)
            {
                // Unity's Destroy takes effect at the end of the frame, so removing children while
                // iterating over the transform does not disturb the loop.
                Destroy(child.gameObject);
            }
            //5個取り出す
            skillModelList.Skip(CONTENT_COUNT * (_pageNum - 1)).Take(CONTENT_COUNT).ToList().ForEach(skillModel =>
            {
                // カラム生成.
                var column = Instantiate(_gachaSkillColumnPrefab);
                column.transform.SetParent(_skillList.transform, false);
                column.SetUp(skillModel);
            });
            _pagerNumText.text = _pageNum.ToString();
            _pagerMaxNumText.text = _maxPageNum.ToString(); // 最大ページ数セット
        }

        //ボタン押下（ページャ 左）.
        void OnClickPagerLeftButton()
        {
            if (1 < _pageNum)
            {
                _pageNum--;
            }
            else
            {
                // Going left from page 1 wraps around to the last page.
                _pageNum = _maxPageNum;
            }
            CreateList();
        }
        //ボタン押下（ページャ 右）.
        void OnClickPagerRightButton()
        {
            if (_pageNum < _maxPageNum)
            {
                _pageNum++;
            }
            else
            {
                // Going right from the last page wraps back to page 1.
                _pageNum = 1;
            }

            CreateList();
        }
        //ボタン押下時（戻る）.
        void OnClickBackButton()
        {
            // The view removes itself first, and then the tutorial service is told that this
            // checkpoint was reached.
            RemoveSelf();
            SingletonComponent<TutorialService>.Instance.OnCheckPoint();
        }

        //フリック通知.
        private void OnFlick(FlickHandler.Param param)
        {
            // A leftward flick, checked with threshold argument 30, moves to the next page like
            // the right button, and a rightward flick moves to the previous page.
            if (FlickHandler.isLeft(param, 30))
            {
                OnClickPagerRightButton();
            }
            if (FlickHandler.isRight(param, 30))
            {
                OnClickPagerLeftButton();
            }
        }
    }
}
