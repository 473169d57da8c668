/*
 * Plays a sprite-sheet animation on a mesh by swapping the mesh UVs and transform on each
 * LateUpdate. SetSpritesJson parses the atlas JSON into one SpriteData per frame, holding a UV
 * quad, a centring offset and a scale. SetOrders sets the base and per-frame sorting orders, and
 * Play starts playback. SetSpritesJson must run before playback, because SetUV reads its frame
 * list. LateUpdate draws the current frame through UpdateView, which applies the loop type and the
 * order table, and then advances currentFrame at 30 frames per second. UVAnimatorBase below is the
 * API that UVAnimatorUI also implements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    /// <summary>
    /// UVアニメーションコンポーネント
    /// </summary>
    public class UVAnimator : UVAnimatorBase
    {
        /// <summary>
        /// ループタイプ (JobAnimation.loop の値)
        /// </summary>
        public enum Type
        {
            /// <summary>1回再生して止まる</summary>
            Once = 0,
            /// <summary>ループ</summary>
            Loop = 1,
            /// <summary>送りフレームを再生してからループへ切り替え</summary>
            Stand = 2,
        }

        /// <summary>MeshRenderer</summary>
        [SerializeField]
        private MeshRenderer meshRenderer = null;
        /// <summary>MeshFilter</summary>
        [SerializeField]
        private MeshFilter mesh = null;

        /// <summary>画像使用基底オーダー</summary>
        private int baseOrder = 0;
        /// <summary>デフォルトオーダー</summary>
        private int defaultOrder = 0;

        /// <summary>Mateiral</summary>
        private Material Mat
        {
            // Renderer.material gives this renderer its own material instance, so the color, tint
            // and alpha setters don't change other renderers that share the asset.
            get { return meshRenderer.material; }
        }

        /// <summary>
        /// 現在のフレーム数
        /// </summary>
        public override float currentFrame { get; protected set; }
        /// <summary>
        /// オフセットフレーム
        /// </summary>
        public int offsetFrame { get; private set; }
        /// <summary>
        /// リミットフレーム
        /// </summary>
        public int limitFrame { get; private set; }
        /// <summary>
        /// 最大フレーム
        /// </summary>
        public int maxFrame { get; private set; }
        /// <summary>
        /// ループタイプ
        /// </summary>
        public int loop { get; private set; }
        /// <summary>
        /// 停止フラグ
        /// </summary>
        public bool stop { get; private set; }
        /// <summary>
        /// 再生フラグ
        /// </summary>
        public bool isPlay { get; private set; }

        /// <summary>
        /// 現在のモーション
        /// </summary>
        public string currentMotion { get; private set; }
        /// <summary>
        /// 色
        /// </summary>
        public override Color color
        {
            get
            {
                return Mat.color;
            }
            set
            {
                // Only RGB is taken from the value and the current alpha is kept, so color and
                // alpha can be set independently.
                var alpha = color.a;
                Mat.color = new Color(value.r, value.g, value.b, alpha);
            }
        }
        /// <summary>
        /// ティント色
        /// </summary>
        public override Color tint
        {
            get
            {
                return Mat.GetColor("_Tint");
            }
            set
            {
                // Same rule as color, applied to the shader's _Tint property.
                var alpha = tint.a;
                Mat.SetColor("_Tint", new Color(value.r, value.g, value.b, alpha));
            }
        }
        /// <summary>
        /// アルファ値
        /// </summary>
        public override float alpha
        {
            get
            {
                return Mat.color.a;
            }
            set
            {
                var color = Mat.color;
                Mat.color = new Color(color.r, color.g, color.b, value);
            }
        }
        /// <summary>
        /// 設定済みフラグ
        /// </summary>
        public override bool Valid { get; protected set; }
        /// <summary>
        /// 描画オーダー
        /// </summary>
        public int Order
        {
            // The setter adds baseOrder, but the getter returns the full sortingOrder. With
            // baseOrder 100, setting Order = 3 reads back as 103.
            get { return meshRenderer.sortingOrder; }
            set { meshRenderer.sortingOrder = baseOrder + value; }
        }

        /// <summary>スプライト位置</summary>
        public Vector2 basePosition = new Vector2(0f, 67f * 0.001f);
        /// <summary>全部のスプライト情報</summary>
        private List<SpriteData> spriteDatas = new List<SpriteData>();

        // =========================================================== //
        #region MonoBehaviour method

        /// <summary>
        /// 開始イベント
        /// </summary>
        void Start()
        {
            // Marks the mesh for frequent updates, because SetUV rewrites its UVs on every drawn
            // frame.
            mesh.mesh.MarkDynamic();
        }

        #endregion
        // =========================================================== //
        #region public method

        /// <summary>
        /// テクスチャセット
        /// </summary>
        public override void SetTexture(Texture texture, int limitFrame, float width = 360, float height = 500)
        {
            // Resets the playback position and derives grid values from a cell size in pixels. A
            // 1800-pixel-wide texture with width 360 gives xnum 5 and a UV cell width of 0.2, and
            // baseScale becomes (0.36, 0.5) for the default 360×500.
            currentFrame = 0f;
            offsetFrame = 0;
            this.limitFrame = limitFrame;

            Mat.mainTexture = texture;

            xnum = Mathf.FloorToInt(texture.width / width);
            this.width = width / texture.width;
            this.height = height / texture.height;
            baseScale = new Vector2(width, height) * 0.001f;

            Valid = true;
        }
        /// <summary>
        /// JSONセット
        /// </summary>
        public override void SetSpritesJson(JsonDictionary json, int limitFrame)
        {
            // フレーム情報を取得
            frames = new List<JsonObject>(json[SpriteData.Keys.Frames].dictionary.Values);
            // maxFrame is the number of frames in the JSON and ends the Stand phase, while
            // limitFrame ends the Once and Loop phases.
            maxFrame = frames.Count;
            this.limitFrame = limitFrame;

            // テクスチャ情報を取得
            var meta = json[SpriteData.Keys.Meta];
            textureWidth = (float)meta[SpriteData.Keys.Size]["w"];
            textureHeight = (float)meta[SpriteData.Keys.Size]["h"];

            // データ生成
            spriteDatas.Clear();
            // Each frame is converted once here, so UpdateView only copies precomputed data.
            for (var index = 0; index < maxFrame; index++)
            {
                spriteDatas.Add(CreateSpriteData(index));
            }
        }
        /// <summary>
        /// オーダーセット
        /// </summary>
        /// <param name="baseOrder">基底オーダー</param>
        /// <param name="defaultOrder">デフォルトオーダー</param>
        /// <param name="orders">オーダー設定テーブル</param>
        public override void SetOrders(
            int baseOrder,
            int defaultOrder = 0,
            Dictionary<int, int> orders = null)
        {
            this.baseOrder = baseOrder;
            this.defaultOrder = defaultOrder;

            // Applies defaultOrder at once, so sortingOrder becomes baseOrder + defaultOrder
            // before any frame plays.
            Order = defaultOrder;
            this.orders = orders;
        }
        /// <summary>
        /// 再生
        /// </summary>
        /// <param name="loop">ループタイプ</param>
        /// <param name="startFrame">開始フレーム</param>
        /// <param name="offsetFrame">オフセットフレーム</param>
        /// <param name="stop">ストップフラグ</param>
        public override void Play(
            int loop = 0,
            int startFrame = 0,
            int offsetFrame = 0,
            bool stop = false)
        {
            isPlay = true;
            this.loop = loop;
            // Play doesn't touch the texture or the frame data, so SetSpritesJson must already
            // have run.
            currentFrame = startFrame;
            this.offsetFrame = offsetFrame;
            this.stop = stop;
        }
        /// <summary>
        /// ループタイプを指定して再生
        /// </summary>
        public void Play(Type type, int startFrame = 0, int offsetFrame = 0, bool stop = false)
        {
            Play((int)type, startFrame, offsetFrame, stop);
        }
        /// <summary>
        /// リセット
        /// </summary>
        public override void Reset()
        {
            Valid = false;
            isPlay = false;
            // Unity also calls a method named Reset in the editor when the component is added or
            // reset. At run time this clears Valid, stops playback and makes the material fully
            // transparent.
            alpha = 0f;
        }

        #endregion
        // =========================================================== //
        #region private method

        /// <summary>
        /// 更新
        /// </summary>
        void LateUpdate()
        {
            if(!isPlay)
            {
                return;
            }

            // The frame is drawn before currentFrame advances, so the first drawn frame is exactly
            // startFrame. With stop set, the same frame is redrawn on each LateUpdate.
            UpdateView();
            if(!stop)
            {
                // Advances 30 frames per second, so a smoothDeltaTime of 0.02 adds 0.6 frames.
                currentFrame += 30f * Time.smoothDeltaTime;
            }
        }
        /// <summary>
        /// 見た目の更新
        /// </summary>
        private void UpdateView()
        {
            // Stand (2) plays the lead-in until currentFrame reaches maxFrame, then turns into
            // Loop from frame 0 with no offset. Loop values other than 0 and 2 all take the Loop
            // path below.
            if(loop == 2)
            {
                if(currentFrame >= maxFrame)
                {
                    // 送りフレームでループへ切り替え
                    loop = 1;
                    currentFrame = 0f;
                    offsetFrame = 0;
                }
            }
            else
            {
                if(currentFrame >= limitFrame)
                {
                    // Once (0) stops without drawing, so the mesh keeps the last frame it showed.
                    if(loop == 0)
                    {
                        Finish();
                        return;
                    }
                    else
                    {
                        // ループする
                        currentFrame = 0f;
                        // Each loop restarts at the default order, so orders set during the
                        // previous pass don't carry over.
                        Order = defaultOrder;
                    }
                }
            }

            // 現在の表情のオーダー
            var index = offsetFrame + Mathf.FloorToInt(currentFrame);
            // The order table is keyed by the 1-based sheet index, offset included. offsetFrame 10
            // and currentFrame 4.7 give index 14 and look up key 15. Frames without a key keep the
            // current order.
            if(orders != null && orders.ContainsKey(index + 1))
            {
                Order = orders[index + 1];
            }

            SetUV(index);
        }
        /// <summary>
        /// 終了
        /// </summary>
        private void Finish()
        {
            isPlay = false;
        }

        private int xnum;
        private float width;
        private float height;
        private Vector2 baseScale;
        private List<JsonObject> frames;
        private float textureWidth;
        private float textureHeight;
        private Dictionary<int, int> orders;

        private Vector2[] GetUV(int index)
        {
            var x = (index % xnum) * width;
            var y = 1f - (index / xnum + 1) * height;
            transform.localPosition = basePosition;
            transform.localScale = baseScale;

            return new Vector2[4] {
                    new Vector2(x, y),
                    new Vector2(x + width, y + height),
                    new Vector2(x + width, y),
                    new Vector2(x, y + height),
                };
        }

        private void SetUV(int index)
        {
            // Indexes past the last parsed frame are skipped, which leaves the previous UVs and
            // transform in place.
            if(index >= frames.Count)
            {
                return;
            }

            var spriteData = spriteDatas[index];
            mesh.mesh.uv = spriteData.uv;
            // The frame's centring offset is added to basePosition, and its scale replaces the
            // transform scale.
            transform.localPosition = basePosition + spriteData.offset;
            transform.localScale = spriteData.scale;
        }

        private SpriteData CreateSpriteData(int index)
        {
            var frame = frames[index];

            var frame0 = frame[SpriteData.Keys.Frame];
            // Atlas pixel coordinates become UV fractions. y is flipped because the atlas measures
            // from the top while UVs start at the bottom. For a 1024×1024 texture and a frame at x
            // 512, y 256 with size 256×128, this gives x 0.5, y 0.75 (the top edge), w 0.25 and h
            // 0.125.
            var x = (float)frame0["x"] / textureWidth;
            var y = 1f - (float)frame0["y"] / textureHeight;
            var w = (float)frame0["w"] / textureWidth;
            var h = (float)frame0["h"] / textureHeight;

            var sourceSize = frame[SpriteData.Keys.SourceSize].dictionary;
            var spriteSourceSize = frame[SpriteData.Keys.SpriteSourceSize].dictionary;

            // センタリング・jsonの値はインチなんでmmに直す＋postimageはYが逆（上が＋，下が－）
            var ssx = (float)spriteSourceSize["x"] - ((int)sourceSize["w"] - (int)spriteSourceSize["w"]) * 0.5f;
            var ssy = (float)spriteSourceSize["y"] - ((int)sourceSize["h"] - (int)spriteSourceSize["h"]) * 0.5f;
            // ssx and ssy place the trimmed sprite's centre relative to the untrimmed source
            // centre. For a 100×100 source with a trimmed 60×40 rect at (10, 20): ssx = 10 − 20 =
            // −10 and ssy = 20 − 30 = −10. After the y flip and the 0.001 scale, the offset is
            // (−0.01, 0.01).
            var offset = new Vector2(ssx, -ssy) * 0.001f;

            Vector2[] uv;
            if((bool)frame[SpriteData.Keys.Rotated])
            {
                // A rotated frame lies turned in the atlas, so its footprint spans h across and w
                // down from the top-left corner.
                uv = new Vector2[4]
                {
                    new Vector2(x, y),
                    new Vector2(x + h, y - w),
                    new Vector2(x, y - w),
                    new Vector2(x + h, y),
                };
            }
            else
            {
                // With the example above, the unrotated corners are (0.5, 0.625), (0.75, 0.75),
                // (0.75, 0.625) and (0.5, 0.75): bottom-left, top-right, bottom-right, top-left.
                uv = new Vector2[4]
                {
                    new Vector2(x, y - h),
                    new Vector2(x + w, y),
                    new Vector2(x + w, y - h),
                    new Vector2(x, y),
                };
            }

            // Scale is the trimmed size times 0.001, so a 60×40 sprite becomes (0.06, 0.04).
            var scale = new Vector2((float)spriteSourceSize["w"], (float)spriteSourceSize["h"]) * 0.001f;
            return new SpriteData(uv, offset, scale);
        }
        #endregion
    }

    /// <summary>
    /// Precomputed data for one atlas frame. The three-argument constructor, used by UVAnimator,
    /// leaves x, y, w, h and rotated at their defaults. UVAnimatorUI uses the full constructor,
    /// because SetSprite reads those fields.
    /// </summary>
    public class SpriteData
    {
        public readonly Vector2[] uv;
        public readonly Vector2 offset;
        public readonly Vector2 scale;
        public readonly float x;
        public readonly float y;
        public readonly float w;
        public readonly float h;
        public readonly bool rotated;
        public SpriteData(Vector2[] uv, Vector2 offset, Vector2 scale)
        {
            this.uv = uv;
            this.offset = offset;
            this.scale = scale;
        }

        public SpriteData(
            float x,
            float y,
            float w,
            float h,
            bool rotated,
            Vector2[] uv,
            Vector2 offset,
            Vector2 scale)
        {
            this.x = x;
            this.y = y;
            this.w = w;
            this.h = h;
            this.rotated = rotated;
            this.uv = uv;
            this.offset = offset;
            this.scale = scale;
        }

        /// <summary>
        /// Short key names read from the atlas JSON.
        /// </summary>
        public class Keys
        {
            /// <summary>fs</summary>
            public const string Frames = "fs";
            /// <summary>f</summary>
            public const string Frame = "f";
            /// <summary>r</summary>
            public const string Rotated = "r";
            /// <summary>t</summary>
            public const string Trimmed = "t";
            /// <summary>sss</summary>
            public const string SpriteSourceSize = "sss";
            /// <summary>ss</summary>
            public const string SourceSize = "ss";
            /// <summary>p</summary>
            public const string Pivot = "p";
            /// <summary>m</summary>
            public const string Meta = "m";
            /// <summary>a</summary>
            public const string App = "a";
            /// <summary>i</summary>
            public const string Image = "i";
            /// <summary>v</summary>
            public const string Version = "v";
            /// <summary>fo</summary>
            public const string Format = "fo";
            /// <summary>si</summary>
            public const string Size = "si";
            /// <summary>sc</summary>
            public const string Scale = "sc";
            /// <summary>sm</summary>
            public const string Smartupdate = "sm";
        }
    }

    /// <summary>
    /// Shared API of the mesh and UI animators, so callers can set up and play either one the same
    /// way.
    /// </summary>
    public abstract class UVAnimatorBase : MonoBehaviour
    {
        public abstract float currentFrame { get; protected set; }
        public abstract Color color { get; set; }
        public abstract Color tint { get; set; }
        public abstract float alpha { get; set; }
        public abstract bool Valid { get; protected set; }

        public abstract void SetTexture(Texture texture, int limitFrame, float width = 360, float height = 500);
        public abstract void SetSpritesJson(JsonDictionary json, int limitFrame);
        public abstract void SetOrders(int baseOrder, int defaultOrder = 0, Dictionary<int, int> orders = null);
        public abstract void Play(int loop = 0, int startFrame = 0, int offsetFrame = 0, bool stop = false);
        public abstract void Reset();
    }
}
