/*
 * Shows the action buttons that fit the current worship state and room type, and turns each
 * button's click into one integer code on onClickEvent. ChangeState stores a new state and room
 * type, then calls SetObject to toggle which buttons are visible. Awake subscribes all six buttons
 * and starts in StateNone with every button hidden. ChangeSetFigurine enables or disables the set
 * button, and only while in StateSet.
 */
namespace Quavibex {
	using System;

	using UnityEngine;
	using UnityEngine.UI;

	using UniRx;

    public class WorshipOperation : MonoBehaviour
    {
		public static class Constants
		{
			public const int ButtonTypeMove = 1;
			public const int ButtonTypeReceipt = 2;
			public const int ButtonTypeSet = 3;
			public const int ButtonTypeReversal = 4;
			public const int ButtonTypeStop = 5;
			public const int ButtonTypeInformation = 6;
			/// <summary>
			/// TypeDetail is the same code as the information button.
			/// </summary>
			public const int TypeDetail = ButtonTypeInformation;
		}

		private const int RoomTypeWorship = 0;
		/// <summary>
		/// State codes passed to ChangeState; RoomTypeWorship is the only room type with its own
		/// layout for the placing states.
		/// </summary>
		private const int StateNone = 0;
		private const int StateAppraisal = 1;
		private const int StateSet = 2;
		private const int StateDisplay = 4;
		private const int StateMoving = 5;

		public event Action<int> onClickEvent;

		[SerializeField]
		public Button informationButton;
		[SerializeField]
		public Button moveButton;
		[SerializeField]
		public Button receiptButton;
		[SerializeField]
		public Button setButton;
		[SerializeField]
		public Button reversalButton;
		[SerializeField]
		public Button stopButton;

		private int roomType;
		private bool isSetFigurine;
		private int state;

		private void Awake()
		{
			roomType = RoomTypeWorship;
			// The set button starts enabled, and ChangeSetFigurine may turn it off later.
			isSetFigurine = true;
			state = StateNone;

			// All six buttons must be assigned in the inspector, because Awake dereferences each
			// one.
			informationButton.OnClickAsObservable().Subscribe(_ => OnClickInformationButton());
			moveButton.OnClickAsObservable().Subscribe(_ => OnClickMoveButton());
			receiptButton.OnClickAsObservable().Subscribe(_ => OnClickReceiptButton());
			setButton.OnClickAsObservable().Subscribe(_ => OnClickSetButton());
			reversalButton.OnClickAsObservable().Subscribe(_ => OnClickReversalButton());
			stopButton.OnClickAsObservable().Subscribe(_ => OnClickStopButton());

			Init();
		}

		private void Init()
		{
			SetObject();
		}

		public void ChangeState(int state, int roomType)
		{
			// Skips SetObject when neither the state nor the room type has changed.
			if(this.state == state && this.roomType == roomType)
			{
				return;
			}

			this.state = state;
			this.roomType = roomType;
			SetObject();
		}

		private void SetObject()
		{
			// In the worship room, appraisal and display show information, move and receipt, while
			// set and moving show set, reversal and stop.
			if(roomType == RoomTypeWorship)
			{
				switch(state)
				{
					case StateNone:
						informationButton.gameObject.SetActive(false);
						moveButton.gameObject.SetActive(false);
						receiptButton.gameObject.SetActive(false);
						setButton.gameObject.SetActive(false);
						reversalButton.gameObject.SetActive(false);
						stopButton.gameObject.SetActive(false);
						break;
						case StateAppraisal:
						case StateDisplay:
						informationButton.gameObject.SetActive(true);
						moveButton.gameObject.SetActive(true);
						receiptButton.gameObject.SetActive(true);
						setButton.gameObject.SetActive(false);
						reversalButton.gameObject.SetActive(false);
						stopButton.gameObject.SetActive(false);
						break;
					case StateSet:
						case StateMoving:
						informationButton.gameObject.SetActive(false);
						moveButton.gameObject.SetActive(false);
						receiptButton.gameObject.SetActive(false);
						setButton.gameObject.SetActive(true);
						reversalButton.gameObject.SetActive(true);
						stopButton.gameObject.SetActive(true);
						break;
				}			
			}
			else
			{
			// Other room types only ever show the information button; states other than none,
			// appraisal and display leave the buttons as they were.
			switch(state)
				{
					case StateNone:
						informationButton.gameObject.SetActive(false);
						moveButton.gameObject.SetActive(false);
						receiptButton.gameObject.SetActive(false);
						setButton.gameObject.SetActive(false);
						reversalButton.gameObject.SetActive(false);
						stopButton.gameObject.SetActive(false);
						break;
					case StateAppraisal:
					case StateDisplay:
						informationButton.gameObject.SetActive(true);
						moveButton.gameObject.SetActive(false);
						receiptButton.gameObject.SetActive(false);
						setButton.gameObject.SetActive(false);
						reversalButton.gameObject.SetActive(false);
						stopButton.gameObject.SetActive(false);
						break;
				}						
			}
		}

		public void ChangeSetFigurine(bool isSetFigurine)
		{
			// Only StateSet is accepted; in StateMoving the set button keeps its current
			// interactable flag.
			if(state != StateSet)
			{
				return;
			}

			this.isSetFigurine = isSetFigurine;
			setButton.interactable = this.isSetFigurine;
		}

		private void OnClickInformationButton()
		{
			// Each click handler drops the click when nobody has subscribed.
			if(null == onClickEvent)
			{
				return;
			}

			onClickEvent(Constants.ButtonTypeInformation);
		}

		private void OnClickMoveButton()
		{
			if(null == onClickEvent)
			{
				return;
			}

			onClickEvent(Constants.ButtonTypeMove);
		}

		private void OnClickReceiptButton()
		{
			if(null == onClickEvent)
			{
				return;
			}

			onClickEvent(Constants.ButtonTypeReceipt);
		}

		private void OnClickSetButton()
		{
			if(null == onClickEvent)
			{
				return;
			}

			onClickEvent(Constants.ButtonTypeSet);
		}

		private void OnClickReversalButton()
		{
			if(null == onClickEvent)
			{
				return;
			}

			onClickEvent(Constants.ButtonTypeReversal);
		}

		private void OnClickStopButton()
		{
			if(null == onClickEvent)
			{
				return;
			}

			onClickEvent(Constants.ButtonTypeStop);
		}
    }
}
