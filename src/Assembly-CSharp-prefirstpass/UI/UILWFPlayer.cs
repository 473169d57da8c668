/*
 * A UI-rendered LWF player. Load switches to the UI vertex renderer and loads the animation data
 * at path. It can then attach a movie by linkage name, a movie named "root", or both to the LWF
 * root, and it keeps the last one attached as CurrentMovie. The playback, visibility and blend
 * methods all act on CurrentMovie, so they need a Load that attached a movie first. Play and Stop
 * with a name delay the lookup until the root next renders. A static helper lists the linkage
 * names in an LWF data file without building a player.
 */
using System;
using UnityEngine;
using LWF;
using LWF.Format;
using LWF.UnityRenderer;

namespace Quavibex
{
    public class UILWFPlayer : LWFObject
    {
        public string path;
        public string linkageName;
        public bool useAdditionalColor;
        public bool autoPlay;
        public bool leftTop;
        public bool useRoot;
        private CanvasGroup canvasGroup;
        public Movie CurrentMovie { get; private set; }
        /// <summary>
        /// Valid holds the outcome of the last load attempt. It is false when the data fails to
        /// load or the linkage name is not found.
        /// </summary>
        public bool Valid { get; private set; }

        void Awake()
        {
            // With autoPlay set, the inspector's path and linkageName are loaded at Awake.
            // Otherwise a caller must call Load.
            if (autoPlay)
            {
                Load(path, linkageName, null);
            }
        }

        public bool Load(Action<Movie> onLoad = null)
        {
            return Load(path, linkageName, onLoad);
        }

        public bool Load(string path, string linkageName, Action<Movie> onLoad = null)
        {
            // Once a movie is attached, any later Load returns true without reloading or calling
            // onLoad, even when it is given a different path.
            if (CurrentMovie != null)
            {
                return true;
            }

            UseUIVertexRenderer();

            this.path = path;
            // Valid is written here, before the checks, so a failed load leaves it false and
            // returns false without throwing.
            this.Valid = Load(path, null, string.Empty, 0f, 0.0001f, 0, null, null, true, useAdditionalColor, null, null, null, null, null, null);
            if (!Valid)
            {
                return false;
            }

            // Input handling is turned off on the loaded LWF.
            lwf.interactive = false;

            if (!string.IsNullOrEmpty(linkageName))
            {
                this.linkageName = linkageName;
                // The linkage is attached under the root with the same instance name. It gives
                // null when the data has no such linkage, and then Load fails even though the data
                // itself loaded.
                CurrentMovie = lwf._root.AttachMovie(linkageName, linkageName, -1);
                Valid = (CurrentMovie != null);
                if (!Valid)
                {
                    return false;
                }
            }
            if (leftTop)
            {
                // This shifts the whole root, so every attached movie moves with it.
                lwf._root.MoveTo(-512, -288);
            }
            if(useRoot)
            {
                // This replaces any movie attached by linkageName, so when both options are used
                // CurrentMovie is the "root" instance.
                CurrentMovie = lwf._root.AttachMovie("root", "root");
            }
            if (onLoad != null)
            {
                // CurrentMovie is null here when linkageName is empty and useRoot is off.
                onLoad(CurrentMovie);
            }
            return true;
        }

        public void Stop()
        {
            CurrentMovie.Stop();
        }

        public void Stop(string name)
        {
            // The search waits for the root's next render, so instances created by then can be
            // found. The handler first clears every render handler on the root, and a name that is
            // not found is ignored.
            CurrentMovie.lwf._root.AddEventHandler("render", (movie) =>
            {
                movie.lwf._root.ClearEventHandler("render");
                var target = movie.lwf.SearchMovieInstance(name);
                if (target != null)
                {
                    target.Stop();
                }
            });
        }

        public void Play()
        {
            CurrentMovie.Play();
        }

        public void Play(string name)
        {
            // Same deferred lookup as Stop(name), but it plays the target instead.
            CurrentMovie.lwf._root.AddEventHandler("render", (movie) =>
            {
                movie.lwf._root.ClearEventHandler("render");
                var target = movie.lwf.SearchMovieInstance(name);
                if (target != null)
                {
                    target.Play();
                }
            });
        }

        public void GotoAndPlay(int frame)
        {
            CurrentMovie.GotoAndPlay(frame);
        }

        public void GotoAndPlay(string key)
        {
            CurrentMovie.GotoAndPlay(key);
        }

        public void GotoAndStop(int frame)
        {
            CurrentMovie.GotoAndStop(frame);
        }

        public void GotoAndStop(string key)
        {
            CurrentMovie.GotoAndStop(key);
        }

        public void OnSetVisible(bool value)
        {
            CurrentMovie.SetVisible(value);
        }

        public void SetRayCast(bool isRayCast)
        {
            // The CanvasGroup is added on the first call and reused after that.
            if(canvasGroup == null)
                canvasGroup = this.gameObject.AddComponent<CanvasGroup>();
            canvasGroup.blocksRaycasts = isRayCast;
            
        }

        public void OnSetBlendMode(string blendMode)
        {
            // Any string not listed, including null, keeps the normal blend mode. "alpha" maps to
            // the mask mode.
            var targetMode = Constant.BLEND_MODE_NORMAL;
            switch (blendMode)
            {
                case "normal":
                    {
                        targetMode = Constant.BLEND_MODE_NORMAL;
                        break;
                    }
                case "layer":
                    {
                        targetMode = Constant.BLEND_MODE_LAYER;
                        break;
                    }
                case "multiply":
                    {
                        targetMode = Constant.BLEND_MODE_MULTIPLY;
                        break;
                    }
                case "screen":
                    {
                        targetMode = Constant.BLEND_MODE_SCREEN;
                        break;
                    }
                case "add":
                    {
                        targetMode = Constant.BLEND_MODE_ADD;
                        break;
                    }
                case "subtract":
                    {
                        targetMode = Constant.BLEND_MODE_SUBTRACT;
                        break;
                    }
                case "alpha":
                    {
                        targetMode = Constant.BLEND_MODE_MASK;
                        break;
                    }
                case "erase":
                    {
                        targetMode = Constant.BLEND_MODE_ERASE;
                        break;
                    }
            }

            CurrentMovie.blendMode = (int)targetMode;
        }

        public void OnSetAlpha(float alpha)
        {
            // GetComponentsInChildren searches this object and its active descendants. Each
            // LWFPlayer it finds must already have a CurrentMovie.
            var components = GetComponentsInChildren<LWFPlayer>();
            foreach (var component in components)
            {
                component.CurrentMovie.alpha = alpha;
            }
        }
        
        public static string[] GetMovieLinkageNames(string path)
        {
            // The data comes from the shared ResourceCache, and the method returns null when that
            // data is missing or fails Check. Otherwise it gives one name per movie linkage, in
            // the data's order, found by looking up movieId in the name map and then in the string
            // table.
            var resourceCache = ResourceCache.SharedInstance();
            var data = resourceCache.LoadLWFData(path, null);
            if (data == null || !data.Check())
            {
                return null;
            }
            return Array.ConvertAll(data.movieLinkages,
                movieLinkage =>
                    data.strings[data.movieLinkageNameMap[movieLinkage.movieId]]);
        }
    }
}
