/*
 * Shows one piece of equipment as a clickable icon with its sprite and name, plus an
 * attack-attribute icon for weapons, and forwards clicks and hovers to callbacks the owner
 * registers. Awake hides all three frames and routes button clicks to OnClickButton. Setup stores
 * the Equipments that every callback receives. SetActiveSelfFrame also acts as a lock: while the
 * self frame shows, the button is disabled, and both pointer handlers then return early, so hover
 * callbacks stop as well.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UnityEngine.EventSystems;

namespace Quavibex
{
using Models;

using AA = AllUnitComponet;

/// <summary>
/// 装備品アイコンの管理クラス
/// </summary>
public class FormationEquipmentsIcon : MonoBehaviour,IPointerEnterHandler, IPointerExitHandler{

	[SerializeField]
	private Text nameText;	// 名前表示のテキスト

	[SerializeField]
	private GameObject selfFrame;	// 自身の武器のフレーム表示用オブジェクト

	[SerializeField]
	private GameObject otherFrame;	// 他の武器のフレーム表示用オブジェクト

	[SerializeField]
	private GameObject mouseOverFrame;	// マウスオーバー時のフレーム表示用オブジェクト

	[SerializeField]
	private Image iconImage;	// アイコンの画像データ

	[SerializeField]
	private Button iconButton;	// アイコンの押下判定用オブジェクト

    [SerializeField]
    private GameObject attributeIconBase;   // 補正値アイコンを置く親

    [SerializeField]
    private AttributeIcon attributeIconPrefab;  // 補正値アイコンのプレハブ

	/// <summary>
	/// Click callback set through SetEventClick; while it is null, clicks do nothing.
	/// </summary>
	private System.Action<Equipments> m_eventClick;

	private System.Action<Equipments> m_eventMouseOver;

	private System.Action m_eventMouseOut;

    private Equipments m_equipmentsInfo;    // 装備品情報


	private void Awake()
    {
		selfFrame.SetActive (false);
		otherFrame.SetActive (false);
		mouseOverFrame.SetActive (false);

		iconButton.OnClickAsObservable ().Subscribe (_ => {
			OnClickButton();
		});
	}

    /// <summary>
    /// アイコンをセットアップ
    /// </summary>
    /// <param name="equipmentsInfo">装備品情報</param>
    public void Setup(Equipments equipmentsInfo)
    {
        m_equipmentsInfo = equipmentsInfo;

		// The sprite is loaded through the asset bundle service by the equipment's icon id cast to
		// int.
		iconImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(Quavibex.ImageHelper.GetEquipmentIconPath((int)equipmentsInfo.iconId));

		// 名前の作成
		nameText.text = m_equipmentsInfo.equipmentName;

		// Only weapons get an attribute icon; every other part type hides the attribute base.
		if(m_equipmentsInfo.partType == Equipments.Constants.PartTypeWeapon) {

			// 武器の場合は能力情報をセットアップする
			var data = AA.GetEquipmentsAttackAttribute (equipmentsInfo);

			if (data.type != AA.eAttributeType.TypeNone) {
				// タイプがNONEでない場合のみ表示
				attributeIconBase.SetActive(true);
				// attributeIconBase is activated first, so an icon that an earlier Setup hid shows
				// its attribute again.
				AttributeIcon obj = Instantiate(attributeIconPrefab);
				obj.transform.SetParent(attributeIconBase.transform, false);
				obj.ChangeTexture( AA.GetAttributeIconName( data.type ) );
			} else {
				attributeIconBase.SetActive (false);
			}

		} else {
			attributeIconBase.SetActive (false);
		}
    }

	/// <summary>
	/// 自身の持ち装備であるフレームの表示制御
	/// </summary>
	/// <param name="active">true表示</param>
	public void SetActiveSelfFrame(bool active) {
		selfFrame.SetActive (active);
		// Disabling the Button component blocks clicks and, through the enabled checks in
		// OnPointerEnter and OnPointerExit, hover callbacks as well.
		if (active) {
			iconButton.enabled = false;
		} else {
			iconButton.enabled = true;
		}
	}

	/// <summary>
	/// 別の専用キャラクターが装備しているフレームの表示制御
	/// </summary>
	/// <param name="active">true表示</param>
	public void SetActiveOtherFrame(bool active) {
		otherFrame.SetActive (active);
	}

	/// <summary>
	/// マウスオーバー時のフレーム表示の制御
	/// </summary>
	/// <param name="active">true表示</param>
	public void SetActiveMouseOverFrame(bool active) {
		mouseOverFrame.SetActive (active);
	}

	/// <summary>
	/// 装備品情報を返す
	/// </summary>
	/// <returns>装備品情報</returns>
	public Equipments GetEquipmentsInfo() {
		return m_equipmentsInfo;
	}


	/// <summary>
	/// ゲームオブジェクトを返す
	/// </summary>
	/// <returns>ゲームオブジェクト</returns>
	public GameObject GetGameObject() {
		return gameObject;
	}

	public void SetEventClick(System.Action<Equipments> eventClick) {
		m_eventClick = eventClick;
	}

	public void SetEventMouseOver(System.Action<Equipments> eventMouseOver) {
		m_eventMouseOver = eventMouseOver;
	}

	public void SetEventMouseOut(System.Action eventMouseOut) {
		m_eventMouseOut = eventMouseOut;
	}

	/// <summary>
	/// クリック時のイベント呼び出し
	/// </summary>
	private void OnClickButton() {
		if (m_eventClick != null) {
			m_eventClick (m_equipmentsInfo);
		}
	}

	public void OnPointerEnter (PointerEventData eventData)
	{
		// The button's enabled flag is the gate, so an icon marked as the unit's own equipment
		// gives no hover callback.
		if (iconButton.enabled == false) {
			return;
		}

		if (m_eventMouseOver != null) {
			m_eventMouseOver (m_equipmentsInfo);
		}
	}

	public void OnPointerExit (PointerEventData eventData)
	{
		// If the button is disabled while the pointer is over the icon, the mouse-out callback for
		// that exit is skipped.
		if (iconButton.enabled == false) {
			return;
		}

		if (m_eventMouseOut != null) {
			m_eventMouseOut ();
		}
	}
}
}
