/*
 * Picks a mouth sprite for one character and emotion. Listed shapes are checked first in array
 * order, then punctuation and spaces close the mouth, and anything else opens it.
 */
using UnityEngine;

[CreateAssetMenu(fileName ="MouthSprites", menuName = "Scriptable Objects/MouthSprites")]
public class MouthSprites : ScriptableObject
{
    public Sprite restShape;
    public Sprite openShape;
    public Sprite closedShape;
    public MouthShape[] letterShapes;

    public Sprite GetSprite(char letter, Emotion emotion)
    {
        foreach(MouthShape shape in letterShapes)
        {
            // The first shape whose letters contain the character wins, so a character listed
            // twice uses the earlier entry.
            if(shape.letters.Contains(letter))
            {
                switch(emotion)
                {
                    case Emotion.Neutral:
                        return shape.neutralShape;
                    case Emotion.Positive:
                        return shape.positiveShape;
                    case Emotion.Negative:
                        return shape.negativeShape;
                    // An emotion value without a case here gets the open mouth.
                    default:
                        return openShape;
                }
            }
        }

        if(char.GetUnicodeCategory(letter) == System.Globalization.UnicodeCategory.OtherPunctuation)
        {
            return closedShape;
        }

        if(char.GetUnicodeCategory(letter) == System.Globalization.UnicodeCategory.SpaceSeparator)
        {
            return closedShape;
        }

        return openShape;
    }
}
