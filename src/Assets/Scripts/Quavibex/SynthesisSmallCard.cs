/*
 * Shows a card's icon and job badge for the synthesis screen. Setup stores the card, loads its
 * sprite through the asset bundle service, then rebuilds the job icon under jobIconBase. The icon
 * prefab is picked from the job rank and from whether law or chaos is positive, with law checked
 * first.
 */
using UnityEngine;
using UnityEngine.UI;

using Quavibex;
using Quavibex.Models;

namespace Quavibex
{
	public class SynthesisSmallCard : MonoBehaviour
	{
		[SerializeField] Image cardImage = null;	// カード絵
		[SerializeField] GameObject jobIconBase = null;	// 職業アイコンの親
		[SerializeField] JobSeniorHolyIcon jobSeniorHolyIconPrefab = null;	// 上級秩序職アイコン
		[SerializeField] JobSeniorDarkIcon jobSeniorDarkIconPrefab = null;	// 上級混沌職アイコン
		[SerializeField] JobBasisIcon jobBasisIconPrefab = null;	// 基礎職アイコン

		Card m_cardInfo = null;	// カードマスタ情報

		// カード情報セットアップ
		public void Setup(Card card)
		{
			m_cardInfo = card;
			cardImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetCardIconSPath(card.cardId), BundleCacheLevel.MIN, false);
			// SetJobIcon reads m_cardInfo, so the assignment above must come first.
			SetJobIcon();
		}

		// 職業アイコン設置
		private void SetJobIcon()
		{
			// 職業アイコンを全部消す
			foreach(Transform child in jobIconBase.transform)
			{
				// Destroy takes effect at the end of the frame, so old icons briefly coexist with
				// the new one.
				GameObject.Destroy(child.gameObject);
			}

			// 基礎職
			if(m_cardInfo.jobRank == (int)Quavibex.JOB_RANK_TYPE.BASIS)
			{
				// Basis cards always get an icon. A card with both law and chaos positive shows
				// only law points, and one with neither shows no points.
				JobBasisIcon prefab = GameObject.Instantiate<JobBasisIcon>(jobBasisIconPrefab);
				prefab.transform.SetParent(jobIconBase.transform);
				// SetParent keeps the world transform by default, so local position and scale are
				// reset to sit exactly on the parent.
				prefab.transform.localPosition = Vector3.zero;
				prefab.transform.localScale = Vector3.one;
				prefab.ChangeTexture(m_cardInfo.jobId.ToString());

				// 秩序所持ポイント
				if(0 < m_cardInfo.law)
				{
					prefab.SetHolyNum(m_cardInfo.law, m_cardInfo.maxLaw);
				}
				// 混沌所持ポイント
				else if(0 < m_cardInfo.chaos)
				{
					prefab.SetDarkNum(m_cardInfo.chaos, m_cardInfo.maxChaos);
				}
			}
			// 上級職
			else if(m_cardInfo.jobRank == (int)Quavibex.JOB_RANK_TYPE.SENIOR)
			{
				// 上級秩序職
				if(0 < m_cardInfo.law)
				{
					// A senior card with neither law nor chaos positive, or any other rank, gets
					// no icon.
					JobSeniorHolyIcon prefab = GameObject.Instantiate<JobSeniorHolyIcon>(jobSeniorHolyIconPrefab);
					prefab.transform.SetParent(jobIconBase.transform);
					prefab.transform.localPosition = Vector3.zero;
					prefab.transform.localScale = Vector3.one;
					prefab.ChangeTexture(m_cardInfo.jobId.ToString());
				}
				// 上級混沌職
				else if(0 < m_cardInfo.chaos)
				{
					JobSeniorDarkIcon prefab = GameObject.Instantiate<JobSeniorDarkIcon>(jobSeniorDarkIconPrefab);
					prefab.transform.SetParent(jobIconBase.transform);
					prefab.transform.localPosition = Vector3.zero;
					prefab.transform.localScale = Vector3.one;
					prefab.ChangeTexture(m_cardInfo.jobId.ToString());
				}
			}
		}
	}
}
