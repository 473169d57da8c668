/*
 * Lays out a string vertically in the UI. Each character becomes its own child Text, sized to a
 * font-size square and stacked downward, and each newline starts a new column to the left.
 * Characters in the Constants sets are rotated or nudged so that brackets, long marks, punctuation
 * and small kana sit correctly. Rebuilding destroys the earlier children first, and SetGrayScale
 * recolours the Texts that were built.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
	/**
	 * 縦書きテキストを生成するクラス
	 */
	 [Serializable]
	[ExecuteInEditMode]
	public class VerticalText : MonoBehaviour {
		/// <summary>
		/// Each set is tested one char at a time by checkControlString.
		/// </summary>
		private static class Constants
		{
			public const string CONTROL_STRING_PARENTHESES = "「」『』[](){}【】";
			public const string CONTROL_STRING_OVER_UPPER = "ーー〜～＝";
			public const string CONTROL_STRING_OVER_LOWER = "-~=";
			public const string CONTROL_STRING_SYMBOL_UPPER = "、。";
			public const string CONTROL_STRING_SYMBOL_LOWER = ",.";
			public const string CONTROL_STRING_PSEUDONYM = "ぁぃぅぇぉっゃゅょゎァィゥェォヵㇰヶㇱㇲッㇳㇴㇵㇶㇷㇷ゚ㇸㇹㇺャュョㇻㇼㇽㇾㇿヮ";
			public const string CONTROL_STRING_LINEBREAK = "\n";
		}
		/// <summary>
		/// There is one GameObject per input character, newlines included.
		/// </summary>
		public GameObject[] goTextList;
		public string sInputString;
		
		public Color colorFont = Color.white;
		public int nFontSize;
		public Font textFont;

		public int nIntervalVertical;
		public int nIntervalHorizontal;

		public bool bUseOutline;
		public Color colorOutline = Color.white;
		public int nOutlineDistanceX = 1;
		public int nOutlineDistanceY = -1;

		public bool bUseShadow;
		public Color colorShadow = Color.white;
		public int nShadowDistanceX = 1;
		public int nShadowDistanceY = -1;

		public bool isAddOutLineScript;

		/// <summary>
		/// This runs parallel to goTextList and stays null at each newline's index.
		/// </summary>
		private Text[] m_textList;

		// 文字列をテキストとして生成
		public void SetInputText(string inputString)
		{
			MakeTextObject(inputString);
		}

		// テキストを生成する
		private void MakeTextObject(string inputString)
		{
			// The old objects are destroyed before building, so repeated calls replace the layout
			// instead of stacking on it.
			sInputString = inputString;

			DestroyTextObject();

			goTextList = new GameObject[sInputString.Length];
			m_textList = new Text[sInputString.Length];

			// column is the position down the current line. line counts the newlines so far, and
			// it moves x to the left.
			int column = 0;
			int line = 0;

			for (int i = 0; i < sInputString.Length; i++) {

				goTextList[i] = new GameObject ();
				//テキスト生成
				Text newText = goTextList [i].AddComponent<Text>();
				newText.text = sInputString;
				newText.name ="verticalChar" + i;
				newText.text = sInputString [i].ToString ();						//一文字ずつ設定
				newText.fontSize = nFontSize;					
				newText.color = colorFont;
				newText.font = textFont;
				newText.alignment = TextAnchor.MiddleCenter;
				newText.verticalOverflow = VerticalWrapMode.Overflow;
				newText.raycastTarget = false;

				//アウトラインをつける
				if (this.bUseOutline) {

					Outline tOutline = goTextList [i].AddComponent<Outline>();
					tOutline.effectColor = colorOutline;
					tOutline.effectDistance = new Vector2(nOutlineDistanceX,nOutlineDistanceY);  

				}

				//影をつける
				if (this.bUseShadow) {

					Shadow tShadow = goTextList [i].AddComponent<Shadow>();
					tShadow.effectColor = colorShadow;
					tShadow.effectDistance = new Vector2 (nShadowDistanceX, nShadowDistanceY);

				}

				if(!bUseOutline && isAddOutLineScript) {
						AddOutLine outLine = goTextList[i].AddComponent<AddOutLine>();
						outLine.Init();
					}

				//サイズ調整
				RectTransform rect = goTextList [i].GetComponent<RectTransform>();
				// Each character occupies a square cell one font size wide.
				rect.sizeDelta = new Vector2 (nFontSize, nFontSize);

				//登録
				goTextList[i].transform.SetParent(this.gameObject.transform, false);

				//文字により座標をずらす
				float localY = 0;
				// These offsets are added to the cell position set below: x =
				// -line*nIntervalHorizontal*nFontSize + localX, and y = -column*(nFontSize +
				// nIntervalVertical) + localY. For example, with font 40 and both intervals set to
				// 1 and 2, the third character of the second line gets x = -40 and y = -84.
				float localX = 0;

				// Only the first matching set applies, in the order tested here.
				if (checkControlString (sInputString [i], Constants.CONTROL_STRING_PARENTHESES)
					|| checkControlString( sInputString[i], Constants.CONTROL_STRING_OVER_UPPER)) {

					// A quarter turn clockwise makes brackets and long marks run along the
					// vertical line.
					newText.transform.Rotate (new Vector3 (0, 0, -90));
				} else if (checkControlString (sInputString [i],Constants.CONTROL_STRING_OVER_LOWER)) {
					newText.transform.Rotate (new Vector3 (0, 0, -90));
					localX = nFontSize/8f;
				} else if (checkControlString (sInputString [i],Constants.CONTROL_STRING_SYMBOL_UPPER)) {
					// Integer division applies, so a font of 25 gives 12 for both offsets.
					localY = nFontSize / 2;
					localX = nFontSize / 2;
				} else if (checkControlString (sInputString [i],Constants.CONTROL_STRING_SYMBOL_LOWER)) {
					localY = nFontSize / 2;
					// A font of 40 gives 10 to the right and 20 up.
					localX = nFontSize / 2 / 2;
				} else if (checkControlString (sInputString [i], Constants.CONTROL_STRING_PSEUDONYM)) {
					// A font of 40 gives a shift of 5 to the right.
					localX = nFontSize / 2 / 4;
				} else if (checkControlString (sInputString [i] , Constants.CONTROL_STRING_LINEBREAK)) {
					// The newline's object has already been created and parented, but it is not
					// positioned, not recorded in m_textList, and does not advance column.
					column = 0;
					line++;
					continue;
				}

				//文字列ごとにずれた分補正する
				goTextList [i].transform.localPosition 
				= new Vector3 ((- line * nIntervalHorizontal * nFontSize) + localX,(- column * nFontSize) + localY - nIntervalVertical * column, 1); //文字の間隔を少しつける

				m_textList[i] = newText;

				//テキストを縦に積み上げる
				column++;
			}
		}

		public void DestroyTextObject()
		{
			// If nothing has been built yet, there is nothing to remove.
			if (goTextList == null) {
				return;
			}
			Array.ForEach( goTextList, ( i) => 
				{
				// DestroyImmediate is used because, under ExecuteInEditMode, deferred Destroy
				// cannot be used outside play mode.
				DestroyImmediate(i);
				});
			goTextList = null;
		}

		/// <summary>
		/// Returns true when the character occurs in the set. Matching is by single UTF-16 char, so
		/// each unit of a multi-unit entry matches on its own.
		/// </summary>
		private bool checkControlString( char sInput, string sComp)
		{
			bool isCheckChar = false;
			for (int i = 0; i < sComp.Length; i++) 
			{
				if (sInput == sComp[i])
				{
					isCheckChar = true;
					break;
				}
			}

			return isCheckChar;
		}

		/// <summary>
		/// SetInputText must have run first, because m_textList is only created there. Null slots
		/// from newlines are skipped, and turning gray off sets plain white.
		/// </summary>
		public void SetGrayScale (bool isGray)
		{
			if (isGray) {
				foreach (var item in m_textList) {
					if (item != null) {
						item.color = Color.gray;
					}
				}
			} else {
				foreach (var item in m_textList) {
					if (item != null) {
						item.color = Color.white;
					}
				}
			}
		}
	}
}
