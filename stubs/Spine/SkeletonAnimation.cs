// Stand-in for Spine's Unity runtime: a skeleton renderer whose animation name is only recorded.
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonAnimation : MonoBehaviour
	{
		public string AnimationName;
	}
}
