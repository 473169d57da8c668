/*
 * Runs the options screen: on load it reads stored settings from SaveDataService into on/off
 * buttons and volume sliders, and writes each change back as the user toggles or drags. The
 * general toggles are identified by their position in ButtonList, and OnClickSetButton switches on
 * that position through the Constants.TypeButton values, so the two must stay in step. On SP
 * builds a master notification toggle and per-category notification buttons keyed by
 * NotificationType are also set up; their states are held in notificationAllValue and
 * notificationValues. The end button saves the data, applies the notification settings, runs the
 * close callback and removes the view.
 */
namespace Quavibex
{
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;
	using UniRx;


	/// <summary>
	/// Options screen view; all setup happens in OnViewDidLoad, and the button, slider and close
	/// callbacks do the rest.
	/// </summary>
	public class OptionView : ViewBase
	{

        #region inspector

        /// <summary>
        /// The init button restores default volumes and toggle states; the end button saves and
        /// closes. Both are subscribed in OnViewDidLoad.
        /// </summary>
        [SerializeField] private Button initButton;
		[SerializeField] private Button endButton;

		[SerializeField] private ScrollRect scrollRect;

		/// <summary>
		/// These six toggles make up ButtonList in this order, so their array index is the
		/// buttonType that OnClickSetButton receives.
		/// </summary>
		[SerializeField] private SwitchingSwapOnOffButton leaveSetButton;
		[SerializeField] private SwitchingSwapOnOffButton allStopSetButton;
		[SerializeField] private SwitchingSwapOnOffButton abilityEffectSetButton;
		[SerializeField] private SwitchingSwapOnOffButton deathEffectSetButton;
		[SerializeField] private SwitchingSwapOnOffButton helpSetButton;
		[SerializeField] private SwitchingSwapOnOffButton notificationSetButton;

		/// <summary>
		/// Per-category notification toggles, used only on SP builds and reached through
		/// notificationButtonList by NotificationType.
		/// </summary>
		[SerializeField] private SwitchingSwapOnOffButton rubySetButton;
		[SerializeField] private SwitchingSwapOnOffButton expecitionSetButton;
		[SerializeField] private SwitchingSwapOnOffButton oniwabanButton;
		[SerializeField] private SwitchingSwapOnOffButton pavilionSetButton;
		[SerializeField] private SwitchingSwapOnOffButton gardenSetButton;
		[SerializeField] private SwitchingSwapOnOffButton storageSetButton;

		/// <summary>
		/// Volume sliders; each one finds its save key from its own sliderType.
		/// </summary>
		[SerializeField] private List<SettingSlider> sliderList;

		#endregion


		/// <summary>
		/// The TypeButton values are indexes into ButtonList. DefaultPosition is the slider value
		/// and DefaultButtonState the toggle state that the init button applies.
		/// </summary>
		public static class Constants
		{
			public const int TypeButtonLeave				= 0;
			public const int TypeButtonAllStop				= 1;
			public const int TypeButtonAbilityEffect		= 2;
			public const int TypeButtonDeathEffect			= 3;
			public const int TypeButtonHelp					= 4;
			public const int TypeButtonNotification			= 5;


			public const float DefaultPosition				= 0.5f;
			public const int DefaultButtonState				= 1;
		}

		/// <summary>
		/// Built in OnViewDidLoad; GetIndex searches it, so it must exist before initialize runs.
		/// </summary>
		private SwitchingSwapOnOffButton[] ButtonList;
		/// <summary>
		/// Maps each category NotificationType to its toggle; initializeSp and
		/// SaveLocalNotification skip any type that is not a key here.
		/// </summary>
		private Dictionary<LocalNotificationService.NotificationType, SwitchingSwapOnOffButton> notificationButtonList;
		/// <summary>
		/// Master notification state, where 0 is treated as off. It starts at DefaultButtonState
		/// and is overwritten from "SpNotificationAll" on SP builds.
		/// </summary>
		private int notificationAllValue = Constants.DefaultButtonState;
		/// <summary>
		/// Per-category notification states, filled in initializeSp and updated by the button
		/// handlers. SaveLocalNotification reads them back for each mapped type.
		/// </summary>
		private Dictionary<LocalNotificationService.NotificationType, int> notificationValues = new Dictionary<LocalNotificationService.NotificationType, int>();

		public class Context : ViewContext
		{
			/// <summary>
			/// Called once when the end button closes the view; it may be left null.
			/// </summary>
			public OnClickColse onClickClose;
		}
		private Context context;

