/*
 * Holds the app's configuration as a ScriptableObject singleton. It is loaded from a Resources
 * asset named ConfigService, or created empty when none exists. General hands out a runtime copy
 * of the serialized settings, so URI changes made through SetupInitializeUri and SetupUri alter
 * that copy and not the asset. Asset settings are built in code on access to Instance.
 */
namespace Quavibex
{
	using Configs;
    using UnityEngine;
    
	public class ConfigService : ScriptableObject
	{
		/// <summary>
		/// The serialized settings asset; it serves only as the template that General clones.
		/// </summary>
		[SerializeField] Quavibex.Configs.General general;

		private static ConfigService instance;
		private Quavibex.Configs.General generalInstance;

		/// <summary>
		/// 汎用設定を取得する
		/// </summary>
		/// <value>The general.</value>
		public Quavibex.Configs.General General 
		{
			get 
			{
				if (generalInstance == null) 
				{
					// Instantiate copies the asset so runtime changes stay off it; the name is
					// copied back because Instantiate gives the clone a suffixed name.
					generalInstance = Instantiate(general);
					generalInstance.name = general.name;
				}

				return generalInstance;
			}
		}

		/// <summary>
		/// アセットバンドル設定を取得する
		/// </summary>
		/// <value>The asset.</value>
		public Quavibex.Configs.Asset Asset { get; private set; }

		/// <summary>
		/// 設定Serviceのインスタンスを返す
		/// </summary>
		/// <value>The instance.</value>
		public static ConfigService Instance
		{
			get 
			{
				//インスタンスが無い場合はResourcesにあるのも読み込む
				if (instance == null) 
				{
					instance = Resources.Load<ConfigService> ("ConfigService");
				}

				//それでも無い場合はここで生成
				if (instance == null) 
				{
					// Created empty when no Resources asset exists, in which case its general
					// field is unset.
					instance = ConfigService.CreateInstance<ConfigService> ();
				}

				//アセットバンドルの設定ファイルはこっちで作る
				if (instance != null && instance.Asset == null) 
				{
					instance.Asset = new Quavibex.Configs.Asset ();
				}

				return instance;
			}
		}

		/// <summary>
		/// 初期化URI設定を変更する。
		/// </summary>
		/// <param name="uri">Initialize URI.</param>
		public void SetupInitializeUri(string uri)
		{
			this.General.InitializeUri = uri;
		}

		/// <summary>
		/// URI設定を変更する。
		/// </summary>
		/// <param name="appUri">App URI.</param>
		/// <param name="assetUri">Asset URI.</param>
		/// <param name="imgUri">Image URI.</param>
		/// <param name="temporaryUri">TemporaryUri URI.</param>
		public void SetupUri(string appUri = null, string assetUri = null, string imgUri = null, string temporaryUri = null)
		{
			// Only non-empty arguments overwrite current values; null or empty ones leave them
			// unchanged.
			if (!string.IsNullOrEmpty (appUri)) 
			{
				this.General.AppUri = appUri;
			}

			if (!string.IsNullOrEmpty (assetUri)) 
			{
				this.General.AssetUri = assetUri;
			}

			if (!string.IsNullOrEmpty (imgUri)) 
			{
				this.General.ImgUri = imgUri;
			}
			
			if (!string.IsNullOrEmpty (temporaryUri)) 
			{
				this.General.TemporaryUri = temporaryUri;
			}

			// Fallbacks run after the arguments are applied, so SetupUri(appUri: "A") with no
			// other URIs set fills AssetUri, ImgUri and TemporaryUri with "A".
			if (string.IsNullOrEmpty (this.General.AssetUri)) 
			{
				this.General.AssetUri = this.General.AppUri;
			}
			
			if (string.IsNullOrEmpty (this.General.ImgUri)) 
			{
				this.General.ImgUri = this.General.AppUri;
			}
			
			if (string.IsNullOrEmpty (this.General.TemporaryUri)) 
			{
				this.General.TemporaryUri = this.General.AppUri;
			}

			// PaymentUri falls back to LoginUri, not AppUri.
			if (string.IsNullOrEmpty (this.General.PaymentUri)) 
			{
				this.General.PaymentUri = this.General.LoginUri;
			}
		}
    }
}
