/// <summary>
/// Plain data for a skill's animation, its source and target effects with their event ids, facing
/// and time.
/// </summary>
public class SkillEffectData
{
    public string animation;
    public string sourceVfx;
    public int sourceEventId;
    public string targetVfx;
    public int targetEventId;
    public bool faceTarget;
    public float time;
}
