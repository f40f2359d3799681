/// <summary>
/// The mood a mouth shape is drawn in.
/// </summary>
public enum Emotion
{
    Neutral,
    Positive,
    Negative
}
