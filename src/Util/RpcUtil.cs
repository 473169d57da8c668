namespace Quavibex {
	/// <summary>
	/// RPCのコールバック.
	/// </summary>
	/// <param name="command"> コマンド. </param>
	/// <param name="result"> 結果. </param>
	public delegate void OnRpcDoneDelegate ( RpcCommand command, JsonObject result );

	/// <summary>
	/// Set-Rpcの完了コールバック.
	/// </summary>
	/// <param name="result"> 結果. </param>
	public delegate void OnRpcResultDelegate ( JsonObject result );
}
