using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Changes scene. The fade over the change is drawing, which nothing here renders.
/// </summary>
public class Fade : MonoBehaviour
{
    public static void LoadScene(string scene)
    {
        SceneManager.LoadScene(scene);
    }
}
