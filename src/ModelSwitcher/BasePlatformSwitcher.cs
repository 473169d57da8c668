/*
 * Holds a PC and an SP parameter set of type T and applies one of them through the subclass's
 * SetParameter, choosing by ConfigService.Instance.General.IsSP(). Awake applies the matching set
 * once, and UpdateParameter repeats that choice. UpdatePcParameter and UpdateSpParameter force one
 * set whatever the platform. Both sets start as new T() through the new() constraint.
 */
using UnityEngine;

namespace Quavibex
{
    /// <summary>
    /// プラットフォームによって自身のインスペクターで設定したパラメータ群を切り替えてセットするスクリプト.
    /// </summary>
    /// <typeparam name="T">SwitchParameterを継承したスイッチパタメーターの型</typeparam>
    public abstract class BasePlatformSwitcher<T> : MonoBehaviour, IPlatformSwitcher where T : SwitchParameter, new()
    {
        /// <summary>
        /// スイッチ用のパラメーター群を引数にとる抽象セットメソッド
        /// </summary>
        /// <param name="parameter">スイッチ用のパラメーター群</param>
        public abstract void SetParameter(T parameter);
        /// <summary>
        /// 現在セットされているスイッチ用パラメーター群を返す抽象ゲッターメソッド
        /// </summary>
        /// <returns>現在セットされているスイッチ用パラメーター群</returns>
        public abstract T GetParameter();

        /// PCに使用するパラメータ
        [SerializeField]
        protected T pcParameter = new T();
        /// <summary>
        /// Replacing a set through this property does not apply it; call one of the Update methods
        /// afterwards.
        /// </summary>
        public T PcParameter { set { pcParameter = value; } get { return pcParameter;} }

        /// SPに使用するパラメータ
        [SerializeField]
        protected T spParameter = new T();
        public T SpParameter { set { spParameter = value; } get { return spParameter; } }

        /// <summary>
        /// 初期シーン移動時に一回呼び出される.
        /// </summary>
        void Awake()
        {
            // Because this runs in Awake, SetParameter is called before Start on the same object.
            UpdateParameter();
        }

        /// <summary>
        /// 自身のインスペクタで設定したパラメータ群を切り替えてセットする
        /// </summary>
        public void UpdateParameter()
        {
            SetParameter(ConfigService.Instance.General.IsSP() ? spParameter : pcParameter);
        }

        /// <summary>
        /// インスペクタで設定したPCに使用するパラメータに手動で切り替えてセットする
        /// </summary>
        public void UpdatePcParameter()
        {
            SetParameter(pcParameter);
        }

        /// <summary>
        /// インスペクタで設定したSPに使用するパラメータに手動で切り替えてセットする
        /// </summary>
        public void UpdateSpParameter()
        {
            SetParameter(spParameter);
        }
    }
}
