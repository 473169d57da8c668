/*
 * Displays one battle unit as layered sprite animations: a main UVAnimator draws the body, and
 * child animators are created on demand, one per layer name, which PlayMotion fills from sprite
 * sheets found through SpriteSheetService and MotionHelper. Color and Alpha are pushed to every
 * animator, and Alpha to the shadow as well, so all layers tint and fade together. Position comes
 * from a grid cell through BattleLayouter, plus offset and height. Initialize must run before
 * PlayMotion, because PlayMotion takes the draw order from the default position that Initialize
 * records. Fades and shakes run on iTween, which calls the private handlers back by name.
 */
using UnityEngine;
using System.Collections.Generic;
using Quavibex.Models;
using System;
using Quavibex;

namespace Quavibex.Battle
{
    public class BattleUnitBoard : MonoBehaviour
    {
        /// <summary>
        /// Layer animators keyed by layer name. GetAnimator adds entries and nothing here removes
        /// them before OnDestroy, so a layer missing from a motion is only deactivated, never
        /// deleted.
        /// </summary>
        private Dictionary<string, UVAnimator> animators = new Dictionary<string,UVAnimator>();

        /// <summary>
        /// PlayMotion sets this before any asset lookup, so it changes even when the motion then
        /// turns out to have no data. "idle_action" is stored as "idle".
        /// </summary>
        public string currentMotion = "idle";
        /// <summary>
        /// Grid cell given to Initialize; ResetPosition restores gridPosition to it.
        /// </summary>
        public Vector3 defaultGridPosition { get; private set; }
        /// <summary>
        /// Local position computed by the first Move inside Initialize, so it already includes the
        /// offset and height current at that moment. PlayMotion derives the draw order from its z.
        /// </summary>
        public Vector3 defaultPosition { get; private set; }
        /// <summary>
        /// Last grid cell passed to Move; setting Position directly does not update it.
        /// </summary>
        public Vector3 gridPosition { get; private set; }

        /// <summary>
        /// Wraps the transform's local position, so values are relative to the parent.
        /// </summary>
        public Vector3 Position
        {
            get
            {
                return transform.localPosition;
            }
            set
            {
                transform.localPosition = value;
            }
        }

        /// <summary>
        /// Reading returns only the main animator's color. Writing copies the value to the main
        /// animator and to every cached layer animator, including deactivated ones.
        /// </summary>
        public Color Color
        {
            get
            {
                return mainAnimator.color;
            }
            set
            {
                mainAnimator.color = value;
                foreach (var i in animators)
                {
                    i.Value.color = value;
                }
            }
        }

        /// <summary>
        /// Writing also sets the shadow's material alpha, so the shadow fades with the unit.
        /// Reading uses the main animator alone.
        /// </summary>
        public float Alpha
        {
            get
            {
                return mainAnimator.alpha;
            }
            set
            {
                shadow.Alpha = value;
                mainAnimator.alpha = value;
                foreach (var i in animators)
                {
                    i.Value.alpha = value;
                }
            }
        }

        /// <summary>
        /// Any alpha above zero counts as visible. Assigning true forces full opacity and false
        /// forces zero, which discards any partial fade value.
        /// </summary>
        public bool Visible
        {
            get
            {
                return Alpha > 0;
            }
            set
            {
                Alpha = value ? 1 : 0;
            }
        }

        [SerializeField]
        private UVAnimator mainAnimator;
        [SerializeField]
        private UVAnimator animatorPrefab;
        [SerializeField]
        private ParticleSystem particle;
        [SerializeField]
        private BattleUnitShadow shadow;

        public Vector3 offset;

        public float gravity;
        public Vector3 jumpForce;

        public bool isJump;
        public bool isMove;
        /// <summary>
        /// Vertical lift added to the layout position by Move. SetHeight only stores it, so it
        /// takes effect on the next Move.
        /// </summary>
        public float height;

        void OnDestroy()
        {
            this.animators.Clear();
            this.animators = null;
        }

        /// <summary>
        /// Stores the grid cell, places the board there, then captures the resulting local
        /// position. The capture must come after Move, so that it includes the layout, offset and
        /// height.
        /// </summary>
        public void Initialize(Unit model, Vector3 position)
        {
            this.defaultGridPosition = position;
            this.Move(model, this.defaultGridPosition);
            this.defaultPosition = this.Position;
        }

        public void Reset()
        {
            this.Visible = true;
        }

