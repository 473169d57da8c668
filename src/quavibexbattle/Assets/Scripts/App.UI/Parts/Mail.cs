/*
 * Shows one mail item and sends its single-mail receive request. Initialize fills the subject,
 * count, date label, button state and icon from the mail data and keeps the refresh callback.
 * OpenMail opens the mail and shows a receiving popup that carries the callback when the counts
 * match, or an unreceiving popup without it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
    [RequireComponent(typeof(Image))]
    public class Mail : MonoBehaviour
    {
        [SerializeField]
        private Text subject;

        [SerializeField]
        private Text body;

        [SerializeField]
        private Text quantity;
        
        [SerializeField]
        private Text limit;

        [SerializeField]
        private SwitchableImage icon;

        [SerializeField]
        private Button receiveButton;

        [SerializeField]
        private Image receivedImage;


        [SerializeField]
        private JobIcon JobIcon;

        private Action refreshCallback;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="mail">メール配布物共通情報</param>
        /// <param name="isClickable">メール受取済みかどうか</param>
        public void Initialize(JsonObject mail, bool isClickable, Action refreshCallback)
        {
            subject.text = (string)mail["subject"];
            body.text = string.Empty;
            // Counts of 1000 and above are shown as "999+".
            quantity.text = (int)mail["obtain_count"] < 1000 ? mail["obtain_count"].ToString() : "999+";

            limit.text = isClickable ? "受け取り期限：" : "受け取り済み：";
            // Clickable items show the expiry date and received items show update_at.
            JsonObject time = isClickable ? mail["expire_date"] : mail["update_at"];
            // Hyphens and spaces become slashes and colons become full-width colons, then 14
            // characters from index 2 are kept. The string needs at least 16 characters or
            // Substring throws.
            limit.text += time.ToString().Replace("-", "/").Replace(" ", "/").Replace(":", "：").Substring(2, 14);

            receiveButton.OnClickAsObservable().Subscribe(_ => StartCoroutine(OpenMail(mail)));

            // The receive button is shown only for clickable items and the received stamp only
            // otherwise.
            receiveButton.gameObject.SetActive(isClickable);
            receivedImage.gameObject.SetActive(!isClickable);

            this.refreshCallback = refreshCallback;

            switch (mail["obtain_type"].ToString())
            {
                case "item":
                    icon.Image.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath((long)mail["icon_id"]));
                    break;
                case "card":
                    icon.Image.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetCardIconSPath((long)mail["icon_id"]));
                    JobIcon.gameObject.SetActive(true);
                    // The first three characters of icon_id are passed to JobIcon, so icon_id
                    // needs at least three.
                    JobIcon.ChangeTexture(mail["icon_id"].ToString().Substring(0, 3));
                    break;
                default:
                    // Any type other than item or card selects the icon by its type name.
                    icon.ChangeTexture(mail["obtain_type"].ToString());
                    break;
            }
        }

		/// <summary>配布物を取得する</summary>
		public IEnumerator OpenMail(JsonObject mail)
		{
			var rpc = SingletonComponent<RpcService>.Instance;
			var response = rpc.ObtainResponse();

			yield return rpc.CallWait(Quavibex.Commands.MailBox.Open(new List<int> { (int)mail["mail_id"] }), response);

			// Equal opened and received counts show the receiving view with the refresh callback;
			// otherwise the unreceiving view opens without it.
			if((int)response.result["opened_count"] == (int)response.result["received_count"]){
				var context = new MailReceivingView.Context();
				context.mail = mail;
				context.refreshCallback = refreshCallback;
				SingletonComponent<ViewService>.Instance.AddModalView(context);
			}else{
				var context = new MailUnreceivingView.Context();
				context.mail = mail;
				SingletonComponent<ViewService>.Instance.AddModalView(context);
			}
		}
	}
}
