/*
 * Reads a card id as its decimal digits and edits or tests single positions: the first digit is
 * the category, the fourth the generation and the fifth the rarity. Each static helper builds a
 * fresh CardIdInfo from the id, changes its digit array, and parses the array back into a long.
 */
using UnityEngine;

namespace Quavibex
{
	public class CardHelper
	{ 
		public class CardIdInfo
		{
			public const char CategoryHero    = '1';
			public const char CategoryNpc     = '2';
			public const char CategoryEvil    = '3';
			public const char CategoryVillain = '4';
			public const char CategoryBoss    = '5';
			
			public const string Generation1   = "5001";
			
			/// <summary>
			/// Holds the id's decimal digits, which the setters change in place and ToId parses
			/// back. Rarity throws on ids shorter than five digits, and a negative id puts '-' at
			/// index 0.
			/// </summary>
			private char[] array;
			
			public CardIdInfo(long cardId)
			{
				array = cardId.ToString().ToCharArray();
			}
			
			public char Category
			{
				set { array [0] = value; }
				get { return array [0];}
			}
						
			public char Generation
			{
				set { array [3] = value; }
				get { return array [3];}
			}
			
			public char Rarity
			{
				set { array [4] = value; }
				get { return array [4]; }
			}
			
			public bool IsHero   { get { return this.Category == CategoryHero; } }
			public bool IsNpc    { get { return this.Category == CategoryNpc; } }
			public bool IsEvil    { get { return this.Category == CategoryEvil; } }
			public bool IsVillain	 { get { return this.Category == CategoryVillain; } }
			public bool IsBoss   { get { return this.Category == CategoryBoss; } }
			
			public long ToId()
			{
				return long.Parse(new string(array));
			}
		}
		
		public static long ConvertGeneration1(long cardId)
		{
			CardIdInfo idInfo = new CardIdInfo(cardId);
            
			// Villain ids become hero ids first, so the hero check below also catches them.
			if (idInfo.IsVillain) {
				idInfo.Category = CardIdInfo.CategoryHero;
			}
            
			if (idInfo.IsHero && idInfo.Rarity == '5') {
				idInfo.Generation = '1';
			}
			
			return idInfo.ToId();
		}
		
        public static long ConvertGeneration1New(long cardId)
        {
            CardIdInfo idInfo = new CardIdInfo(cardId);

            if (idInfo.IsVillain)
            {
                idInfo.Category = CardIdInfo.CategoryHero;
            }

            // Reads digits four to seven of the unchanged id, so it needs at least eight digits or
            // Substring throws. For example, 4002500123 becomes a hero, matches 5001, and ends as
            // 1001500123.
            if (idInfo.IsHero && cardId.ToString().Substring(4, 4) == CardIdInfo.Generation1)
            {
                idInfo.Generation = '1';
            }

            return idInfo.ToId();
        }
		
		// Generation 2度撮りで生じた画像3Dへの対応.
		public static long ConvertGeneration1Image3d(long cardId)
		{
			CardIdInfo idInfo = new CardIdInfo(cardId);
            
			if (idInfo.IsVillain) {
				idInfo.Category = CardIdInfo.CategoryHero;
			}
			
			return idInfo.ToId();
		}
		
		public static long ConvertGeneration1Image3dMotion(long cardId)
		{
			CardIdInfo idInfo = new CardIdInfo(cardId);
			
			// The NPC test must come before the category is rewritten, because IsNpc is false
			// afterwards; 2031512 becomes 1032512.
			if (idInfo.IsNpc) {
				idInfo.Generation = '2';
			}
			
			if (idInfo.IsNpc || idInfo.IsVillain) {
				idInfo.Category = CardIdInfo.CategoryHero;
			}

			if (idInfo.IsHero && idInfo.Rarity == '5') {
				idInfo.Generation = '2';
			}
			
			return idInfo.ToId();
		}
		
		public static bool IsEvil(long cardId)
		{
			CardIdInfo idInfo = new CardIdInfo(cardId);
			return idInfo.IsEvil;
		}
		
		public static bool IsBoss(long cardId)
		{
			CardIdInfo idInfo = new CardIdInfo(cardId);
			return idInfo.IsBoss;
		}
		
		public static bool IsUnique(long cardId)
		{
			CardIdInfo idInfo = new CardIdInfo(cardId);
			// True for categories 2, 3 and 5.
			return idInfo.IsNpc || idInfo.IsEvil || idInfo.IsBoss;
		}
	}
}
