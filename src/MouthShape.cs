/*
 * Groups the characters in letters with one mouth sprite per emotion.
 */
using UnityEngine;

[System.Serializable]
public class MouthShape
{
    public string letters;
    public Sprite neutralShape;
    public Sprite positiveShape;
    public Sprite negativeShape;
}
