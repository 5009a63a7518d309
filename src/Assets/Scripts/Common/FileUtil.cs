using UnityEngine;

namespace Puzzle3.Util
{
	public static class FileUtil
	{
		public static string streamingAssetPath
		{
			get { return "file://" + Application.streamingAssetsPath + "/"; }
		}
	}
}
