using UnityEngine;

/// <summary>
/// Plays a skill on a dragon: the caster's animation with the source effect on it and the target
/// effect at the target point; Stop removes the effects.
/// </summary>
public class SkillEffectPlayer
{
    private SkillEffectData _data;
    private GameObject _source;
    private GameObject _target;

    public void SetData(SkillEffectData data)
    {
        _data = data;
    }

    public void Play(DragonView view, Vector3 target)
    {
        Stop(true);
        view.PlayAnimation(_data.animation, 0);
        _source = Spawn(_data.sourceVfx, view.GameObject.transform.position);
        _target = Spawn(_data.targetVfx, target);
    }

    public void Stop(bool clear)
    {
        if (clear)
        {
            Object.Destroy(_source);
            Object.Destroy(_target);
        }
    }

    private static GameObject Spawn(string path, Vector3 position)
    {
        GameObject prefab = AssetManager.Instance.HandyLoad(path, typeof(GameObject)) as GameObject;
        return prefab == null ? null : Object.Instantiate(prefab, position, Quaternion.identity) as GameObject;
    }
}
