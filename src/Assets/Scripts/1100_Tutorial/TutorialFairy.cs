/*
 * Drives the tutorial guide character. Setup loads two LWF animations; once the character's first
 * render has run, its face sub-movie is found and isLoad is set. ChangeFace waits on that flag, so
 * faces requested early are applied after loading. SetMessage, SetMirror and SetActive change the
 * bubble text, the facing and the character's visibility.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex.Tutorial
{
    public class TutorialFairy : MonoBehaviour
    {
        [SerializeField] private GameObject kaakunObject;
        [SerializeField] private UILWFPlayer kaakunLwf;
        [SerializeField] private UILWFPlayer nextLwf;
        [SerializeField] private Text message;

        private LWF.Movie kaakunFaceMovie;
        private bool isActive;
        private bool isLoad;
        private bool isMirror;

        public void Setup()
        {
            this.isMirror = false;
            this.isActive = false;
            this.isLoad = false;
            // isLoad was cleared just above, so face changes wait for this load, not a previous
            // one.
            kaakunLwf.Load(OnLoadKaakunLwfPlayer);
            nextLwf.Load(OnLoadNextLwfPlayer);
        }

        public void ChangeFace(string key)
        {
            // The face change happens in a coroutine, so it takes effect later, not on return.
            StartCoroutine(SetKaakunFace(key));
        }

        public void SetMessage(string value)
        {
            if (!isActive) SetActive(true);

            message.text = value;
        }

        public void SetMirror(bool isMirror)
        {
            if (this.isMirror == isMirror)
            {
                return;
            }

            this.isMirror = isMirror;
            var angles = transform.eulerAngles;

            // x 180 with z 180 equals a 180° turn about y, mirroring the fairy horizontally. The
            // message's world rotation is reset to zero so its text is not mirrored, and the text
            // and next indicator move to positions for that side.
            if (this.isMirror)
            {
                angles.x = 180;
                angles.y = 0;
                angles.z = 180;
                transform.eulerAngles = angles;

                this.message.gameObject.GetComponent<RectTransform>().eulerAngles = Vector3.zero;
                this.message.transform.localPosition = new Vector3(8, -3);
                this.nextLwf.transform.localPosition = new Vector3(-13, 312);
            }
            else
            {
                angles.x = 0;
                angles.y = 0;
                angles.z = 0;
                transform.eulerAngles = angles;

                this.message.gameObject.GetComponent<RectTransform>().eulerAngles = Vector3.zero;
                this.message.transform.localPosition = new Vector3(8, -30);
                this.nextLwf.transform.localPosition = new Vector3(-13, -214);
            }
        }

        /// <summary>
        /// Toggles the character object and its LWF visibility, not this GameObject.
        /// </summary>
        public void SetActive(bool isActive)
        {
            this.isActive = isActive;
            kaakunLwf.OnSetVisible(isActive);
            kaakunObject.SetActive(isActive);
        }

        public bool GetActive()
        {
            return isActive;
        }

        private IEnumerator SetKaakunFace(string key)
        {
            while (!isLoad)
            {
                // Polls every 0.01 s until the face movie is found, then jumps to the frame
                // labelled key and stops there.
                yield return new WaitForSeconds(0.01f);
            }

            kaakunFaceMovie.GotoAndStop(key);
        }

        private void OnLoadKaakunLwfPlayer(LWF.Movie movieObj)
        {
            // The handler removes itself on first render, so the face lookup runs once per load.
            kaakunLwf.CurrentMovie.lwf._root.AddEventHandler("render", delegate(LWF.Movie movie)
            {
                ((LWF.Object) movie).lwf._root.ClearEventHandler("render");
                var head = ((LWF.Object) movie).lwf.SearchMovieInstance("head");
                kaakunFaceMovie = head.SearchMovieInstance("face", true);
                isLoad = true;
            });
        }

        private void OnLoadNextLwfPlayer(LWF.Movie movieObj)
        {
        }
    }
}
