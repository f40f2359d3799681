/*
 * Animates a mouth by showing one character's sprite per delay, holding the last for endDelay,
 * then showing the rest shape. Start builds the lowercase array that Update steps through.
 */
using UnityEngine;

public class MouthTest : MonoBehaviour
{

    public DialogueText dialogueText;
    public Emotion emotion;
    public string text;
    public MouthSprites sprites;
    public DialogueController dialogueController;
    SpriteRenderer spriteRenderer;
    public int currentLetter;
    public char[] textArr;

    /// <summary>
    /// Time when the next sprite may show; at zero the first character shows on the first frame.
    /// </summary>
    public float delayStamp;
    public float delay = 0.1f;
    public float endDelay = 0.5f;

    private void Start()
    {
        // Lowercasing lets letter groups list only lowercase characters.
        textArr = text.ToLower().ToCharArray();
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void Update()
    {
        if (currentLetter < textArr.Length)
        {
            if (Time.time >= delayStamp)
            {
                spriteRenderer.sprite = sprites.GetSprite(textArr[currentLetter], emotion);
                currentLetter++;
                // The last letter is held for endDelay before the mouth rests.
                delayStamp = Time.time + (currentLetter < textArr.Length ? delay : endDelay);
            }
        }
        else if (Time.time >= delayStamp)
        {
            // Set again every frame once the text is done.
            spriteRenderer.sprite = sprites.restShape;
        }
    }

    public void StartDialogue()
    {
        dialogueController.DisplayNextParagraph(dialogueText);
    }
}