		public delegate void OnClickColse();


        /// <summary>
        /// Only SP builds let the list scroll vertically, and a normalized position of 1 puts the
        /// list at the top. The context is cast with "as", so a context of another type leaves it
        /// null.
        /// </summary>
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            scrollRect.vertical = ConfigService.Instance.General.IsSP();
            scrollRect.verticalNormalizedPosition = 1.0f;

			context = viewLoadEvent.Context as Context;
	
			// The order must match Constants.TypeButtonLeave through TypeButtonNotification,
			// because the index is the type code.
			ButtonList = new SwitchingSwapOnOffButton[] { leaveSetButton, allStopSetButton, abilityEffectSetButton, deathEffectSetButton, helpSetButton, notificationSetButton };

			this.notificationButtonList = new Dictionary<LocalNotificationService.NotificationType, SwitchingSwapOnOffButton>();
			this.notificationButtonList[LocalNotificationService.NotificationType.Ruby] = rubySetButton;
			this.notificationButtonList[LocalNotificationService.NotificationType.ExpecitionAll] = expecitionSetButton;
			this.notificationButtonList[LocalNotificationService.NotificationType.OniwabanAll] = oniwabanButton;
			this.notificationButtonList[LocalNotificationService.NotificationType.PavilionAll] = pavilionSetButton;
			this.notificationButtonList[LocalNotificationService.NotificationType.GardenAll] = gardenSetButton;
			this.notificationButtonList[LocalNotificationService.NotificationType.Storage] = storageSetButton;

			// Each slider is set from the stored volume under the key for its sliderType, cast to
			// float. After that its changes are routed to ChangeSliderEvent.
			sliderList.ForEach(slider =>
			{
				slider.SetValue((float)SingletonComponent<SaveDataService>.Instance.GetValue(SettingSlider.GetSaveDataKeyByType(slider.sliderType)));
				slider.onChangeEvent += ChangeSliderEvent;
			});

			initButton.OnClickAsObservable().Subscribe(_ => OnClickInitButton());
			endButton.OnClickAsObservable().Subscribe(_ => OnClickEndButton());

			// This must come after ButtonList is built, since initialize asks GetIndex for each
			// button's position.
			initialize();
			yield break;
        }


		//選択したボタンの番号を返却
		private int GetIndex(SwitchingSwapButton target)
		{ return System.Array.IndexOf(ButtonList, target); }
		/// <summary>
		/// Array.IndexOf returns the button's position in ButtonList, or -1 if it is not there.
		/// That position is passed to Setup and comes back as buttonType in OnClickSetButton.
		/// </summary>
		private int GetIndex(SwitchingSwapOnOffButton target)
		{ return System.Array.IndexOf(ButtonList, target); }


        #region 設定画面の最初

        //初期化
        private void initialize()
        {
			// Each toggle starts from its saved int state and reports clicks to OnClickSetButton
			// with its ButtonList index.
			leaveSetButton.Setup(GetIndex(leaveSetButton), (int)SingletonComponent<SaveDataService>.Instance.GetValue("EnableHomeVoice"));
            leaveSetButton.onClickEvent += OnClickSetButton;

			allStopSetButton.Setup(GetIndex(allStopSetButton), (int)SingletonComponent<SaveDataService>.Instance.GetValue("EnableSound"));
            allStopSetButton.onClickEvent += OnClickSetButton;

			abilityEffectSetButton.Setup(GetIndex(abilityEffectSetButton), (int)SingletonComponent<SaveDataService>.Instance.GetValue("EnableSpecialSkillEffect"));
            abilityEffectSetButton.onClickEvent += OnClickSetButton;

			deathEffectSetButton.Setup(GetIndex(deathEffectSetButton), (int)SingletonComponent<SaveDataService>.Instance.GetValue("EnableDeadEffect"));
            deathEffectSetButton.onClickEvent += OnClickSetButton;

			helpSetButton.Setup(GetIndex(helpSetButton), (int)SingletonComponent<SaveDataService>.Instance.GetValue("EnableNavigation"));
            helpSetButton.onClickEvent += OnClickSetButton;

			// If sound was saved as off (state 0), every slider starts in the muted look.
			if (ButtonList[Constants.TypeButtonAllStop].GetIsButton() == 0)
			{
				sliderList.ForEach(slider => 
				{
                    slider.SetMute(true);
                });
            }

            // This runs last, so the general toggles are ready before the SP-only notification
            // setup.
            initializeSp();
        }

        #region SP専用

