/*
 * Generation-1 big frame that adds a job icon after the shared icons, replacing any earlier one
 * under jobIconBase and picking its texture by the card's job id.
 */
using UnityEngine;


namespace Quavibex
{
    public class GachaSelectedFrameGeneration1 : GachaSelectedFrameBase
    {
        [SerializeField]
        private JobIcon jobIconPrefab;

        public override void Initialized()
        {
        }

        public override void SetUpSub()
        {
            SetJobIcon();
        }

        private void SetJobIcon()
        {
            foreach (Transform child in jobIconBase.transform)
            {
                Destroy(child.gameObject);
            }
            var icon = Instantiate(jobIconPrefab);
            // Local position and scale are reset after parenting.
            icon.transform.SetParent(jobIconBase.transform);
            icon.transform.localPosition = Vector3.zero;
            icon.transform.localScale = Vector3.one;
            icon.ChangeTexture(m_cardInfo.jobId.ToString());
        }
    }
}
