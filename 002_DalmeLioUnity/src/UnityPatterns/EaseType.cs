/*
 * Names easing curves: linear, plus in, out and in-out variants of six families.
 */
namespace DalmeLio.Unity.UnityPatterns
{
	public enum EaseType
	{
		Linear,
		QuadIn, QuadOut, QuadInOut,
		CubeIn, CubeOut, CubeInOut,
		BackIn, BackOut, BackInOut,
		ExpoIn, ExpoOut, ExpoInOut,
		SineIn, SineOut, SineInOut,
		ElasticIn, ElasticOut, ElasticInOut,
	}
}