        //初期化
        private void initializeSp()
        {
            // On non-SP builds the notification toggles are never set up and never get handlers.
            if (!ConfigService.Instance.General.IsSP())
            {
                return;
            }

            // The master state is read before its toggle's Setup, so the button shows the saved
            // value.
            this.notificationAllValue = (int)SingletonComponent<SaveDataService>.Instance.GetValue("SpNotificationAll");
            notificationSetButton.Setup(GetIndex(notificationSetButton), this.notificationAllValue);
            notificationSetButton.onClickEvent += OnClickSetButton;

            // Walks every NotificationType. Gacha and the numbered slot types have no button of
            // their own, so they are skipped.
            System.Enum.GetValues(typeof(LocalNotificationService.NotificationType))
                .Cast<LocalNotificationService.NotificationType>()
                .ToList()
                .ForEach(id =>
                {
                        if (id == LocalNotificationService.NotificationType.Gacha ||
                            id == LocalNotificationService.NotificationType.Expecition1 ||
                            id == LocalNotificationService.NotificationType.Expecition2 ||
                            id == LocalNotificationService.NotificationType.Expecition3 ||
                            id == LocalNotificationService.NotificationType.Expecition4 ||
                            id == LocalNotificationService.NotificationType.Oniwaban1 ||
                            id == LocalNotificationService.NotificationType.Oniwaban2 ||
                            id == LocalNotificationService.NotificationType.Pavilion1 ||
                            id == LocalNotificationService.NotificationType.Pavilion2 ||
                            id == LocalNotificationService.NotificationType.Pavilion3 ||
                            id == LocalNotificationService.NotificationType.Pavilion4 ||
                            id == LocalNotificationService.NotificationType.Garden1 ||
                            id == LocalNotificationService.NotificationType.Garden2 ||
                            id == LocalNotificationService.NotificationType.Garden3 ||
                            id == LocalNotificationService.NotificationType.Garden4
                            )
                        {
                            return;
                        }

						// Types with no toggle in notificationButtonList are skipped, so
						// notificationValues holds only mapped types.
						if (!this.notificationButtonList.ContainsKey(id))
						{
							return;
                        }

						// The current option comes from LocalNotificationService. The button's
						// type code is the enum's int value, which OnClickNotificationSetButton
						// casts back.
						this.notificationValues[id] = (int)LocalNotificationService.GetOption(id);
						var button = this.notificationButtonList[id];
						button.Setup((int)id, this.notificationValues[id]);
						button.onClickEvent += OnClickNotificationSetButton;
					});
        }

        #endregion

        private void SetResource()
		{}

        #endregion



        #region 設定画面の最初

        /// <summary>
        /// Resets all sliders to the middle and the six general toggles to on. The per-category
        /// notification toggles are left as they are.
        /// </summary>
        private void OnClickInitButton()
        {
            sliderList.ForEach(slider =>
            {
                slider.SetValue(Constants.DefaultPosition);
            });

            foreach (SwitchingSwapOnOffButton setButton in ButtonList) { setButton.SetButton(Constants.DefaultButtonState); }
        }


        //終了の時に実行
        private void OnClickEndButton() 
		{
			// The data is saved here, before SaveLocalNotification writes "SpNotificationAll"
			// again.
			SingletonComponent<SaveDataService>.Instance.Save(); 

            // SP版のみ通知設定を保存
            this.SaveLocalNotification();
			// The close callback is optional; RemoveSelf runs either way.
			if (context.onClickClose != null) { context.onClickClose(); }
			RemoveSelf();
		}

