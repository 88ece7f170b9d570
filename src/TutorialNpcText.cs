using UnityEngine;

/// <summary>
/// The tutorial NPC's speech: the step's text term, translated.
/// </summary>
public class TutorialNpcText : MonoBehaviour, INPCMode
{
    public UILabel text;

    public void SeedData(string content)
    {
        text.text = Utils.XLAT(content);
    }
}