        /// <summary>
        /// Switches every layer to a motion. The main animator gets the motion's sheet, then each
        /// default layer of the unit gets its own sheet and the same play type, start frame, frame
        /// offset and stop flag, so the layers stay in step.
        /// </summary>
        public void PlayMotion(Unit unit, string motionName,int startFrame , bool stop)
        {
            // "leave" is ignored entirely, so the current animation and currentMotion stay as they
            // are.
            if (motionName == "leave")
            {
                return;
            }
            var isStand = false;
            this.currentMotion = motionName;
            // "idle_action" plays its own sheet but is recorded as "idle" and forces the Stand
            // play type.
            if (motionName == "idle_action")
            {
                this.currentMotion = "idle";
                isStand = true;
            }

            var motionData = MotionHelper.GetMotionData(unit, motionName);
            // Without motion data nothing is redrawn, although currentMotion has already changed.
            if (motionData == null)
            {
                return;
            }
            var dir = MotionHelper.GetDir(unit.cardId, unit.jobRank, unit.jobType , unit.side);
            var spriteSheet = SingletonComponent<SpriteSheetService>.Instance.GetSpriteSheet(dir, motionName);
            // A missing body sheet hides the whole unit, shadow and layers included, by zeroing
            // Alpha. It stays hidden until Alpha or Visible is set again, for example by Reset or
            // a fade.
            if (spriteSheet == null)
            {
                this.Alpha = 0f;
                return;
            }
            
            this.mainAnimator.SetTexture(spriteSheet.texture, motionData.frames, 360f, 500f);

            // frames is the count passed to SetSpritesJson. numFrames is the summed length of the
            // motion's related phases and goes to Play and GetLayerOrders. For "idle_action" both
            // take the idle motion's frame count.
            var frames = motionData.frames;
            var numFrames = 0;
            if (motionName == "idle_action")
            {
                var idleData = MotionHelper.GetMotionData(unit, "idle");
                numFrames += idleData.frames;
                frames = idleData.frames;
            }
            else if(motionName.EndsWith("_loop"))
            {
                // For "x_loop" the offset is the frame count of "x_in": a 12-frame x_in gives
                // numFrames 12.
                var data = MotionHelper.GetMotionData(unit, motionName.Replace("_loop", "") + "_in");
                numFrames += data.frames;
            }
            else if (motionName.EndsWith("_out"))
            {
                // For "x_out" the offset is the frames of "x_in" plus those of "x_loop": 12 and 8
                // give numFrames 20. Any other motion keeps numFrames at 0.
                var inData = MotionHelper.GetMotionData(unit, motionName.Replace("_out", "") + "_in");
                var loopData = MotionHelper.GetMotionData(unit, motionName.Replace("_out", "") + "_loop");
                numFrames += inData.frames + loopData.frames;
            }
            // Unless the stand case applies, the motion data's loop value is cast straight to the
            // animator's play type.
            var type = isStand ? UVAnimator.Type.Stand : (UVAnimator.Type)motionData.loop;

            // The draw order uses the default depth, not the current position, so moving the unit
            // does not change its sorting.
            var order = MotionHelper.GetOrder(-defaultPosition.z);

            mainAnimator.SetSpritesJson(spriteSheet.json, frames);
            mainAnimator.SetOrders(order);
            mainAnimator.Play(type, startFrame, numFrames , stop);

            // For job ids 209 and 502 the body and every played layer get the same fixed base
            // position. Other units keep whatever basePosition their animators already had.
            var isAJP = unit.jobId == 209 || unit.jobId == 502;
            var ajpBasePosition = new Vector3(-0.236f, 0.245f); 
            if (isAJP)
            {
                mainAnimator.basePosition = ajpBasePosition;
            }

            // Job 209 also expects a BattleBossSubBoard among its children and copies the base
            // position and draw order to it.
            if (unit.jobId == 209)
            {
                var minion = GetComponentInChildren<BattleBossSubBoard>();
                minion.basePosition = ajpBasePosition;
                minion.BaseOrder = order;
            }

            // The default layers decide which layer animators are used; the motion-specific layers
            // only supply per-frame orders.
            var defaultLayers = MotionHelper.GetDefaultLayers(unit);
            var layers = MotionHelper.GetLayers(unit, motionName);

            for(int i = 0; i < defaultLayers.Count; i++)
            {
                var data = defaultLayers[i];
                var weaponDir = MotionHelper.GetWeaponDir(unit.cardId, unit.jobId, unit.jobRank, unit.jobType, unit.gender, unit.weaponImageId, unit.side, data.layer);
                // Returns null when this layer has no sheet for the motion; that layer is then
                // hidden rather than played.
                var anim = this.GetValidAnimator(weaponDir, motionName, data.layer, motionData.frames, frames);
                if (anim != null)
                {
                    var layerOrder = MotionHelper.GetOrder(data, unit.side);
                    var layerOrders = MotionHelper.GetLayerOrders(layers, data.layer, unit.side, numFrames);
                    anim.SetOrders(order, layerOrder, layerOrders);
                    // Each played layer takes the current tint and alpha, so a layer that appears
                    // mid-fade matches the body.
                    anim.color = this.Color;
                    anim.alpha = this.Alpha;
                    anim.Play(type, startFrame, numFrames, stop);
                    if (isAJP)
                    {
                        anim.basePosition = ajpBasePosition;
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the layer's sheet by weapon directory, motion and layer name. On a miss, any
        /// cached animator for that layer is deactivated so it cannot keep showing frames from an
        /// earlier motion. On a hit, the animator is fetched or created, activated and loaded with
        /// the sheet's texture and sprite data.
        /// </summary>
        private UVAnimator GetValidAnimator(string weaponDir, string motionName, string suffix, int motionDataFrames, int frames)
        {
            var spriteSheet = SingletonComponent<SpriteSheetService>.Instance.GetSpriteSheet(weaponDir, motionName, suffix);
            if (spriteSheet == null || spriteSheet.texture == null)
            {
                UVAnimator stale;
                if (this.animators.TryGetValue(suffix, out stale))
                {
                    stale.gameObject.SetActive(false);
                }
                return null;
            }
            var animator = this.GetAnimator(suffix);
            animator.gameObject.SetActive(spriteSheet != null);
            if (!animator.gameObject.activeSelf)
            {
                return null;
            }

            animator.SetTexture(spriteSheet.texture, motionDataFrames, 360f, 500f);
            animator.SetSpritesJson(spriteSheet.json, frames);
            return animator;
        }

        /// <summary>
        /// Creates one animator from the prefab per layer name on first request. It is parented
        /// without keeping its world position, so it starts at the board's local origin. Later
        /// calls return the same instance.
        /// </summary>
        private UVAnimator GetAnimator(string suffix)
        {
            if (!this.animators.ContainsKey(suffix))
            {
                var uvAnimator = Instantiate(this.animatorPrefab);
                uvAnimator.transform.SetParent(this.transform, false);
                this.animators.Add(suffix, uvAnimator);
            }
            return this.animators[suffix];
        }

        /// <summary>
        /// Converts the grid coordinates to a layout position, raises it by height, then adds
        /// offset and subtracts the model's center point.
        /// </summary>
        public void Move(Unit model, Vector3 vec)
        {
            this.gridPosition = vec;
            var pos = BattleLayouter.GridToPosition(vec.x,vec.y,vec.z);
            pos.y += height;
            this.Position = offset + pos - (Vector3)model.center;
        }

        public void SetHeight(float height)
        {
            this.height = height;
        }

        public void Emit()
        {
            this.particle.Play();
        }

        /// <summary>
        /// Moves to the stored defaultPosition shifted by the current offset, and clears height so
        /// later Move calls stop adding the earlier lift.
        /// </summary>
        public void ResetPosition()
        {
            this.height = 0;
            this.gridPosition = this.defaultGridPosition;
            this.Position = offset + this.defaultPosition;
        }

        public void ResetOffset()
        {
            // Vector2.zero converts implicitly to a zero Vector3.
            this.offset = Vector2.zero;
        }

        /// <summary>
        /// Each named tint halves the other two channels, so "red" gives (1, 0.5, 0.5). "white" and
        /// any unknown name restore plain white.
        /// </summary>
        public void ChangeColor(string colorName)
        {
            switch (colorName)
            {
                case "red":
                    this.Color = new Color(1, 0.5f, 0.5f);
                    break;
                case "green":
                    this.Color = new Color(0.5f, 1, 0.5f);
                    break;
                case "blue":
                    this.Color = new Color(0.5f, 0.5f, 1);
                    break;
                case "black":
                    this.Color = new Color(0.5f, 0.5f, 0.5f);
                    break;
                case "white":
                default:
                    this.Color = Color.white;
                    break;

            }
        }

        /// <summary>
        /// Tweens a value from 0 to 1 over 0.5 seconds. iTween calls OnUpdateFade by name on every
        /// step, so that method must keep its name and its float parameter.
        /// </summary>
        public void FadeIn()
        {
            iTween.ValueTo(this.gameObject, iTween.Hash(
                "from", 0f,
                "to", 1f,
                "time", 0.5f,
                "onupdate", "OnUpdateFade"));
        }

        public void FadeOut()
        {
            iTween.ValueTo(this.gameObject, iTween.Hash(
                "from", 1f,
                "to", 0f,
                "time", 0.5f,
                "onupdate", "OnUpdateFade"));
        }

        /// <summary>
        /// Sets both Alpha and Color. Color.white is scaled in all four channels, so 0.5 gives
        /// (0.5, 0.5, 0.5, 0.5), and any ChangeColor tint is replaced.
        /// </summary>
        private void OnUpdateFade(float value)
        {
            this.Alpha = value;
            this.Color = Color.white * value;
        }

        /// <summary>
        /// Shakes the object by up to 0.01 on x and z for the given time. iTween then calls
        /// OnCompleteShake by name with the callback, which receives this board; a null callback is
        /// allowed.
        /// </summary>
        public void Shake(float time, Action<BattleUnitBoard> callback)
        {
            iTween.ShakePosition(this.gameObject, iTween.Hash
                (
                "x", 0.01f,
                "z", 0.01f,
                "time", time,
                "oncomplete", "OnCompleteShake",
                "oncompleteparams" , callback
                ));
        }

        private void OnCompleteShake(Action<BattleUnitBoard> callback)
        {
            if (callback != null)
            {
                callback(this);
            }
        }
    }
}
