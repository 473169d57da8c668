using System.Reflection;

namespace Quavibex.Commands
{
	/// <summary>工房</summary>
	public class Facility : Command
	{
		#region 共通

		/// <summary>
		/// 工房系全般見積り
		/// </summary>
		/// <param name="assumedResource">アイテム見積りオブジェクト</param>
		public static RpcCommand EstimateMagic(object assumedResource)
		{
			// assumedResource is an untyped estimate object and is forwarded as is.
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), assumedResource);
		}

		/// <summary>
		/// 工房系共通 即完了見積り
		/// </summary>
		/// <param name="skipType">スキップ種類</param>
		/// <param name="restTime">残り時間</param>
		public static RpcCommand EstimateSkipMagic(int skipType, int restTime)
		{
			// skipType and restTime are plain ints, and no range is checked here.
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), skipType, restTime);
		}

		/// <summary>
		/// 工房系スキップ必要魔力取得
		/// </summary>
		/// <param name="buildingId">所属工房</param>
		/// <param name="purchaseType">購入タイプ</param>
		public static RpcCommand GetMagicPrice(string buildingId, int purchaseType)
		{
			// The price lookup uses the retryable generator, like the other read-only fetches in
			// this class.
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod(), buildingId, purchaseType);
		}

		#endregion

		#region "工房(建物)"

		/// <summary>
		/// 工房取得
		/// </summary>
		/// <param name="buildingId">工房ID(all:全件)</param>
		public static RpcCommand GetBuilding(string buildingId)
		{
			// Per the doc comment, buildingId "all" requests every building. GetAllBuildings below
			// is the form without arguments.
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod(), buildingId);
		}
		
		/// <summary>
		/// 全件工房取得
		/// </summary>
		public static RpcCommand GetAllBuildings()
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod());
		}

		/// <summary>
		/// 工房系アップグレード開始
		/// </summary>
		/// <param name="buildingId">所属工房</param>
		/// <param name="level">アップグレードレベル</param>
		public static RpcCommand UpgradeBuilding(string buildingId, int level)
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), buildingId, level);
		}

		/// <summary>
		/// 工房系アップグレード開始(魔力版)
		/// </summary>
		/// <param name="buildingId">所属工房</param>
		/// <param name="level">アップグレードレベル</param>
		public static RpcCommand UpgradeBuildingMagic(string buildingId, int level, object assumedResource, int needMagic)
		{
			// The magic variant sends the same two leading arguments as UpgradeBuilding, then
			// assumedResource and needMagic.
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), buildingId, level, assumedResource, needMagic);
		}

		/// <summary>
		/// 工房系アップグレード完了
		/// </summary>
		/// <param name="buildingId">所属工房</param>
		public static RpcCommand CompleteUpgrade(string buildingId)
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), buildingId);
		}

		/// <summary>
		/// ユーザーの手持ちカード（キャラ・指輪）から指定したカードを指定した工房に配属させる
		/// </summary>
		/// <param name="buildingId">工房ID</param>
		/// <param name="cardSeqId">カードのシーケンスID</param>
		/// <param name="targetCardSeqId">ショートカットから操作した場合は入れ替え対象のカードのシーケンスID</param>
		/// <returns></returns>
		public static RpcCommand Assign(string buildingId, long cardSeqId, long targetCardSeqId = -1)
		{
			RpcCommand command;
			// targetCardSeqId defaults to -1, meaning there is no swap target. Any value of 0 or
			// more sends three arguments. A value of -1 or lower sends only buildingId and
			// cardSeqId, so the target is left out rather than sent as -1. Example: Assign("b", 5)
			// sends two values, while Assign("b", 5, 0) sends three because 0 passes the test.
			if (targetCardSeqId > -1)
			{
				// This is the shortcut path, where the doc comment says the target card is swapped
				// for cardSeqId.
				command = GenerateCommandAuto(MethodBase.GetCurrentMethod(), buildingId, cardSeqId, targetCardSeqId);
			}
			else
			{
				// This is the default path, and no target value is sent at all.
				command = GenerateCommandAuto(MethodBase.GetCurrentMethod(), buildingId, cardSeqId);
			}

			return command;
		}

		/// <summary>
		/// ユーザーの手持ちカード（キャラ・指輪）から指定したカードを工房から外す。
		/// </summary>
		/// <param name="buildingId">工房ID</param>
		/// <param name="cardSeqId">カードのシーケンスID</param>
		/// <returns></returns>
		public static RpcCommand Unassign(string buildingId, long cardSeqId)
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), buildingId, cardSeqId);
		}

		/// <summary>
		/// 工房の配属されたカードを外す。
		/// </summary>
		/// <param name="buildingId">工房ID</param>
		/// <returns></returns>
		public static RpcCommand UnassignAll(string buildingId)
		{
			// UnassignAll uses the retryable generator, unlike Unassign above.
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod(), buildingId);
		}

		/// <summary>
		/// 工房に配属できる人数を増やす
		/// </summary>
		/// <returns></returns>
		public static RpcCommand ExpandAssign(string buildingId, int capacity)
		{
			// capacity is forwarded as given, with no check.
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), buildingId, capacity);
		}

		/// <summary>
		/// 工房系スキップ
		/// </summary>
		/// <param name="building_id"></param>
		/// <param name="need_magic">必要魔力</param>
		public static RpcCommand SkipWait(string building_id, int need_magic)
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), building_id, need_magic);
		}

		/// <summary>
		/// 工房系開始防衛
		/// </summary>
		/// <param name="building_id">工房ID</param>
		/// <param name="card_seq_ids">キャラカードのシーケンスID</param>
		public static RpcCommand StartGuard(string building_id, long[] card_seq_ids)
		{
			// card_seq_ids goes out as a single array argument, and a null or empty array is
			// forwarded without a check.
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), building_id, card_seq_ids);
		}

		/// <summary>
		/// 工房系防衛スキップ
		/// </summary>
		/// <param name="building_id">工房ID</param>
		/// <param name="need_magic">必要魔力</param>
		public static RpcCommand SkipWaitGuard(string building_id, int need_magic)
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), building_id, need_magic);
		}

		/// <summary>
		/// 工房系防衛強制完了
		/// </summary>
		/// <param name="building_id">工房ID</param>
		public static RpcCommand StopGuard(string building_id)
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), building_id);
		}

		/// <summary>
		/// 工房系防衛完了
		/// </summary>
		/// <param name="building_id">工房ID</param>
		public static RpcCommand CompleteGuard(string building_id)
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), building_id);
		}

		#endregion

		#region "神秘の泉(合成)"

		/// <summary>
		/// 生産物一覧取得
		/// </summary>
		/// <param name="part">"s":消費型,"i":テンプレ武具（剣、盾、兜、鎧）</param>
		public static RpcCommand GetProducts(string part)
		{
			// part is a free string. Per the doc comment, "s" and "i" select the list, but other
			// values are not rejected here.
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), part);
		}

		/// <summary>
		/// 全件生産アイテムレシピ取得
		/// 神秘の泉(合成)
		/// </summary>
		public static RpcCommand GetAllRecipes()
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod());
		}

		/// <summary>
		/// 神秘の泉(刻印)トップ
		/// 刻印一覧
		/// や
		/// ルシファーの呪い個数
		/// </summary>
		/// <returns></returns>
		public static RpcCommand GetRunes()
		{
			// Per its doc comment, this is the rune top fetch. It takes no arguments and is
			// retryable.
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod());
		}

		/// <summary>
		/// 刻印(神秘の泉(刻印))で使用するアイテムの情報取得
		/// 所有状態など
		/// </summary>
		/// <param name="equipment_seq_id">武器指定</param>
		/// <returns></returns>
		public static RpcCommand GetRunesResource(long equipment_seq_id)
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod(), equipment_seq_id);
		}

		/// <summary>
		/// ユーザーの手持ちアイテムから指定したアイテムを合成する
		/// </summary>
		/// <param name="product_id"></param>
		/// <param name="assumed_resource"></param>
		/// <returns></returns>
		public static RpcCommand Produce(string product_id, object assumed_resource)
		{
			// The plain form carries only product_id and assumed_resource. ProduceMagic below adds
			// need_magic last.
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), product_id, assumed_resource);
		}
        
		/// <summary>
		/// マジック支払いによってユーザーの手持ちアイテムから指定したアイテムを合成する
		/// </summary>
		/// <param name="product_id"></param>
		/// <param name="assumed_resource"></param>
		/// <param name="need_magic">必要なマジック</param>
		/// <returns></returns>
		public static RpcCommand ProduceMagic(string product_id, object assumed_resource, int need_magic)
		{
			// Each magic variant in this class appends need_magic after the same leading arguments
			// as its plain form.
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), product_id, assumed_resource, need_magic);
		}

		/// <summary>
		/// 武器に刻印を設定する
		/// </summary>
		/// <param name="equipment_seq_id">武器</param>
		/// <param name="mark_seq_id">刻印</param>
		/// <param name="assumed_resource">アイテム見積結果情報</param>
		/// <returns></returns>
		public static RpcCommand SetRune(string equipment_seq_id, string mark_seq_id, object assumed_resource)
		{
			// The sequence IDs are strings here, while GetRunesResource takes equipment_seq_id as
			// a long.
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), equipment_seq_id, mark_seq_id, assumed_resource);
		}

		/// <summary>
		/// マジック支払いによって武器に刻印を設定する
		/// </summary>
		/// <param name="equipment_seq_id">武器</param>
		/// <param name="mark_seq_id">刻印</param>
		/// <param name="assumed_resource">アイテム見積結果情報</param>
		/// <param name="need_magic">必要なマジック</param>
		/// <returns></returns>
		public static RpcCommand SetRuneMagic(string equipment_seq_id, string mark_seq_id, object assumed_resource, int need_magic)
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), equipment_seq_id, mark_seq_id, assumed_resource, need_magic);
		}

		/// <summary>
		/// 面神にスキルを設定する
		/// </summary>
		/// <param name="strategy_id">面神ID</param>
		/// <param name="command_id1">スキルID1</param>
		/// <param name="command_id2">スキルID2</param>
		/// <returns></returns>
		public static RpcCommand SetStrategy(string strategy_id, string command_id1, string command_id2)
		{
			// Both skill IDs are always sent, and a null one is forwarded as is.
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), strategy_id, command_id1, command_id2);
		}

		/// <summary>
		/// 面神の一覧取得
		/// </summary>
		/// <returns></returns>
		public static RpcCommand GetStrategies()
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod());
		}
		
		/// <summary>
		/// 面神の追加
		/// </summary>
		/// <returns></returns>
		public static RpcCommand AddStrategy(string strategy_id)
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), strategy_id);
		}
		#endregion

		#region "武器庫"
		/// <summary>
		/// 武器庫拡張
		/// </summary>
		/// <param name="card_capacity">下記ステータス一覧にある拡張後の武器庫の容量</param>
		public static RpcCommand ExpandCardCapacity( int card_capacity )
		{
			// Per the doc comment, card_capacity is the capacity after expansion, not the amount
			// to add.
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), card_capacity );
		}
	
		/// <summary>
		/// デッキ容量拡張
		/// </summary>
		/// <param name="deck_capacity">拡張後のデッキ容量</param>
		public static RpcCommand ExpandDeckCapacity( int deck_capacity )
		{
			// deck_capacity is also the target size after expansion.
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), deck_capacity );
		}
		
		#endregion

		#region "パビリオン"

		/// <summary>
		/// パビリオン部屋一覧取得
		/// </summary>
		public static RpcCommand GetAllPavilionRooms()
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod());
		}

		/// <summary>
		/// ソウル回復完了見込み日時の見積り
		/// </summary>
		/// <param name="card_level">カードレベル</param>
		/// <param name="bed_level">選択中のベッドのレベル</param>
		/// <param name="soul">不足ソウル値</param>
		/// <param name="max_soul">カード最大ソウル値</param>
		public static RpcCommand EstimateTimeResource(int card_level, int bed_level, int soul, int max_soul)
		{
			// This is an estimate only, so the retryable generator is used.
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod(), card_level, bed_level, soul, max_soul);
		}

		/// <summary>
		/// ベッドを建設する
		/// </summary>
		/// <param name="room_number">部屋番号</param>
		/// <param name="bed_number">ベッド番号</param>
		public static RpcCommand AddBed(int room_number, int bed_number)
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), room_number, bed_number);
		}

		/// <summary>
		/// ベッドをアップグレードする
		/// </summary>
		/// <param name="room_number">部屋番号</param>
		/// <param name="bed_number">ベッド番号</param>
		/// <param name="next_level">次のレベル</param>
		public static RpcCommand UpgradeBed(int room_number, int bed_number, int next_level)
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), room_number, bed_number, next_level);
		}

		/// <summary>
		/// ソウル回復を開始する
		/// </summary>
		/// <param name="room_number">部屋番号</param>
		/// <param name="card_seq_id_q">保持キャラのシーケンス</param>
		/// <param name="card_seq_id_2">ベッド使用中キャラのシーケンス</param>
		/// <param name="assumed_resource">消費するアイテム</param>
		public static RpcCommand StartSoulRecovery(int room_number, string card_seq_id_q, string card_seq_id_2, object assumed_resource)
		{
			// card_seq_id_q (kept character) and card_seq_id_2 (character in the bed) are strings
			// sent in that order, so swapping them swaps their roles.
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), room_number, card_seq_id_q, card_seq_id_2, assumed_resource);
		}

		/// <summary>
		/// ソウル回復を開始する
		/// </summary>
		/// <param name="room_number">部屋番号</param>
		/// <param name="card_seq_id_q">保持キャラのシーケンス</param>
		/// <param name="card_seq_id_2">ベッド使用中キャラのシーケンス</param>
		/// <param name="assumed_resource">消費するアイテム</param>
		/// <param name="need_magic">必要なマジック</param>
		public static RpcCommand StartSoulRecoveryMagic(int room_number, string card_seq_id_q, string card_seq_id_2, object assumed_resource, int need_magic)
		{
			// This is the magic form of StartSoulRecovery: the same four arguments followed by
			// need_magic.
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), room_number, card_seq_id_q, card_seq_id_2, assumed_resource, need_magic);
		}

		/// <summary>
		/// ソウル回復を完了する
		/// </summary>
		/// <param name="room_number">部屋番号</param>
		public static RpcCommand CompleteSoulRecovery(int room_number)
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), room_number);
		}

		/// <summary>
		/// ソウル回復を即時完了させる
		/// </summary>
		/// <param name="room_number">部屋番号</param>
		/// <param name="need_magic">必要なマジック</param>
		/// <returns></returns>
		public static RpcCommand SkipWaitSoulRecovery(int room_number, int need_magic)
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), room_number, need_magic);
		}

		#endregion "パビリオン"

		#region "フルーツ畑"

		/// <summary>
		/// 畑一覧取得
		/// </summary>
		public static RpcCommand GetSeedbeds()
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod());
		}

		/// <summary>
		/// 種一覧取得
		/// </summary>
		public static RpcCommand GetSeeds()
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod());
		}
		/// <summary>
		/// 栽培開始
		/// </summary>
		/// <param name="seedbed_number">畑番号</param>
		/// <param name="seed_id">種類ID</param>
		/// <param name="assumed_resource">必要アイテム</param>
		public static RpcCommand StartPlant( int seedbed_number, string seed_id, object assumed_resource)
		{
			// seedbed_number and seed_id are forwarded without checks.
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), seedbed_number, seed_id, assumed_resource);
		}

		/// <summary>
		/// 栽培開始(魔力版)
		/// </summary>
		/// <param name="seedbed_number">畑番号</param>
		/// <param name="seed_id">種類ID</param>
		/// <param name="assumed_resource">必要アイテム</param>
		/// <param name="need_magic">必要なマジック</param>
		public static RpcCommand StartPlantMagic( int seedbed_number, string seed_id, object assumed_resource, int need_magic)
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), seedbed_number, seed_id, assumed_resource, need_magic);
		}

		/// <summary>
		/// 栽培完了
		/// </summary>
		/// <param name="seedbed_number">畑番号</param>
		public static RpcCommand Harvest( int seedbed_number )
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), seedbed_number );
		}

		/// <summary>
		/// 畑追加。
		/// </summary>
		/// <param name="seedbed_number">開きたい畑の番号（ステータスで返ってくる)</param>
		/// <param name="need_magic">必要魔力</param>
		public static RpcCommand AddSeedbed( int seedbed_number, int need_magic )
		{
			// Per the doc comment, seedbed_number should be the number the status response reports
			// for the bed to open.
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), seedbed_number, need_magic );
		}

		/// <summary>
		/// 収穫を待たずに即時完了
		/// </summary>
		/// <param name="seedbed_number">畑番号</param>
		/// <param name="need_magic">必要魔力</param>
		public static RpcCommand SkipWaitPlant( int seedbed_number, int need_magic )
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), seedbed_number, need_magic );
		}
		#endregion "フルーツ畑"
	}
}
