/*
 * Builds magic-shop RPC commands in three parallel sets: a generic List/Finish/Cancel trio keyed
 * by a payment id, a Google Play pair and an iOS pair. Each listing call goes through the
 * retryable builder while each finish or cancel call goes through the plain one. Every method
 * hands the builder its own reflection info from MethodBase.GetCurrentMethod followed by its
 * parameters in declaration order, so renaming a method or reordering its parameters changes what
 * the builder receives.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Quavibex.Commands
{
	public class MagicShop : Command
	{
		/// <summary>
		/// マジックショップトップ情報取得
		/// </summary>
		public static RpcCommand List()
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod());
		}

		/// <summary>
		/// マジックショップ完了
		/// </summary>
		/// <param name="paymentId"></param>
		public static RpcCommand Finish(string paymentId)
		{
			// Finish and Cancel take the same single paymentId; only the method info passed
			// alongside it tells them apart.
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), paymentId);
		}

		/// <summary>
		/// マジックショップキャンセル
		/// </summary>
		/// <param name="paymentId"></param>
		public static RpcCommand Cancel(string paymentId)
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), paymentId);
		}

		/// <summary>
		/// マジックショップトップ情報取得
		/// </summary>
		public static RpcCommand List_googleplay()
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod());
		}

		/// <summary>
		/// マジックショップ完了
		/// </summary>
		public static RpcCommand Finish_googleplay(string purchase_id, string product_id, string price, string signed_json, string signature, string country_code)
		{
			// All six values, price included, are strings and are forwarded in exactly this order.
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), purchase_id, product_id, price, signed_json, signature, country_code);
		}

		/// <summary>
		/// マジックショップトップ情報取得
		/// </summary>
		public static RpcCommand List_ios()
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod());
		}

		/// <summary>
		/// マジックショップ完了
		/// </summary>
		/// <param name="purchase_id">アプリケーションで作成した購入毎に更新されるゲームアプリ固有のID</param>
		/// <param name="transaction_id">ストアが発行したトランザクションIDTranactionIDが空の場合はストアとの通信中にエラー</param>
		/// <param name="transaction_state">SK2による決済のステータスCommerceTransactionState.purchasingなどの値が数値として出ます)</param>
		/// <param name="transaction_error_code">SK2による決済エラーのエラーコードSK2ErrorCode.unknownなどの値が数値として出ます)</param>
		/// <param name="transaction_error_domain">SK2による決済エラーのドメインSK2ErrorDomain.storeKitErrorDomainなどのテキストが出ます)</param>
		/// <param name="receipt">商品の購入レシート</param>
		/// <param name="product_id">ApppleのApp Storeで設定した商品ID</param>
		/// <param name="price">税別の価格サーバ側で管理しているApp Storeでの価格テーブルを元に検査する</param>
		/// <param name="country_code">購入した際にApp Storeに登録されている国のコード</param>
		/// <returns>成功時はresult : trueが返ってくる</returns>
		public static RpcCommand Finish_ios(string purchase_id, string transaction_id, int transaction_state, int transaction_error_code, string transaction_error_domain, string receipt, string product_id, string price, string country_code)
		{
			// Unlike the Google Play variant, the two SK2 status values travel as ints, placed
			// between string fields in a nine-argument list.
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), purchase_id, transaction_id, transaction_state, transaction_error_code, transaction_error_domain, receipt, product_id, price, country_code);
		}
	}
}
