using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a dialogue in its panel a line at a time. Each left click shows the next line, and a
/// click on the last one hides the panel and raises OnDialogueClosed.
/// </summary>
public class DialoguePlayer : MonoBehaviour
{
    [SerializeField] private GameObject panel;
    [SerializeField] private Text text;
    private Dialogue dialogue;
    private int line;

    public event Action OnDialogueClosed;

    public void OpenDialogue(Dialogue dialogue)
    {
        this.dialogue = dialogue;
        line = 0;
        text.text = dialogue.lines[line];
        panel.SetActive(true);
    }

    void Update()
    {
        if (dialogue == null || !Input.GetMouseButtonDown(0)) return;
        line++;
        if (line < dialogue.lines.Length)
        {
            text.text = dialogue.lines[line];
        }
        else
        {
            dialogue = null;
            panel.SetActive(false);
            OnDialogueClosed?.Invoke();
        }
    }
}
