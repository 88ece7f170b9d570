/*
 * Replaces the base sprite unit with a dragon model that loads asynchronously and is mounted under
 * this transform in Setup; once loading succeeds, the callback sets its sort order, scale, offset
 * and starting alpha. The overrides send rotation, fading, alpha, scale, attack and movement
 * animation to the dragon view or to skill effect players instead of the animator and sprite
 * tweens. Movement still runs through the base LocalMoveTo and Update, and when a move ends, the
 * base EndLocalMove reaches AttackAnim through a random delay. Phantom dragons skip all alpha
 * handling. SetLOD swaps the model for an icon and can only move to a farther level.
 */
using UnityEngine;
using DB;

public class ArmyUnitView_Dragon : ArmyUnitView
{
    DragonView _dragonView;
    SkillEffectPlayer _effect;

    SkillEffectPlayer _smallEffect1;

    public GameObject dragonicon;
    bool _needFadeInOut = true;

    public override void Setup(ArmyFormationData inFormationData, Param param)
    {
        base.Setup(inFormationData,param);

        // The icon starts hidden, and the child matching the phantom flag is enabled now, so the
        // right icon appears when LOD1 later turns the icon on; either child may be absent.
        dragonicon.SetActive(false);
        Transform dragonnNode = dragonicon.transform.FindChild("icon_dragon");
        if (dragonnNode != null)
            dragonnNode.gameObject.SetActive(!param.isDragonPhantom);

        Transform phantomNode = dragonicon.transform.FindChild("icon_phantom");
        if (phantomNode != null)
            phantomNode.gameObject.SetActive(param.isDragonPhantom);

        // Phantoms are left out of fades and ResetAlpha, and their model is not set to alpha 0 on
        // load, so they stay fully visible.
        _needFadeInOut = !param.isDragonPhantom;

        // A model is requested only when none exists, so calling Setup again with a loaded model
        // keeps the old model whatever the new param holds.
        if (_dragonView == null)
        {
            bool isPhantom = param.isDragonPhantom;
			bool showCinematic = OpeningCinematicManager.IsAvailable && OpeningCinematicManager.Instance.IsRunning;
            // Passes 1 while the opening cinematic is running and 0 otherwise.
            DragonViewData data = DragonUtils.GetDragonViewData((int)param.dragonTendency, param.dragonLevel, showCinematic ? 1 : 0, isPhantom);
            _dragonView = new DragonView();
            _dragonView.Mount( transform);

            _dragonView.LoadAsync(data,true, (ret, asset) => {
                if(ret)
                {
                    //防止异步返回时节点destroy了
                    if (null == this)
                    {
                        if (_dragonView != null)
                        {
                            _dragonView.Dispose();
                            GameObject.Destroy(_dragonView.GameObject);
                            _dragonView = null;
                        }
                        return;
                    }

                    SetRenderer(29999, "March");
                    _dragonView.SetPosition(Vector3.zero);
					if (OpeningCinematicManager.Instance.IsRunning)
					{
						_dragonView.SetScale(Vector3.one * 0.6f);
						_dragonView.SetModelOffset(Vector3.zero);
					}
					else
					{
                        _dragonView.SetScale(new Vector3(0.2f, 0.2f, 0.2f));
                        _dragonView.SetModelOffset(0, 3, 0);
                    }
                    
					if(!isPhantom)
						_dragonView.SetAlpha(0);

                    // This runs after either branch above, so it replaces the (0,3,0) or zero
                    // offset with (0,1,0).
                    _dragonView.SetModelOffset(0, 1, 0);
                    // The model starts at alpha 0, and a Show that ran before loading finished
                    // found no model in _FadeIn, so the fade-in is repeated here.
                    if (!isHide)
                        _FadeIn();
                }
            });
        }


    }

    /// <summary>
    /// Before the model exists the call is ignored and _dirV3, which the base Update reads for its
    /// hide check, keeps its old value; no animator or localScale flip is applied, unlike the base.
    /// </summary>
    public override void Rotate(Vector3 dirV3)
    {
        //规定大致朝向
        if (_dragonView != null)
        {
            _data._dirV3 = dirV3;
            _data._dirV2 = MarchViewControler.CalcVector3(_data._dirV3);
            _dragonView.RotateInKingdom(dirV3);
        }
    }

