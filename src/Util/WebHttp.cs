using UnityEngine;

namespace Quavibex {
	/// <summary> Httpのレスポンスコールバック. </summary>
	public delegate void HttpResponseDelegate ( HttpRequest request, HttpResponse response );
}
