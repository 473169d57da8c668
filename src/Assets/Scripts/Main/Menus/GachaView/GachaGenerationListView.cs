/*
 * Paged list of the cards a gacha can produce, filtered to one generation chosen by the Context
 * flag. OnViewDidLoad sets the title and explanation and waits on an RPC for the discharge list,
 * using the tutorial variant while TutorialService.already is true. It then sorts and splits the
 * entries by generation before calling Initialized. Initialized wires the back and pager buttons
 * and the flick handler, shows page 1 and computes the page count. Each page change destroys the
 * current entries and instantiates up to eight new ones, and paging wraps at both ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UniRx;


using UnityEngine.UI;

namespace Quavibex
{
/// <summary>
/// 世代の人名簿ビュー
/// </summary>
public class GachaGenerationListView : ViewBase 
{
    public class Context : ViewContext
    {
        public bool isGeneration2;
    }

    private static class Constants
    {
        /// <summary>
        /// Eight entries per page, so 17 entries give 3 pages of 8, 8 and 1.
        /// </summary>
        public const int PageCardNum = 8;   // 1ページに表示すカードの数
    };

    /// <summary>
    /// Chooses which of the two name lists drives the page count and rendering; it is set once from
    /// the Context.
    /// </summary>
    private bool isGeneration2;     // 神代か？

    [SerializeField]
    private UnityEngine.UI.Text titleText;              // タイトルテキスト

    [SerializeField]
    private UnityEngine.UI.Text explainText;            // 説明テキスト

    [SerializeField]
    private GameObject generationList;                  // 人名簿一覧のビュー

    [SerializeField]
    private UnityEngine.UI.Button backButton;           // 戻るボタン

    [SerializeField]
    private UnityEngine.UI.Button pagerLeftButton;      // ページャの左ボタン

    [SerializeField]
    private UnityEngine.UI.Button pagerRightButton;     // ページャの右ボタン

    [SerializeField]
    private UnityEngine.UI.Text pageText;               // 現在のページ表示

    [SerializeField]
    private UnityEngine.UI.Text maxPageText;               // 最大ページ数

    [SerializeField]
    private GameObject nameTextPrefab;

    [SerializeField]
    private GenerationListName generationListNamePrefab;

    /// <summary>
    /// Both lists are rebuilt from scratch on each OnGetDischargeList call.
    /// </summary>
    List<JsonDictionary> m_nameListGeneration2;    // 神代名前一覧

    List<JsonDictionary> m_nameListGeneration3;    // 桜代名前一覧

    private int m_pageNum;          // 現在のページ数
    private int m_maxPageNum;       // 最大ページ数

	public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
    {
        var context = viewLoadEvent.GetContext<Context>();

        isGeneration2 = context.isGeneration2;

        titleText.text = ((isGeneration2) ? "神代" : "桜代")  + "鶺鴒台の英傑";

        explainText.text = "「" + ((isGeneration2) ? "神代" : "桜代") + "の鶺鴒台」から生まれる" + ((isGeneration2) ? "桜代" : "双代") + "英傑一覧となります。";

        RpcService rpc = SingletonComponent<RpcService>.Instance;
        // CallWait fills this response object, and its result is read only after the yield
        // returns.
        RpcService.Response responce = rpc.ObtainResponse();

        if (SingletonComponent<TutorialService>.Instance.already)
        {
            // チュートリアル用の一覧を取得
            yield return rpc.CallWait(Commands.Tutorial.GetDischargeList(), responce);
        }
        else
        {
            // 通常時
            yield return rpc.CallWait(Commands.Gacha.GetDischargeList(), responce);
        }

        // The lists must be built before Initialized, which computes the page count from them.
        OnGetDischargeList(responce.result);

        Initialized();

        yield break;
    }

    /// <summary>
    /// 人名簿一覧を取得
    /// </summary>
    /// <param name="result">一覧情報</param>
    private void OnGetDischargeList(JsonObject result)
    {
        m_nameListGeneration2 = new List<JsonDictionary>();
        m_nameListGeneration3 = new List<JsonDictionary>();

        // カードid順に並び変えてから世代別に分ける

        JsonCollection jsonObject = result.collection;
        ((IEnumerable<JsonObject>)jsonObject).OrderBy(j => (string)((JsonDictionary)j).GetValue("card_id", "1")).ToList().ForEach(delegate (JsonObject dictionary)
        {
            var workDictionary = (JsonDictionary)dictionary;

            // A missing generation defaults to 0. Entries whose generation is neither GENERATION_2
            // nor GENERATION_3 go into neither list.
            long generation = (long)workDictionary.GetValue("generation", (long)0);
            if (generation == (long)Const.CardGeneration.GENERATION_2)
            {
                m_nameListGeneration2.Add(workDictionary);
            }
            else if (generation == (long)Const.CardGeneration.GENERATION_3)
            {
                m_nameListGeneration3.Add(workDictionary);
            }
        });
    }

    private void Initialized()
    {
        backButton.OnClickAsObservable().Subscribe(_ =>
        {
            OnClickBackButton();
        });

        pagerLeftButton.OnClickAsObservable().Subscribe(_ =>
        {
            OnClickPagerLeftButton();
        });

        pagerRightButton.OnClickAsObservable().Subscribe(_ =>
        {
            OnClickPagerRightButton();
        });

        m_pageNum = 1;
        pageText.text = m_pageNum.ToString();

        //　名前一覧を作成
        MakeNameListGenerationCommon();

        if (isGeneration2)
        {
            // Page count rounds up. An empty list gives 0 pages while the page text still reads 1.
            m_maxPageNum = (int)System.Math.Ceiling((double)m_nameListGeneration2.Count / (double)Constants.PageCardNum);
        }
        else
        {
            m_maxPageNum = (int)System.Math.Ceiling((double)m_nameListGeneration3.Count / (double)Constants.PageCardNum);
        }
        maxPageText.text = m_maxPageNum.ToString();

        // フリック一覧を登録
        generationList.GetComponent<FlickHandler>().SetLister(OnFlick);

    }

    /// <summary>
    /// 名前一覧を作成
    /// </summary>
    private void MakeNameListGenerationCommon()
    {
        if (isGeneration2)
        {
            MakeNameListGeneration2();
        }
        else
        {
            MakeNameListGeneration3();
        }
    }

    /// <summary>
    /// 名前一覧を作成(神代)
    /// </summary>
    private void MakeNameListGeneration2()
    {
        // 表示を一度クリア
        foreach (Transform child in generationList.transform)
        {
            // Destroy takes effect at the end of the frame, so the old entries are still children
            // while the new ones are added.
            Destroy(child.gameObject);
        }

        // Page p covers indices 8(p-1) to 8p-1. For example, page 3 of 17 entries starts at 16 and
        // breaks after one entry.
        for (int i = Constants.PageCardNum * (m_pageNum - 1); i < (Constants.PageCardNum * (m_pageNum - 1)) + Constants.PageCardNum; i++)
        {
            if (m_nameListGeneration2.Count <= i)
            {
                // 最大値を超えていた場合ループから抜ける
                break;
            }
            GenerationListName obj = Instantiate(generationListNamePrefab);
            obj.gameObject.transform.SetParent(generationList.transform, false);

            obj.Setup(m_nameListGeneration2[i]);
        }
    }

    /// <summary>
    /// 名前一覧を作成(桜代)
    /// </summary>
    private void MakeNameListGeneration3()
    {
        // 表示を一度クリア
        foreach (Transform child in generationList.transform)
        {
            Destroy(child.gameObject);
        }

        // Same paging arithmetic as the GENERATION_2 list, applied to the other list.
        for (int i = Constants.PageCardNum * (m_pageNum - 1); i < (Constants.PageCardNum * (m_pageNum - 1)) + Constants.PageCardNum; i++)
        {
            if (m_nameListGeneration3.Count <= i)
            {
                // 最大値を超えていた場合ループから抜ける
                break;
            }
            GenerationListName obj = Instantiate(generationListNamePrefab);
            obj.gameObject.transform.SetParent(generationList.transform, false);

            obj.Setup(m_nameListGeneration3[i]);
        }
    }


    /// <summary>
    /// ×ボタンを押した時
    /// </summary>
    private void OnClickBackButton()
    {
        RemoveSelf();
        // The tutorial checkpoint is reported after the view has requested its own removal.
        SingletonComponent<TutorialService>.Instance.OnCheckPoint();
    }

    /// <summary>
    /// ページャの左側ボタンを押した時
    /// </summary>
    private void OnClickPagerLeftButton()
    {
        // Going left from page 1 wraps to the last page.
        if (1 < m_pageNum)
        {
            m_pageNum--;
        }
        else
        {
            m_pageNum = m_maxPageNum;
        }

        pageText.text = m_pageNum.ToString();

        MakeNameListGenerationCommon();
    }

    /// <summary>
    /// ページャの右側ボタンを押した時
    /// </summary>
    private void OnClickPagerRightButton()
    {
        // Going right from the last page wraps to page 1; with 3 pages, 3 goes to 1.
        if (m_pageNum < m_maxPageNum)
        {
            m_pageNum++;
        }
        else
        {
            m_pageNum = 1;
        }

        pageText.text = m_pageNum.ToString();

        MakeNameListGenerationCommon();

        // Only the right pager, which a left flick also calls, reports a tutorial checkpoint; the
        // left pager does not.
        SingletonComponent<TutorialService>.Instance.OnCheckPoint();
    }

    /// <summary>
    /// カード一覧をフリックした時
    /// </summary>
    /// <param name="param">フリック時の情報</param>
    private void OnFlick(FlickHandler.Param param)
    {
        // A left flick advances to the next page and a right flick goes back.
        if (FlickHandler.isLeft(param))
        {
            OnClickPagerRightButton();
        }
        if (FlickHandler.isRight(param))
        {
            OnClickPagerLeftButton();
        }
    }

}
}