    /// <summary>
    /// Unlike the base, only the model and the icon are touched. Icon sprites get order+50+i so
    /// each child draws over the one before; for example, order 29999 gives 30049, 30050 and so on.
    /// </summary>
    public override void SetRenderer(int order, string layer)
    {
        if (_dragonView != null)
        {
            _dragonView.SetRendererLayer("Actor");
            if (_dragonView.MainRenderer != null)
            {
                _dragonView.MainRenderer.sortingLayerName = layer;
                _dragonView.MainRenderer.sortingOrder = order + 50;
            }
        }


        if (null != dragonicon)
        {
            SpriteRenderer[] spriteRenderers = dragonicon.GetComponentsInChildren<SpriteRenderer>(true);
            for (int i = 0; i < spriteRenderers.Length; ++i)
            {
                spriteRenderers[i].sortingLayerName = layer;
                spriteRenderers[i].sortingOrder = order + 50 + i;
            }
        }
    }

    /// <summary>
    /// Without a loaded model this does nothing, so a dragon that is still loading neither moves
    /// nor attacks. directAttack is not checked, and the scale is not mirrored, because the
    /// overridden ResetScale never flips.
    /// </summary>
    public override void Attack(Vector3 attackLocalPosition, Vector3 attackCenter)
    {
        if (_dragonView != null)
        {
            SetRenderer(29999, "March");
            _data._isAttackAfterMoving = true;
            _data._isFadeOutAfterMoving = false;


            Vector3 ss = Vector3.one * _data.formationData.unitAttackScale;

            //localScale 不能用 iTween
            TweenScale.Begin(this.gameObject, 1, ss);
            ResetAlpha();

            LocalMoveTo(attackLocalPosition, attackCenter);
        }
    }

    /// <summary>
    /// Reached through the base AttackDelay after a move ends. The age found from the dragon level
    /// is added to the fire VFX path, for example age 3 gives "fx_dragon_fire3", and the age stays
    /// 1 when no info is found.
    /// </summary>
    protected override void AttackAnim()
    {
        try
        {
            if (_dragonView != null && _data != null)
            {
                int dragonAge = 1;
                DragonInfo info = ConfigManager.inst.DB_ConfigDragon.GetDragonInfoByLevel(_data.marchData.dragon.level);
                if (info != null)
                    dragonAge = info.age;


                SkillEffectData spellData = new SkillEffectData();
                spellData.animation = "attack_common";
                spellData.sourceVfx = "Prefab/VFX/SkillEffect/fx_dragon_fire" + dragonAge;
                spellData.sourceEventId = 1;
                spellData.targetVfx = "Prefab/Dragon/demo_dragon/TargetVfx";
                spellData.targetEventId = 2;
                spellData.faceTarget = true;
                spellData.time = -1f;
                spellData.faceTarget = true;

                if (_effect == null)
                    _effect = new SkillEffectPlayer();

                _dragonView.ParticleScaler.particleScale = 1;

                _effect.SetData(spellData);
                _effect.Play(_dragonView, transform.position + _data.actionCenterLocalPosition );
            }
        }
        catch
        {
            // If anything above throws (for example, when marchData or its dragon is null), the
            // effect plays with the path that has no age suffix, and the particle scale is not
            // reset.
            if (_dragonView != null && _data != null)
            {
                SkillEffectData spellData = new SkillEffectData();
                spellData.animation = "attack_common";
                spellData.sourceVfx = "Prefab/VFX/SkillEffect/fx_dragon_fire";
                spellData.sourceEventId = 1;
                spellData.targetVfx = "Prefab/Dragon/demo_dragon/TargetVfx";
                spellData.targetEventId = 2;
                spellData.faceTarget = true;
                spellData.time = -1f;
                spellData.faceTarget = true;

                if (_effect == null)
                    _effect = new SkillEffectPlayer();

                _effect.SetData(spellData);
                _effect.Play(_dragonView, transform.position + _data.actionCenterLocalPosition );
            }
        }

    }
    /// <summary>
    /// Below age 4 nothing plays; otherwise one player is created for each index 1..age, so age 5
    /// plays suffixes 1 to 5, and only the last player stays in _smallEffect1.
    /// </summary>
    private void PlaySmallEffect(int age)
    {
        if (age < 4)
            return;

        for (int i = 0; i < age; i++)
        {
            SkillEffectData spellData = new SkillEffectData();
            spellData.animation = "attack_common";
            spellData.sourceVfx = "Prefab/VFX/SkillEffect/fx_dragon_fire_xiaofeiji_" + (i + 1);
            spellData.sourceEventId = 1;
            spellData.targetVfx = "Prefab/Dragon/demo_dragon/TargetVfx";
            spellData.targetEventId = 2;

            spellData.time = -1f;
            spellData.faceTarget = true;

            _smallEffect1 = new SkillEffectPlayer();

            _smallEffect1.SetData(spellData);
            _smallEffect1.Play(_dragonView, transform.position + _data.actionCenterLocalPosition);
        }
    }

