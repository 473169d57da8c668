/*
 * Delays the script by args[4] milliseconds and then calls the shared continue callback; in fast
 * mode it calls the supplied callback at once instead.
 */
using UnityEngine;
using System;
using UniRx;

namespace Quavibex
{
  public class Wait : MonoBehaviour
  {
    public IDisposable Stream { get; private set; }

    public void Process(JsonObject args, Action callback)
    {
      if(TalkView.playMode == TalkPlayMode.Fast) {
        callback();
        return;
      }      

      Stream = Observable
        .Timer(TimeSpan.FromMilliseconds((double)args[4]))
        .Subscribe(_ => InvokeCallback());
    }
    
    public void InvokeCallback()
    {
      // Stream is null once the wait has fired, so repeated calls do nothing.
      if (Stream == null)
      {
        return;
      }

      Stream.Dispose();
      Stream = null;
      TalkCommand.continueCallback();
    }
  }
}
