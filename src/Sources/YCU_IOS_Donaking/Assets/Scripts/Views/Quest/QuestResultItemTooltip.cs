/*
 * Sets a tooltip's item name and sizes its frame to the longest line of visible text.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Quavibex
{
	public class QuestResultItemTooltip : MonoBehaviour
	{
		[SerializeField]
		Text				nameText;
		[SerializeField]
		GameObject			messageFrame;

		/// <summary>
		/// The width is 10 plus 15 per character of the longest line after tags are removed;
		/// "&lt;b&gt;Sword&lt;/b&gt;" has 5 visible characters, which gives 85.
		/// </summary>
		public void SetItem(string itemName)
		{
			nameText.text = itemName;
			int maxLength = RowMaxLength( ExceptColorCode(itemName));
			if(messageFrame != null)
			{
				messageFrame.GetComponent<RectTransform>().sizeDelta = new Vector2( Constants.MessageDefaultWidth + (Constants.OneMessageWidth * maxLength),
					messageFrame.GetComponent<RectTransform>().sizeDelta.y);
			}
		}

		/// <summary>
		/// Drops every character from a '&lt;' through the next '&gt;' and keeps the rest.
		/// </summary>
		private string ExceptColorCode( string text )
		{
			string result = string.Empty;
			bool flag = false;
			for( int i = 0 ; i < text.Length ; ++i )
			{
				if( text[i] == '<' )
				{
					flag = true;
				}
				else if( !flag )
				{
					result += text[ i ];
				}
				else if( text[ i ] == '>' )
				{
					flag = false;
				}
			}
			return result;
		}

		/// <summary>
		/// Each line's count includes its newline, so "ab" followed by a newline and then "cde"
		/// counts 3 for both lines; an empty string gives 0.
		/// </summary>
		private int RowMaxLength( string text )
		{
			int maxLength = 0;
			int lastIndex = 0;
			for( int i = 0 ; i < text.Length ; ++i )
			{
				if( text[ i ] == '\n' || i == text.Length -1 ) 
				{
					if( maxLength < i - lastIndex + 1 )
					{
						maxLength = i - lastIndex + 1;
					}
					lastIndex = i + 1;
				}
			}
			return maxLength;
		}
		private static class Constants
		{
			public const int OneMessageWidth = 15;
			public const int MessageDefaultWidth = 10;
		}
	}
}
