/*
 * Sends analytics events to Adjust. Each EventId value is mapped to an Adjust event token through
 * a dictionary that the constructor fills once. SendEvent and PayMoney build an AdjustEvent from
 * that token and pass it to Adjust.trackEvent, and PayMoney also attaches revenue taken from a
 * Unity IAP Product. The shared instance is created on first access to Instance, which enables the
 * Adjust SDK at that moment.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.adjust.sdk;
using UnityEngine.Purchasing;

namespace Quavibex
{
	public class KPIService
	{
    // adjust.

		public enum EventId
		{
			Test,
			PayMonay,		
			BuySuccess,
			BuyInvalid,
			IAPSecurityException
		}

		// -----------------------------------------------------------------------------
		public class EventIdComparer : IEqualityComparer<EventId>
		{
			/// <summary>
			/// Equality and hashing both use the underlying integer, so Test hashes to 0 and
			/// IAPSecurityException to 4.
			/// </summary>
			public bool Equals(EventId x, EventId y)
			{
				return x == y;
			}

			public int GetHashCode(EventId obj)
			{
				return (int)obj;
			}
		}
    
    // -----------------------------------------------------------------------------
    private static KPIService instance;
    
		// イベントとアトークンの変換バッファー
		private Dictionary<EventId, string> EventBuff;
    
    public KPIService()
    {
  		EventBuff = new Dictionary<EventId, string>(new EventIdComparer())
		  {
  			{EventId.Test             , "<ADJUST_EVENT_TOKEN_TEST>"},
  			{EventId.PayMonay         , "<ADJUST_EVENT_TOKEN_PAY_MONEY>"},
  			{EventId.BuySuccess       , "<ADJUST_EVENT_TOKEN_BUY_SUCCESS>"},
  			{EventId.BuyInvalid       , "<ADJUST_EVENT_TOKEN_BUY_INVALID>"},
  			{EventId.IAPSecurityException, "<ADJUST_EVENT_TOKEN_IAP_SECURITY_EXCEPTION>"},
              
      };
    }
    
		public static KPIService Instance
		{
			get {
				if (null == instance) {
					instance = new KPIService ();
					// Enabling happens only together with creating the shared instance;
					// constructing KPIService with new does not enable the SDK.
					Adjust.setEnabled (true);
				}
				return (instance);
			}
		}
		
		// -----------------------------------------------------------------------------
		public void SendEvent(EventId eId)
		{
			string sKeyDev = string.Empty;
			AdjustEvent adEvt = GetAdjustEvent (eId, ref sKeyDev);

      Adjust.trackEvent (adEvt);
    }


		// -----------------------------------------------------------------------------
		public void PayMoney(Product sProduct)
		{
			string sKeyDev = string.Empty;
			decimal money = sProduct.metadata.localizedPrice;
			string currency = sProduct.metadata.isoCurrencyCode;
		
			AdjustEvent adEvt = GetAdjustEvent (EventId.PayMonay, ref sKeyDev);
			// The decimal localized price is converted to double, so a price of 120.00m with ISO
			// code JPY is reported as revenue 120.0 JPY.
			adEvt.setRevenue((double)money, currency);
			Adjust.trackEvent (adEvt);
		}
    
    // -----------------------------------------------------------------------------
		/// ネットワーク利用可能判定
		public bool IsUsableNetwork()
		{
			bool bRet = false;
			// Only NotReachable yields false; both network kinds and any other value count as
			// usable.
			switch (Application.internetReachability) {
			case NetworkReachability.NotReachable:	// ネットその物がつながっていない
				break;
			case NetworkReachability.ReachableViaLocalAreaNetwork:	// 無線
				bRet = true;
				break;
			case NetworkReachability.ReachableViaCarrierDataNetwork:	// モバイル回線
				bRet = true;
				break;
			default:
				bRet = true;
				break;
			}

			return bRet;
		}


		/// <summary>
		/// AdjustEventを生成する
		/// </summary>
		private AdjustEvent GetAdjustEvent(EventId eId, ref string rStr)
		{
			rStr = eId.ToString();
			string sId = GetId2Token (eId);
			AdjustEvent ret = new AdjustEvent(sId);
			return ret;
		}

    protected string GetId2Token(EventId id)
    {
      // The indexer throws KeyNotFoundException for an id absent from EventBuff; the constructor
      // registers every member of EventId.
      return this.EventBuff[id];
    }

	}
}
