/*
 * Builds the choice buttons for a talk branch. Each CreateSelectionButton call reads the text,
 * jump route, jump id and colour from the arguments, instantiates the matching coloured prefab
 * under the selection container and keeps it in a list. A click removes every button and then
 * forwards the clicked one to the stored handler.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Quavibex.Models;

namespace Quavibex
{
  public class SelectionManager : MonoBehaviour
  {
    [SerializeField]
    private GameObject selectionManager;
    [SerializeField]
    private SelectionButton selectionWhiteButtonPrefab;
    [SerializeField]
    private SelectionButton selectionBlueButtonPrefab;
    [SerializeField]
    private SelectionButton selectionRedButtonPrefab;

    private List<SelectionButton> selectionButtons = new List<SelectionButton>();

    /// <summary>
    /// Overwritten by each CreateSelectionButton call, so all buttons report to the handler passed
    /// last.
    /// </summary>
    private Action<SelectionButton> onClickEvent;

    public void CreateSelectionButton(string id, JsonObject args, Action<SelectionButton> onClickEvent)
    {
      var text = (string)args[Constants.SelectionTextIndex];
      var route = (string)args[Constants.JumpRouteIndex];
      var jumpId = (string)args[Constants.JumpIdIndex];
      var input = (string)args[Constants.SelectionColorIndex];
      // True only for "red" and the two spellings of the pure-red hex code, the same values that
      // GetPrefab maps to the red prefab.
      var isRed = input == "red" || input == "#FF0000" || input == "#ff0000" ? true : false;

      this.onClickEvent = onClickEvent;

      var picker = Instantiate(GetPrefab(input));
      picker.transform.SetParent(selectionManager.transform, false);
      picker.Initialize(text, id, route, jumpId, isRed, OnClick);
      selectionButtons.Add(picker);
    }

    public void OnClick(SelectionButton button)
    {
      // Destroy is deferred to the end of the frame, so the clicked button can still be read
      // inside the handler.
      DestroySelectionButtonAll();
      onClickEvent(button);
    }

    public void DestroySelectionButtonAll()
    {
      selectionButtons.ForEach((i) => Destroy(i.gameObject));
      selectionButtons.Clear();
    }

    public SelectionButton GetPrefab(string color)
    {
      switch (color)
      {
        case "blue" : case "#0000FF" : case "#0000ff" : return selectionBlueButtonPrefab;
        case "red" : case "#FF0000" : case "#ff0000" : return selectionRedButtonPrefab;
        // The switch is case-sensitive, so "Blue" or any value not listed falls back to the white
        // prefab.
        case "white" : case "#FFFFFF" : case "#ffffff" : default: return selectionWhiteButtonPrefab;
      }
    }

    private static class Constants
    {
      public const int SelectionTextIndex = 0;
      public const int JumpRouteIndex = 1;
      public const int JumpIdIndex = 2;
      public const int SelectionColorIndex = 3;
    }
  }
}
