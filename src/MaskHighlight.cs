using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Sits on a mask's root object: shows its highlight while picked and loads the mask's stage.
/// </summary>
public class MaskHighlight : MonoBehaviour
{
    [SerializeField] private GameObject highlight;
    [SerializeField] private string stageScene;

    public void StartHighlight()
    {
        highlight.SetActive(true);
    }

    public void StopHighlight()
    {
        highlight.SetActive(false);
    }

    public void LoadMaskStage()
    {
        SceneManager.LoadScene(stageScene);
    }
}
