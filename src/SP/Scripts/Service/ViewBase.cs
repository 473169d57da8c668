/*
 * Base for every view: it gives empty defaults for the load, add, change and remove hooks, and
 * RemoveSelf hands the view to ViewService for removal.
 */
using System.Collections;
using UnityEngine;

namespace Quavibex
{
	/// <summary>
	/// 全てのViewの基底クラス
	/// </summary>
	[RequireComponent(typeof(CanvasInitializer))]
	public abstract class ViewBase : MonoBehaviour, IViewDidAddHandler, IViewDidChangeHandler, IViewWillRemoveHandler
	{
		public virtual IEnumerator OnViewDidLoad(ViewLoadEvent e)
		{
			yield break;
		}

		public virtual void OnViewDidAdd(ViewLoadEvent e)
		{
		}

		public virtual void OnViewDidChange()
		{
		}

		public virtual void OnViewWillRemove()
		{
		}

		/// <summary>
		/// 自身を削除する
		/// </summary>
		public void RemoveSelf()
		{
			SingletonComponent<ViewService>.Instance.RemoveView(this);
		}
	}
}
