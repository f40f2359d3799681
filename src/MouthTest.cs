using UnityEngine;

public class MouthTest : MonoBehaviour
{

    public DialogueText dialogueText;
    public Emotion emotion;
    public string text;
    public MouthSprites sprites;
    public DialogueController dialogueController;
    SpriteRenderer sR;
    public int currentLetter;
    public char[] textArr;

    public float delayStamp;
    public float delay = 0.1f;
    public float endDelay = 0.5f;

    private void Start()
    {
        textArr = text.ToLower().ToCharArray();
        sR = GetComponent<SpriteRenderer>();
    }

    private void Update()
    {

    }

    public void StartDialogue()
    {
        dialogueController.DisplayNextParagraph(dialogueText);
    }
}
