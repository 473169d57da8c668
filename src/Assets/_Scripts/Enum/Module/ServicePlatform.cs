/*
 * Three service platforms; DMM is zero, so default values read as DMM.
 */
using UnityEngine;

/// <summary>
/// サービスプラットフォーム区分
/// </summary>

namespace Quavibex.Types
{
	public enum ServicePlatform
	{
		DMM				= 0,
		APPSTORE		= 1,
		GOOGLEPLAY		= 2,
	}
}
