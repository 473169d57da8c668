/*
 * Links an OptionSliderButton knob and an OptionSlider bar. Dragging the knob redraws the bar,
 * clicking the bar moves the knob, and either one raises onChangeEvent with the ratio and the
 * sliderType given by SetScrollBar. It also swaps the speaker icon to changeSprite when sound is
 * off or the bar is at 0.
 */
namespace Quavibex
{
	using UnityEngine;
	using UnityEngine.UI;


	public class OptionSliderField : MonoBehaviour
	{

		public event System.Action<float, int> onChangeEvent;


		[SerializeField] OptionSliderButton positionButton;
		[SerializeField] OptionSlider slider;
		[SerializeField] Image soundImage;
		[SerializeField] Sprite changeSprite;


		Sprite defaultSprite;


		bool isSound;


		float nowMouseX;
		float reflectMouseX;

		int sliderType;

		bool isScrollButton;


		float soundPosition;





		void Awake()
        {
			isSound = true;

			soundPosition = 0f;
			sliderType = 0;

			// Subscribes to both child components once, in Awake, so each later move or click
			// reaches this field.
			positionButton.onMoveEvent += MoveScrollButton;
			slider.onClickEvent += OnScroll;

			defaultSprite = soundImage.sprite;
		}


		/// <summary>
		/// Sets the type and starting position for both children without raising onChangeEvent.
		/// </summary>
		public void SetScrollBar(int sliderType, float scale)
		{
			this.sliderType = sliderType;
			soundPosition = scale;

			positionButton.ChangeScroll(soundPosition);
			slider.ChangeScroll(soundPosition);

			ChackSoundImage();
		}

		/// <summary>
		/// While sound is off the sprite is left as SetSoundState set it. Otherwise it uses
		/// changeSprite only when the bar's scale is exactly 0.
		/// </summary>
		public void ChackSoundImage()
		{
			if (!isSound) { return; }

			float scale = slider.GetScrollScale();

			if (scale == 0f) { soundImage.sprite = changeSprite; }
			else { soundImage.sprite = defaultSprite; }
		}


		/// <summary>
		/// Turning sound back on restores the default sprite and then checks the bar, so a zero
		/// volume still shows changeSprite.
		/// </summary>
		public void SetSoundState(bool isSound)
		{
			this.isSound = isSound;

			if (!this.isSound) { soundImage.sprite = changeSprite; }
			else
			{
				soundImage.sprite = defaultSprite;
				ChackSoundImage();
			}
		}


		/// <summary>
		/// Moves both children and always raises onChangeEvent.
		/// </summary>
		public void SetScrollScale(float scale)
		{
			positionButton.ChangeScroll(scale);
			slider.ChangeScroll(scale);

			ChackSoundImage();

			onChangeEvent(scale, sliderType);
		}




		public void MoveScrollButton(float scale)
		{
			soundPosition = scale;

			slider.ChangeScroll(scale);
			ChackSoundImage();

			if (onChangeEvent == null) { return; }

			onChangeEvent(scale, sliderType);
		}


		/// <summary>
		/// Called from a click on the bar. It moves the knob, reports the change and plays the OK
		/// sound effect, but the sound plays only when a listener exists.
		/// </summary>
		public void OnScroll(float scale)
		{
			soundPosition = scale;
			positionButton.ChangeScroll(scale);

			ChackSoundImage();

			if (onChangeEvent == null) { return; }

            onChangeEvent(scale, sliderType);
			SingletonComponent<SoundService>.Instance.PlaySystemSe_forCode(SystemSoundNames.SysSeNames.BUTTON_OK.ToString(), SoundService.AudioSourceChannel.COMMON);
        }
	}
}
