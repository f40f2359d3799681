/*
 * A ScriptableObject asset holding a dialogue's paragraphs, shown in order.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "DialogueText", menuName = "Scriptable Objects/DialogueText")]
public class DialogueText : ScriptableObject
{
    public string[] paragraphs;
}
