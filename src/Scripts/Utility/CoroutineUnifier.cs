/*
 * Runs queued IEnumerator routines on one MonoBehaviour, capping how many run at once. Add only
 * queues a routine; nothing starts until Wait is yielded. Wait's WaitUntil calls Update every
 * frame to start queued routines up to the free slots, and finishes once both the waiting and
 * running lists are empty. Dispose stops every coroutine started so far and empties all lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace Quavibex
{
	/// <summary>
	/// Coroutine複数起動クラス(起動数制限付き)
	/// </summary>
	/// <remarks>
	/// 指定した場合数だけ同時にCoroutineが起動するようになる。
	/// コンソール版のように起動数を制限したいなで利用する。
	/// </remarks>
	public sealed class CoroutineUnifier : IDisposable
	{
		#region private property
		// 処理対象MonoBehavior
		private MonoBehaviour executor;

		// 最大起動数
		private int maxCoroutines;

		// 待機中
		private List<IEnumerator> waitings = new List<IEnumerator>();

		// 実行中
		private List<IEnumerator> executings = new List<IEnumerator>();

		// 管理されているすべてのCoroutine一覧
		private List<Coroutine> coroutines = new List<Coroutine>();
		#endregion

		#region public property
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="executor">処理する対象のMonoBehavior</param>
		/// <param name="maxCoroutines">起動するCoroutine数の最大値</param>
		public CoroutineUnifier(MonoBehaviour executor, int maxCoroutines = 0)
		{
			this.executor = executor;
			// A cap of 0 or less picks the platform default: 4 when IsSP is true, otherwise 3.
			this.maxCoroutines = maxCoroutines > 0 ? maxCoroutines : (ConfigService.Instance.General.IsSP() ? Constants.MaxCoroutineSP : Constants.MaxCoroutine);
		}

		/// <summary>
		/// 実行するメソッド(IEnumerator)をセットする
		/// </summary>
		public void Add(IEnumerator enumerator)
		{
			this.waitings.Add(enumerator);
		}

		/// <summary>
		/// 登録されているすべての処理を起動する
		/// </summary>
		public IEnumerator Wait()
		{
			// Routines added after Wait has returned stay queued until Wait is yielded again.
			yield return new WaitUntil(() => {
				return this.Update();
			});
		}
		/// <summary>
		/// 止められているものも含めて、すべてのCoroutineを開放する
		/// </summary>
		public void Dispose()
		{
			if (this.executor != null)
			{
				// Stops coroutines in reverse start order. The list also holds coroutines that
				// have already ended, since entries are only removed here.
				this.coroutines.Reverse();
				foreach(var coroutine in this.coroutines)
				{
					this.executor.StopCoroutine(coroutine);
				}
			}
			this.coroutines.Clear();
			this.executings.Clear();
			this.waitings.Clear();
		}
		#endregion

		#region private
		/// <summary>
		/// 実行する
		/// </summary>
		private void Exec()
		{
			if (this.waitings.Count <= 0) { return; }

			// Always takes the head of the queue. This works because StartCoroutine runs
			// ExecCoroutine up to its first yield at once, moving that routine out of waitings
			// before the next Exec call.
			this.coroutines.Add(this.executor.StartCoroutine(this.ExecCoroutine(this.waitings[0])));
		}

		/// <summary>
		/// Coroutine化
		/// </summary>
		private IEnumerator ExecCoroutine(IEnumerator enumerator)
		{
			this.waitings.Remove(enumerator);
			this.executings.Add(enumerator);
			// Yielding the enumerator runs it as a nested coroutine, so its slot frees up only
			// when the routine finishes.
			yield return enumerator;
			this.executings.Remove(enumerator);
		}

		/// <summary>
		/// Coroutine起動の確認
		/// </summary>
		private bool Update()
		{
			// Example: a cap of 3 with 2 running and 5 waiting gives avail 1 and bound 1, so one
			// more routine starts this frame.
			int avail = Mathf.Max(0, this.maxCoroutines - this.executings.Count);
			int bound = Mathf.Min(this.waitings.Count, avail);
			for (var i = 0; i < bound; i++)
			{
				this.Exec();
			}
			// True only when nothing is queued or running, which ends Wait.
			return this.waitings.Count <= 0 && this.executings.Count <= 0;
		}
		#endregion

		#region Constants 定数クラス
		/// <summary>
		/// 定数クラス
		/// </summary>
		class Constants
		{
			/// <summary>極端に負荷が変動しやすいプラットフォーム用</summary>
			public const int MaxCoroutineSP = 4;

			/// <summary>デフォルトの起動数</summary>
			public const int MaxCoroutine = 3;
		}
		#endregion
	}
}
