using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a dialogue one paragraph per call. The call after the last ends it and the current
/// objective's cutscene with it.
/// </summary>
public class DialogueController : MonoBehaviour
{
    public Objective currentObj;
    public Text paragraphText;

    int paragraphIndex;

    public void DisplayNextParagraph(DialogueText dialogueText)
    {
        if (paragraphIndex < dialogueText.paragraphs.Length)
        {
            paragraphText.gameObject.SetActive(true);
            paragraphText.text = dialogueText.paragraphs[paragraphIndex];
            paragraphIndex++;
        }
        else
        {
            EndDialogue();
        }
    }

    void EndDialogue()
    {
        paragraphIndex = 0;
        paragraphText.gameObject.SetActive(false);
        if (currentObj != null)
        {
            currentObj.EndCutscene();
            currentObj = null;
        }
    }
}