		/// <summary>
		/// 通知設定を保存
		/// </summary>
		private void SaveLocalNotification()
        {
            if (!ConfigService.Instance.General.IsSP())
            {
                return;
            }

			// Stores the master state that was held in the field.
			SingletonComponent<SaveDataService>.Instance.SetValue("SpNotificationAll", this.notificationAllValue);
            System.Enum.GetValues(typeof(LocalNotificationService.NotificationType))
                .Cast<LocalNotificationService.NotificationType>()
                .ToList()
                .ForEach(id =>
                {
                    // Gacha is cleared only when the master is off. The numbered slot types are
                    // left alone. Each other mapped type has its option stored and is cleared when
                    // either the master or its own value is 0. For example, master 0 and Ruby 1
                    // stores Ruby as 1 but still clears its notification.
                    switch (id)
                    {
						case LocalNotificationService.NotificationType.Gacha:
							if (this.notificationAllValue == 0)
                            {
								// 朋輩が全て無効なら登録を解除
								LocalNotificationService.ClearLocalNotification(id);
							}
							break;
						case LocalNotificationService.NotificationType.Pavilion1:
						case LocalNotificationService.NotificationType.Pavilion2:
						case LocalNotificationService.NotificationType.Pavilion3:
						case LocalNotificationService.NotificationType.Pavilion4:
						case LocalNotificationService.NotificationType.Garden1:
						case LocalNotificationService.NotificationType.Garden2:
						case LocalNotificationService.NotificationType.Garden3:
						case LocalNotificationService.NotificationType.Garden4:
						case LocalNotificationService.NotificationType.Expecition1:
                        case LocalNotificationService.NotificationType.Expecition2:
                        case LocalNotificationService.NotificationType.Expecition3:
                        case LocalNotificationService.NotificationType.Expecition4:
                        case LocalNotificationService.NotificationType.Oniwaban1:
                        case LocalNotificationService.NotificationType.Oniwaban2:
                            return;
						default:
							if (!this.notificationButtonList.ContainsKey(id))
							{
								return;
                            }
							LocalNotificationService.SetOption(id, this.notificationValues[id]);
							if (this.notificationAllValue == 0 || this.notificationValues[id] == 0)
                            {
								// 朋輩が無効 or 設定が無効になら登録を解除
								LocalNotificationService.ClearLocalNotification(id);
							}
							break;
                    }
				});
        }


		/// <summary>
		/// buttonType is the ButtonList index given at Setup, and buttonState is the toggle's new
		/// int state.
		/// </summary>
		private void OnClickSetButton(int buttonState, int buttonType)
        {
			switch (buttonType)
			{
				case Constants.TypeButtonAbilityEffect:
					SingletonComponent<SaveDataService>.Instance.SetValue("EnableSpecialSkillEffect", buttonState);
					break;
				// Sound off (0) puts every slider in the muted look, and SoundService is told to
				// reload its settings.
				case Constants.TypeButtonAllStop:
					SingletonComponent<SaveDataService>.Instance.SetValue("EnableSound", buttonState);
                    sliderList.ForEach(slider =>
				    {
				        slider.SetMute(buttonState == 0);
				    });
					SingletonComponent<SoundService>.Instance.UpdateSettings();
					break;
				case Constants.TypeButtonDeathEffect:
					SingletonComponent<SaveDataService>.Instance.SetValue("EnableDeadEffect", buttonState);
					break;
				case Constants.TypeButtonLeave:
					SingletonComponent<SaveDataService>.Instance.SetValue("EnableHomeVoice", buttonState);
					break;
				case Constants.TypeButtonHelp:
					SingletonComponent<SaveDataService>.Instance.SetValue("EnableNavigation", buttonState);
					break;
				// The master state is stored both in the field and in SaveDataService. Turning it
				// on also sets the Gacha entry in notificationValues.
				case Constants.TypeButtonNotification:
					this.notificationAllValue = buttonState;
					SingletonComponent<SaveDataService>.Instance.SetValue("SpNotificationAll", buttonState);
					if (buttonState == 0)
                    {
						// 全部無効
                    }
                    else
                    {
                        this.notificationValues[LocalNotificationService.NotificationType.Gacha] = buttonState;
                    }
					break;
			}
		}

		/// <summary>
		/// buttonType is the NotificationType int given in initializeSp. The new state is stored
		/// locally and also passed straight to LocalNotificationService.
		/// </summary>
		private void OnClickNotificationSetButton(int buttonState, int buttonType)
        {
			var notificationType = (LocalNotificationService.NotificationType)buttonType;
			this.notificationValues[notificationType] = buttonState;
			LocalNotificationService.SetOption(notificationType, buttonState);
			// Turning any category on while the master is off turns the master back on, both in
			// the field and on its button. Turning a category off never changes the master.
			if (buttonState == 1
				&& this.notificationAllValue == 0)
			{
				// 一個でも有効なら朋輩も有効
				this.notificationAllValue = 1;
				this.notificationSetButton.SetButton(1);
			}
		}

		//スライドバーの値が変わった時に変更する
		private void ChangeSliderEvent(float scale, SettingSlider.SliderType sliderType)
		{
			// Volume is saved under the slider's key, and SoundService reloads its settings so the
			// change is heard at once.
			SingletonComponent<SaveDataService>.Instance.SetValue(SettingSlider.GetSaveDataKeyByType(sliderType), scale);
			SingletonComponent<SoundService>.Instance.UpdateSettings();
		}

		#endregion

	}
}
