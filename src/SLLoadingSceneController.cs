using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene changes. loadingScenePreAnimationName names the animation played before the load; every
/// caller clears it.
/// </summary>
public class SLLoadingSceneController : MonoBehaviour
{
	public static string loadingScenePreAnimationName = string.Empty;

	public static void LoadScene(string scene)
	{
		SceneManager.LoadScene(scene);
	}
}
