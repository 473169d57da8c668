/*
 * Plays the same atlas animation as UVAnimator inside a UI canvas, with the same loop types and
 * 30-frames-per-second clock. Instead of rewriting mesh UVs, it draws each frame by setting the
 * RawImage uvRect and by rotating, scaling and moving its own transform. Its sorting order is a
 * plain field. When that order changes, the UVAnimatorUIContainer found among its parents is told,
 * and the container reorders sibling transforms to match. The container link follows parent
 * changes and is dropped on destroy.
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
    public class UVAnimatorUI : UVAnimatorBase
    {
        /// <summary>RawImage</summary>
        [SerializeField]
        private RawImage image = null;

        /// <summary>画像使用基底オーダー</summary>
        private int baseOrder = 0;
        /// <summary>デフォルトオーダー</summary>
        private int defaultOrder = 0;
        /// <summary>描画オーダー</summary>
        private int sortingOrder = 0;

        /// <summary>Mateiral</summary>
        private Material Mat
        {
            get { return image.material; }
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
                // Only RGB is taken from the value; the current alpha is kept.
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
            get { return sortingOrder; }
            set
            {
                // Stores baseOrder + value and notifies the container only when that total
                // changes. With baseOrder 100, setting 3 twice stores 103 and notifies once. The
                // getter returns the total, not the value that was set.
                var nextOrder = baseOrder + value;
                if(sortingOrder != nextOrder)
                {
                    sortingOrder = nextOrder;
                    if(container != null)
                    {
                        container.OnUVAnimatorUpdated();
                    }
                }
            }
        }

        /// <summary>スプライト位置</summary>
        public Vector2 basePosition = new Vector2(0f, 67f * 0.001f);
        /// <summary>全部のスプライト情報</summary>
        private List<SpriteData> spriteDatas = new List<SpriteData>();

        /// <summary>
        /// Nearest UVAnimatorUIContainer among the parents, or null; it is set through
        /// SetContainer.
        /// </summary>
        private UVAnimatorUIContainer container;

        // =========================================================== //
        #region MonoBehaviour method

        protected void SetContainer(UVAnimatorUIContainer container)
        {
            // On a move between containers, the old one rescans its children so this animator
            // drops out, and the new one rescans so it is included. Both are marked dirty.
            if(this.container != null && this.container != container)
            {
                this.container.OnUVAnimatorChanged();
            }
            if(container != null)
            {
                container.OnUVAnimatorChanged();
            }
            this.container = container;
        }

        protected virtual void OnDestroy()
        {
            // Passing null makes the previous container rescan its animators and clears this link.
            SetContainer(null);
        }

        /// <summary>
        /// Within this class, the container link is assigned only here, when Unity reports that the
        /// transform's parent changed.
        /// </summary>
        protected virtual void OnTransformParentChanged()
        {
            SetContainer(GetComponentInParent<UVAnimatorUIContainer>());
        }

        #endregion
        // =========================================================== //
        #region public method

        /// <summary>
        /// テクスチャセット
        /// </summary>
        public override void SetTexture(Texture texture, int limitFrame, float width = 360, float height = 500)
        {
            // The width and height arguments are not used here; the frame rectangles come from
            // SetSpritesJson.
            currentFrame = 0f;
            offsetFrame = 0;
            this.limitFrame = limitFrame;

            image.texture = texture;
            Valid = true;
        }
        /// <summary>
        /// JSONセット
        /// </summary>
        public override void SetSpritesJson(JsonDictionary json, int limitFrame)
        {
            // フレーム情報を取得
            frames = new List<JsonObject>(json[SpriteData.Keys.Frames].dictionary.Values);
            // maxFrame is the JSON frame count and ends the Stand phase; limitFrame ends Once and
            // Loop.
            maxFrame = frames.Count;
            this.limitFrame = limitFrame;

            // テクスチャ情報を取得
            var meta = json[SpriteData.Keys.Meta];
            textureWidth = (float)meta[SpriteData.Keys.Size]["w"];
            textureHeight = (float)meta[SpriteData.Keys.Size]["h"];

            // データ生成
            spriteDatas.Clear();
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

            // Setting Order here can notify the container, so defaultOrder takes effect at the
            // container's next LateUpdate.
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
            currentFrame = startFrame;
            this.offsetFrame = offsetFrame;
            this.stop = stop;
        }
        /// <summary>
        /// リセット
        /// </summary>
        public override void Reset()
        {
            Valid = false;
            isPlay = false;
            // Unity also calls a method named Reset in the editor. At run time this clears Valid,
            // stops playback and sets the material alpha to 0.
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

            // Draws first, then advances, so startFrame is the first frame shown. At 30 frames per
            // second, a smoothDeltaTime of 0.02 adds 0.6.
            UpdateView();
            if(!stop)
            {
                currentFrame += 30f * Time.smoothDeltaTime;
            }
        }
        /// <summary>
        /// 見た目の更新
        /// </summary>
        private void UpdateView()
        {
            // Stand (2) switches to Loop from frame 0 with no offset once currentFrame reaches
            // maxFrame. Any loop value other than 0 and 2 behaves as Loop.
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
                    if(loop == 0)
                    {
                        // Once (0) stops without redrawing, leaving the last shown frame.
                        Finish();
                        return;
                    }
                    else
                    {
                        // ループする
                        currentFrame = 0f;
                        Order = defaultOrder;
                    }
                }
            }

            // 現在の表情のオーダー
            var frame = Mathf.FloorToInt(currentFrame);
            // Here the order table is keyed by the 1-based frame within the current pass, without
            // offsetFrame. currentFrame 4.7 looks up key 5 whatever the offset.
            if(orders != null && orders.ContainsKey(frame + 1))
            {
                Order = orders[frame + 1];
            }

            // The sheet index does include the offset, so offsetFrame 10 and frame 4 draw sprite
            // 14.
            SetSprite(offsetFrame + frame);
        }
        /// <summary>
        /// 終了
        /// </summary>
        private void Finish()
        {
            isPlay = false;
        }

        private List<JsonObject> frames;
        private float textureWidth;
        private float textureHeight;
        private Dictionary<int, int> orders;

        private void SetSprite(int index)
        {
            // Indexes past the last parsed frame leave the previous sprite in place.
            if (index >= frames.Count)
            {
                return;
            }

            var spriteData = spriteDatas[index];
            if(spriteData.rotated)
            {
                // uvRect uses a bottom-left origin, so the top-based y is converted: y 0.25 with a
                // height of 0.125 gives a bottom edge of 0.625. A rotated frame spans h across and
                // w up. The transform is turned 90 degrees about z, with its scale axes swapped.
                image.uvRect = new Rect(spriteData.x, 1f - spriteData.y - spriteData.w, spriteData.h, spriteData.w);
                transform.localEulerAngles = new Vector3(0, 0, 90f);
                transform.localScale = new Vector2(spriteData.scale.y, spriteData.scale.x);
            }
            else
            {
                // Unrotated frames use a w-by-h rect from the converted bottom edge, with no
                // rotation and the sprite's own scale.
                image.uvRect = new Rect(spriteData.x, 1f - spriteData.y - spriteData.h, spriteData.w, spriteData.h);
                transform.localEulerAngles = new Vector3(0, 0, 0);
                transform.localScale = spriteData.scale;
            }
            // The 0.001-scaled positions are multiplied back by 1000 for canvas units, so
            // basePosition (0, 0.067) becomes (0, 67).
            transform.localPosition = (basePosition + spriteData.offset) * 1000f;
        }

        private SpriteData CreateSpriteData(int index)
        {
            var frame = frames[index];

            var frame0 = frame[SpriteData.Keys.Frame];
            var x = (float)frame0["x"] / textureWidth;
            // Unlike in UVAnimator, y stays measured from the top here; SetSprite does the flip.
            var y = (float)frame0["y"] / textureHeight;
            var w = (float)frame0["w"] / textureWidth;
            var h = (float)frame0["h"] / textureHeight;
            var rotated = (bool)frame[SpriteData.Keys.Rotated];

            var sourceSize = frame[SpriteData.Keys.SourceSize].dictionary;
            var spriteSourceSize = frame[SpriteData.Keys.SpriteSourceSize].dictionary;

            // センタリング・jsonの値はインチなんでmmに直す＋postimageはYが逆（上が＋，下が－）
            var ssx = (float)spriteSourceSize["x"] - ((int)sourceSize["w"] - (int)spriteSourceSize["w"]) * 0.5f;
            var ssy = (float)spriteSourceSize["y"] - ((int)sourceSize["h"] - (int)spriteSourceSize["h"]) * 0.5f;
            // Trimmed-centre offset as in UVAnimator: a 100×100 source with a 60×40 rect at (10,
            // 20) gives (−0.01, 0.01).
            var offset = new Vector2(ssx, -ssy) * 0.001f;

            Vector2[] uv;
            if (rotated)
            {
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
                uv = new Vector2[4]
                {
                    new Vector2(x, y - h),
                    new Vector2(x + w, y),
                    new Vector2(x + w, y - h),
                    new Vector2(x, y),
                };
            }

            var scale = new Vector2((float)spriteSourceSize["w"], (float)spriteSourceSize["h"]) * 0.001f;
            // The full constructor keeps x, y, w, h and rotated, which SetSprite needs. The uv
            // array is computed as in UVAnimator.
            return new SpriteData(x,y,w,h,rotated,uv, offset, scale);
        }
        #endregion
    }

}
