/*
 * Displays a character as a RawImage whose material combines a base texture with an expression
 * texture set as _SubTex. A show call clears the image, builds base and expression paths from the
 * id, then loads them either synchronously or in a coroutine. Set applies the base texture and
 * resizes the rect, and SetSub swaps the expression. The ChangePattern methods later swap only the
 * expression for currentId, and the faces array caches expression textures for the synchronous
 * path. bLoad reports whether the last show has finished.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
  public class UICharacter : MonoBehaviour
  {
    [SerializeField]
    private Texture2D noImage;

    private RawImage image;

    private RawImage Image
    {
      get
      {
        if (image != null) return image;
        return image = GetComponent<RawImage>();
      }
    }

    long currentId;
    private bool bLoad;

    Texture2D[] faces;

    public void Awake()
    {
      // The material is copied so that _SubTex and the colours set here affect only this instance.
      Image.material = new Material(Image.material);
      Clear();
      bLoad = false;
    }

    private void OnDestroy()
    {
      // Coroutines started by name can be stopped by name, which is how both of these are started.
      StopCoroutine("InnerShowCharacterAsync");
      StopCoroutine("InnerSetSubAsync");
    }

    #region ShowCharacter
    /// <summary>
    /// デフォ状態のキャラクターを表示
    /// </summary>
    public void ShowCharacter(long id)
    {
      // This uses the asynchronous path with the Normal expression.
      ShowCharacterAsync(id, FacePattern.Normal);
    }

    public void ShowCharacterSync(long id, string pattern)
    {
      // The pattern string is matched against lowercased enum names, and the load runs
      // synchronously.
      ShowCharacter(id, String2Pattern(pattern));
    }

    // 現在キャラ詳細(飯テロメニュー?)で詳細画像を出すのに使用.
    public void ShowCharacterForCardCollection(long id, string pattern = "normal")
    {
      Clear();
      currentId = id;

      // This uses card collection image paths instead of the character paths.
      string basePath = ImageHelper.GetCollectionCardImage(id, FacePattern.Base);
      string subPath = ImageHelper.GetCollectionCardImage(id, String2Pattern(pattern));

      ShowCharacterAsync(basePath, subPath);
    }

    public void ShowCharacterInfotab(long id, string pattern = "normal")
    {
      Clear();
      currentId = id;

      string basePath = ImageHelper.GetCollectionCardImage(id, FacePattern.Base);
      string subPath = ImageHelper.GetCollectionCardImage(id, String2Pattern(pattern));

      ShowCharacterAsync(basePath, subPath);
    }

    /// <summary>
    /// 指定した表情のキャラクターを表示
    /// </summary>
    public void ShowCharacter(long id, FacePattern pattern)
    {
      Clear();
      currentId = id;
      string path = ImageHelper.GetCharacterFullPath(id, FacePattern.Base);
      string subPath = ImageHelper.GetCharacterFullPath(id, pattern);
      ShowCharacter(path, subPath);
    }

    public void ShowCharacterAsync(long id, string pattern)
    {
      ShowCharacterAsync(id, String2Pattern(pattern));
    }
    /// <summary>
    /// 指定した表情のキャラクターを表示(非同期)
    /// </summary>
    public void ShowCharacterAsync(long id, FacePattern pattern)
    {
      Clear();
      currentId = id;
      string path = ImageHelper.GetCharacterFullPath(id, FacePattern.Base);
      string subPath = ImageHelper.GetCharacterFullPath(id, pattern);
      ShowCharacterAsync(path, subPath);
    }

    /// <summary>
    /// 指定した表情のキャラクターを表示
    /// </summary>
    /// <param name="path"></param>
    private void ShowCharacter(string path, string subPath)
    {
      Set(path);
      SetSub(subPath);
      bLoad = true;
    }

    /// <summary>
    /// 指定した表情のキャラクターを表示(非同期)
    /// </summary>
    /// <param name="path"></param>
    private void ShowCharacterAsync(string path, string subPath)
    {
      // 非同期処理開始
      StopCoroutine("InnerShowCharacterAsync");
      // Any pending load is stopped first, so only the latest request applies its textures.
      StartCoroutine("InnerShowCharacterAsync", new[] { path, subPath });
    }

    /// <summary>
    /// 指定した表情のキャラクターを表示(非同期).内部処理
    /// </summary>
    /// <param name="path"></param>
    private IEnumerator InnerShowCharacterAsync(string[] args)
    {
      // bLoad stays false until both textures are applied, so CheckLoad can be polled.
      bLoad = false;
      AssetBundleService assetService = SingletonComponent<AssetBundleService>.Instance;
      using (CoroutineUnifier unifier = new CoroutineUnifier(assetService))
      {
        unifier.Add(assetService.LoadAssetAsyncCoroutine<Texture2D>(args[0], null, BundleCacheLevel.MIN));
        unifier.Add(assetService.LoadAssetAsyncCoroutine<Texture2D>(args[1], null, BundleCacheLevel.MIN));
        yield return unifier.Wait();
      }
      // Once both loads finish, Set and SetSub fetch the same paths again through the synchronous
      // LoadAsset.
      Set(args[0]);
      SetSub(args[1]);
      bLoad = true;
    }
    #endregion
    #region ChangeCharacterPattern
    public void ChangePattern(string pattern)
    {
      ChangePattern(String2Pattern(pattern));
    }
    public void ChangePattern(FacePattern pattern)
    {
      // The cache is indexed by the enum value and emptied by each show call. A miss loads the
      // texture from the character path and stores the result, even when that result is null.
      var tex = faces[(int)pattern];
      if (tex == null)
      {
        string path = ImageHelper.GetCharacterFullPath(currentId, pattern);
        faces[(int)pattern] = SetSub(path);
      }
      else
      {
        Image.material.SetTexture("_SubTex", tex);
      }
    }

    public void ChangePatternAsync(string pattern)
    {
      ChangePatternAsync(String2Pattern(pattern));
    }
    /// <summary>
    /// This path neither uses nor fills the faces cache.
    /// </summary>
    private void ChangePatternAsync(FacePattern pattern)
    {
      string path = ImageHelper.GetCharacterFullPath(currentId, pattern);
      SetSubAsync(path);
    }

    public void ChangePatternAsyncForCardCollection(string pattern)
    {
      string path = ImageHelper.GetCollectionCardImage(currentId, String2Pattern(pattern));
      SetSubAsync(path);
    }
    #endregion
    #region Utility
    private void Set(string path)
    {
      Texture2D tex = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Texture2D>(path, BundleCacheLevel.MIN);
      // Only development builds fall back to noImage. Otherwise a missing texture leaves the image
      // as Clear left it, transparent.
      if (tex == null && ConfigService.Instance.General.IsDevelopment)
      {
        tex = noImage;
      }

      if (tex != null)
      {
        Image.texture = tex;
        Image.color = Color.white;
        // The rect takes the texture's pixel size; for example, a 512 by 1024 texture gives a 512
        // by 1024 rect.
        Image.GetComponent<RectTransform>().sizeDelta = new Vector2(tex.width, tex.height);
      }
    }

    /// <summary>
    /// マテリアルのテクスチャを変更
    /// </summary>
    /// <param name="path"></param>
    private Texture2D SetSub(string path)
    {
      Texture2D tex = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Texture2D>(path, BundleCacheLevel.MIN);
      Image.material.SetTexture("_SubTex", tex);
      return tex;
    }

    /// <summary>
    /// マテリアルのテクスチャを変更(非同期)
    /// </summary>
    /// <param name="path"></param>
    private void SetSubAsync(string path)
    {
      // Earlier runs are not stopped, so with overlapping calls the last load to finish sets
      // _SubTex.
      StartCoroutine("InnerSetSubAsync", path);
    }

    /// <summary>
    /// マテリアルのテクスチャを変更(非同期)
    /// </summary>
    /// <param name="path"></param>
    private IEnumerator InnerSetSubAsync(string path)
    {
      while (true)
      {
        // The loop body runs once: it waits for the load and then applies it.
        yield return SingletonComponent<AssetBundleService>.Instance.LoadAssetAsync<Texture2D>(path);
        break;
      }
      SetSub(path);
    }

    private static FacePattern String2Pattern(string pattern)
    {
      // Matches against lowercased enum names, so the pattern must be lowercase. The result is the
      // position of the matching name in Enum.GetNames, cast to FacePattern; a string with no
      // match gives -1.
      return (FacePattern)System.Array.FindIndex(System.Enum.GetNames(typeof(FacePattern)), (i) => i.ToLower() == pattern);
    }

    /// <summary>
    /// 		ImageにSetされているRawImageを返す.
    /// </summary>
    public RawImage GetImage()
    {
      // Returns the cached field, which Awake has already filled through the Image property.
      return image;
    }

    /// <summary>
    /// 		ImageをSetし終わった場合Trueを返す
    /// </summary>
    /// <returns></returns>
    public bool CheckLoad()
    {
      return bLoad;
    }

    /// <summary>
    /// Reads and writes the _Additive colour on this instance's copy of the material.
    /// </summary>
    public Color Additive
    {
      set { Image.material.SetColor("_Additive", value); }
      get { return Image.material.GetColor("_Additive"); }
    }

    /// <summary>
    /// Reads and writes the _Tint colour on this instance's copy of the material.
    /// </summary>
    public Color Tint
    {
      set { Image.material.SetColor("_Tint", value); }
      get { return Image.material.GetColor("_Tint"); }
    }

    private void Clear()
    {
      // The image stays transparent until Set finds a texture and turns the colour white.
      currentId = 0;
      Image.color = Color.clear;
      Image.material.SetTexture("_SubTex", null);
      // The array gets one slot per FacePattern name, all of them empty.
      faces = new Texture2D[System.Enum.GetNames(typeof(FacePattern)).Length];
      for (int i = 0; i < faces.Length; i++)
      {
        faces[i] = null;
      }
    }
    #endregion
  }
}
