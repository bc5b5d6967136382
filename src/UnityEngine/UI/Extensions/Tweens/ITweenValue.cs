/*
 * Tween target that receives a completion value and exposes its duration, whether it ignores time
 * scale, a validity check and a finish call.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions.Tweens
{
	interface ITweenValue
	{
		void TweenValue(float floatPercentage);
		bool ignoreTimeScale
		{
			get;
		}
		float duration
		{
			get;
		}

		bool ValidTarget();
		void Finished();
	}
}
