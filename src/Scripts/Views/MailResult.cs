/*
 * Fills one row of the unreceived-mail list: reward name and count separated by two spaces, and
 * the expire_date value as it stands after the deadline prefix, without the yy/MM/dd cut the mail
 * views use.
 */
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0649

namespace Quavibex
{
    public class MailResult : MonoBehaviour
    {
        [SerializeField]
        private Text obtainment;

        [SerializeField]
        private Text limit;

        public void Setup(JsonObject mail)
        {
            this.obtainment.text = mail["obtain_name"].ToString() + "  " + mail["obtain_num"].ToString();
            this.limit.text = "受け取り期限：" + mail["expire_date"].ToString();
        }
    }
}
