/*
 * Holds one figurine's master data, which Initialize reads from a JsonDictionary and Clone copies
 * field by field. Integer values arrive as long and are narrowed to int. The type field falls to
 * TypeFigurineNormal when its key is absent.
 */
using UnityEngine;

namespace Quavibex.Models
{
	public class Figurine : Model
	{
		
        public string figurineId;      			//フィギュアMASTER_ID
        public string iconId;					//アイコンID
        public string figurineName;				//フィギュア名
        public int gridDepth;					//縦タイル数
        public int gridWidth; 					//横列数
        public int gridHeight; 					//フィギュア高さ
        public int gridX; 						//フィギュア横列数
        public int gridY; 						//フィギュア縦タイル数
        public int reversed; 					//固定柄反転
        public int heightPixel; 				//フィギュア最大高さ(pixel)　
        public int passing; 					//通過制限解除
        public int animationFlg; 				//アニメーション有無
        public int type;						//タイプ
        public string description;				//説明文

        public static class Constants
		{
			public const int TypeReversedNormal = 0;
			public const int TypeReversedMirror = 1;

			/// <summary>
			/// Values for the type field. They start at 1, and Initialize passes TypeFigurineNormal
			/// as the default, so an absent type reads as 1 rather than 0.
			/// </summary>
			public const int TypeFigurineNormal = 1;
			public const int TypeFigurinePossess = 2;
			public const int TypeFigurinePut = 3;
			public const int TypeFigurineMove = 4;

		}

        public Figurine()
		{
		}

		public Figurine(JsonDictionary raw) : base(raw)
		{
		}

		/// <summary>
		/// Each key is read with GetValue and a default of matching type: long defaults for the
		/// ints, and string.Empty for the texts.
		/// </summary>
		protected override void Initialize(JsonDictionary raw)
		{
			figurineId = raw.GetValue("figurine_id", string.Empty);
			iconId = raw.GetValue("icon_id", string.Empty);
			figurineName = raw.GetValue("figurine_name", string.Empty);
			gridDepth = (int)raw.GetValue("grid_depth", 0L);
			gridWidth = (int)raw.GetValue("grid_width", 0L);
			gridHeight = (int)raw.GetValue("grid_height", 0L);
			gridX = (int)raw.GetValue("grid_x", 0L);
			gridY = (int)raw.GetValue("grid_y", 0L);
			reversed = (int)raw.GetValue("reversed", 0L);
			heightPixel = (int)raw.GetValue("height_pixel", 0L);
			animationFlg = (int)raw.GetValue("animation_flg", 0L);
			passing = (int)raw.GetValue("passing", 0L);
			type = (int)raw.GetValue("type", (long)Constants.TypeFigurineNormal);
			description = raw.GetValue("description", string.Empty);
		}

		/// <summary>
		/// Builds a new instance through the parameterless constructor, so no JsonDictionary is
		/// involved, and copies all fourteen fields by assignment. Any field added to the class
		/// must also be added here, or the copy keeps its C# default.
		/// </summary>
		public Figurine Clone()
		{
			return new Figurine
			{
				figurineId = this.figurineId,
				iconId = this.iconId,
				figurineName = this.figurineName,
				gridDepth = this.gridDepth,
				gridWidth = this.gridWidth,
				gridHeight = this.gridHeight,
				gridX = this.gridX,
				gridY = this.gridY,
				reversed = this.reversed,
				animationFlg = this.animationFlg,
				passing = this.passing,
				type = this.type,
				description = this.description,
                heightPixel = this.heightPixel
			};
		}

	}
}