    /// <summary>
    /// Takes the place of the base animator and missile handling: it plays the fly animation and
    /// stops the fire effect if one exists.
    /// </summary>
    protected override void MoveAnim()
    {
        if (_dragonView != null)
        {
            _dragonView.PlayAnimation("fly", 1);
        }

        if (_effect != null)
        {
            _effect.Stop(true);
        }
    }
    public override void Dispose()
    {
        // Base cleanup runs first, stopping coroutines so that a pending AttackDelay cannot play
        // an effect after the model and effect are released.
        base.Dispose();
        if (_dragonView != null)
        {
            _dragonView.Dispose();
            _dragonView = null;
        }
        if (_effect != null)
        {
            _effect.Stop(true);
            _effect = null;
        }
    }


    /// <summary>
    /// Uses no direction sign, since the dragon's facing comes from RotateInKingdom in Rotate, and
    /// no TweenScale is removed here.
    /// </summary>
    protected override void ResetScale(float scale)
    {
        transform.localScale = Vector3.one * scale;
    }

    private void OnDrawGizmos()
    {
    }

	//dragon如果隐藏，则不会执行_dragonView的初始化，于是值会丢失
	protected override void _FadeIn(float delayTime = 0)
	{
		// Fades only the main renderer, with its children excluded; it does nothing before load,
		// when there is no main renderer, or for phantoms.
		if (_dragonView != null)
		{
			if (null == _dragonView.MainRenderer)
			{
				return;
			}

            if (_needFadeInOut)
            {
                iTween.FadeTo(_dragonView.MainRenderer.gameObject, iTween.Hash("alpha", (1), "time", 0.3, "delay", delayTime, "includechildren", false));
            }
                
		}
	}

	protected override void _FadeOut(float delayTime = 0)
	{
		if (_dragonView != null)
		{
			if (null == _dragonView.MainRenderer)
			{
				return;
			}

            if (_needFadeInOut)
            {
                iTween.FadeTo(_dragonView.MainRenderer.gameObject, iTween.Hash("alpha", (0), "time", 0.3, "delay", delayTime, "includechildren", false));
            }
                
		}
	}

	protected override void ResetAlpha()
	{
		if (_dragonView != null)
		{
			if (null == _dragonView.MainRenderer)
			{
				return;
			}


            if (_needFadeInOut)
            {
                // Stops any running fade on the main renderer first, so a tween in progress cannot
                // override the alpha of 1 set next.
                iTween.Stop(_dragonView.MainRenderer.gameObject, true);
           
                _dragonView.SetAlpha(1);
            }
		}
	}

    #region Lod
    public override void SetLOD(ArmyView.LODLEVEL lod)
    {
        // The base SetLOD is not called, so there is no animator change here. LOD1 shows the icon
        // only when a model was actually released, and LOD2 hides both the model and the icon.
        if (curLod >= lod)
            return;
        curLod = lod;

        if (lod == ArmyView.LODLEVEL.LOD1)
        {
            if (_dragonView != null)
            {
                _dragonView.Dispose();
                _dragonView = null;
                dragonicon.SetActive(true);
            }
        }
        else if (lod == ArmyView.LODLEVEL.LOD2)
        {
            if (_dragonView != null)
            {
                _dragonView.Dispose();
                _dragonView = null;
            }
            dragonicon.SetActive(false);
        }
    }
    #endregion
}
