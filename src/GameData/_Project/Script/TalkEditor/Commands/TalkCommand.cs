/*
 * Base for talk commands with Invoke and Finish; both callbacks are static, so every command
 * shares them.
 */
using UnityEngine;
using System;

namespace Quavibex
{
  public abstract class TalkCommand : MonoBehaviour
  {
    public static Action continueCallback;
    public static Action endCallback;

    public abstract void Invoke(JsonObject args);

    public abstract void Finish();
  }
}
