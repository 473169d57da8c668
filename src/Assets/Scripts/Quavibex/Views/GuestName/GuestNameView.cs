/*
 * A modal where the player types a guest nickname. Editing the field toggles the submit button.
 * Submitting asks the server whether the name is available, and on success opens a
 * GuestRestoreView showing the name and restore code. When that view completes, the name is sent
 * as the guest name, then the context's completion or cancel callback runs and the view removes
 * itself. Server result codes select the error text shown under the field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Quavibex.Commands;
using Quavibex.Models;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex {
  public sealed class GuestNameView : ViewBase {
    public class Context : ViewContext {
      public UnityEngine.Events.UnityAction OnCancel = () => {};
      public UnityEngine.Events.UnityAction OnComplete = () => {};
    }

    public enum ResultCode {
      Success = 0,
      Invalid,
      LimitOver
    }

    private
    Context context;

    [SerializeField] Button closeButton;
    [SerializeField] Button submitButton;
    [SerializeField] InputField codeField;
    [SerializeField] Text errorMessage; // 入力エラー表示

    // ResultCode の内容を文字列に変換
    static readonly string[] errorMessages = { string.Empty, "使用できない文字が含まれています", "入力可能文字数を超えています" };

    // 初期化
    public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent) {
      // The context supplies the OnCancel and OnComplete callbacks that OnClose and OnComplete run
      // before the view removes itself.
      this.context = viewLoadEvent.Context as Context;
      // Closeボタンのイベントを登録
      this.closeButton.OnClickAsObservable().Subscribe(_ => this.OnClose());
      this.submitButton.OnClickAsObservable().Subscribe(_ => this.OnConfirm());
      this.submitButton.interactable = false;
      this.errorMessage.gameObject.SetActive(false);

      yield break;
    }


    public void OnValueChanged() {
      // Submit stays disabled while the field is empty, so Confirm never sends an empty name from
      // a button press.
      this.submitButton.interactable = (this.codeField.text != string.Empty);
      // Typing clears the red error tint that ErrorMessage applied to the field.
      this.codeField.image.color = Color.white;
    }

    public void OnEndEdit() {
      this.submitButton.interactable = (this.codeField.text != string.Empty);
    }

    // 確認APIを投げる
    void OnConfirm() {
      StartCoroutine(this.Confirm());
    }

    // 確認APIを投げるコルーチン
    IEnumerator Confirm() {
      var guestName = this.codeField.text;
      var rpc = SingletonComponent<RpcService>.Instance;
      var response = rpc.ObtainResponse();
      yield return rpc.CallWait(User.CheckAvailableNickname(guestName), response);

      // The server code is compared as an int, so 0 means success and the other values index
      // errorMessages.
      var resultCode = (int)response.result["result_code"];

      if (resultCode == (int)ResultCode.Success) {
        // Hide any earlier error before handing off to the restore view, whose OnComplete leads
        // into Submit.
        this.ErrorMessage(false);
        // ビュー表示
        SingletonComponent<ViewService>.Instance.AddModalView(new GuestRestoreView.Context {
          Nickname = guestName,
          RestoreCode = SingletonComponent<GuestService>.Instance.RestoreCode,
          OnComplete = this.OnSubmit
        });
      } else {
        // エラーメッセージ表示
        var errorMessage = errorMessages.ElementAtOrDefault(resultCode);
        // ElementAtOrDefault gives null for codes outside 0 to 2, for example 5, so the label is
        // shown but keeps whatever text it had before.
        this.ErrorMessage(true, errorMessage);
      }
    }

    // ゲスト名設定APIを投げる
    void OnSubmit() {
      StartCoroutine(this.Submit());
    }

    // ゲスト名設定APIを投げるコルーチン
    IEnumerator Submit() {
      var rpc = SingletonComponent<RpcService>.Instance;

      var responce = rpc.ObtainResponse();
      yield return rpc.CallWait(User.SetGuestName(this.codeField.text), responce);

      // Success is 0 in both result enums. Any other code is treated like a cancel through
      // OnClose.
      if ((int)responce.result["result_code"] == (int)GuestRestoreView.ResultCode.Success) {
        this.OnComplete ();
      } else {
        this.OnClose();
      }
    }

    // 完了時
    void OnComplete() {
      context.OnComplete();
      RemoveSelf();
    }

    // 閉じたときの処理
    void OnClose() {
      context.OnCancel();
      RemoveSelf();
    }

    void ErrorMessage(bool visible, string message = null) {
      errorMessage.gameObject.SetActive(visible);
      // Light red tint while an error is visible, plain white otherwise.
      this.codeField.image.color = (visible ? new Color32(0xFF, 0xCD, 0xCD, 0xFF) : new Color32(0xFF, 0xFF, 0xFF, 0xFF));

      // A null message leaves the previous text in place, so hiding the error keeps the old text
      // for the next time it is shown.
      if (message != null) {
        this.errorMessage.text = message;
      }
    }
  }
}
