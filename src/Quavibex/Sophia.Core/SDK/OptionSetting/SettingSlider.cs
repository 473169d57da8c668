/*
 * Wraps a Unity Slider for one volume type. SetValue and SetMute update the slider and its speaker
 * icon, and ChangeSlider reads the slider's value and raises onChangeEvent with this slider's
 * type. GetSaveDataKeyByType maps each type to the SaveDataService key that OptionView uses to
 * load and save volumes.
 */
namespace Quavibex
{
    using UnityEngine;
    using UnityEngine.UI;


    public class SettingSlider : MonoBehaviour
    {
        public enum SliderType
        {
            BGM,
            SE,
            VOICE,
		}
		/// <summary>
		/// Set in the inspector; OptionView uses it to pick the save key.
		/// </summary>
		public SliderType sliderType;


		public event System.Action<float, SliderType> onChangeEvent;


		[SerializeField] Slider slider;
        [SerializeField] Image soundImage;
        [SerializeField] Sprite changeSprite;

		Sprite defaultSprite;
        bool isMute;


        public void Awake()
        {
            this.defaultSprite = soundImage.sprite;
        }

        public float GetValue()
        {
            return this.slider.value;
        }

        public void SetValue(float scale)
        {
            this.slider.value = scale;
            this.CheckImage();
        }

        public void SetMute(bool isMute)
        {
            this.isMute = isMute;
            this.CheckImage();
        }

        public void ChangeSlider()
        {
            // With no listener it returns before CheckImage, so the icon is not refreshed either.
            if(this.onChangeEvent == null)
            { 
				return;
            }

            float scale = this.slider.value;
            CheckImage();
            this.onChangeEvent(scale, this.sliderType);
        }

        /// <summary>
        /// Any type not listed gives string.Empty.
        /// </summary>
        public static string GetSaveDataKeyByType(SliderType sliderType)
        {
            var key = string.Empty;
            switch (sliderType)
            {
                case SliderType.BGM:
                    key = "BgmVolume";
                    break;
                case SliderType.SE:
                    key = "SeVolume";
                    break;
                case SliderType.VOICE:
                    key = "VoiceVolume ";
                    break;
            }
            return key;
        }

        private void CheckImage()
        {
            // The icon shows changeSprite when the value is exactly 0 or the slider is muted, and
            // the default sprite otherwise.
            soundImage.sprite = (this.slider.value == 0 || this.isMute) ? changeSprite : defaultSprite;
		}
    }
}
