using March;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DB;

public class ArmyUnitView : MonoBehaviour
{
    //是否向左
    public const string TROOP_ANIMATION_DIR_X = "x";
    public const string TROOP_ANIMATION_DIR_Y = "y";

    public class Data
    {
		public MarchData marchData;

		public const float MISSLE_LAST_STEP_TIME = 0.8f;
		private const float LOCAL_MOVE_SPEED = 0.7f;
		private const float ONE_OVER_LOCAL_MOVE_SPEED = 1 / LOCAL_MOVE_SPEED;

		public bool _isSelfMoving = false;
		public bool _isAttacking = false;

		public bool _isAttackAfterMoving = false;
		public bool _isFadeOutAfterMoving = false;

		public Vector3 startLocalPosition;
		public Vector3 endLocalPosition;
		public Vector3 actionCenterLocalPosition;
		public float startSelfMovingTime;
		public float endSelfMovingTime;
		public float durationTime;

		public float rotateProgress = 0;
		public Vector3 rotateLocalPosition;

		public Vector3 _showPosition;

		public Vector3 _dirV3;
		public Vector2 _dirV2;

		public float missileStartTime = -MISSLE_LAST_STEP_TIME;
		public ArmyFormationData formationData = new ArmyFormationData();

		//军种对应的是哪种魔法
		public March.MarchSystem.MissileType missileType { get { return formationData.missileType; } }   

		public void CalcData(Vector3 inStartLocalPosition, Vector3 inEndLocalPosition, Vector3 inActionCenterPosition)
		{
			startLocalPosition = inStartLocalPosition;
			endLocalPosition = inEndLocalPosition;
			actionCenterLocalPosition = inActionCenterPosition;

			rotateLocalPosition = CalcMidpoint(
							 inStartLocalPosition,
							 inEndLocalPosition,
							 (inActionCenterPosition - inStartLocalPosition).normalized,
							 0.4f);

			durationTime = (inEndLocalPosition - rotateLocalPosition).magnitude * ONE_OVER_LOCAL_MOVE_SPEED;
			rotateProgress = (rotateLocalPosition - inStartLocalPosition).magnitude * ONE_OVER_LOCAL_MOVE_SPEED;
			durationTime += rotateProgress;
			rotateProgress = rotateProgress / durationTime;
		}

		public void CalcTimeNow(float delayTime)
		{
			startSelfMovingTime = Time.time + delayTime;
			endSelfMovingTime = startSelfMovingTime + durationTime;
		}

		private Vector3 CalcMidpoint(Vector3 source, Vector3 target, Vector2 walkDir, float factor = 0.7f)
		{
			Vector2 dir;
			dir.x = target.x - source.x;
			dir.y = target.y - source.y;

			Vector3 point = target;
			Vector3 move = walkDir * Vector2.Dot(dir, walkDir);
			point -= move * factor;

			return point;
		}
	}

	protected Data _data;

	public Animator animator;
    public bool isGizmos;
    protected ArmyView.LODLEVEL curLod = ArmyView.LODLEVEL.LOD0;
    public class Param
    {
        public Transform parentTrans;
        public int dragonIndex;
        public DragonData.Tendency dragonTendency;
        public long dragonLevel;
        public DB.MarchData marchData;
        public bool isDragonPhantom = false;
    }

    float _missileDelayTime = -1;
    float _missileLastTime = -1;
    [SerializeField]
    public Vector3 shootTargetDeltaPos = Vector3.zero;
    public bool isHide
    {
        private set;
        get;
    }
    public void Awake()
    {
        isHide = true;
    }

    public virtual void Setup(ArmyFormationData inFormationData, Param param)
    {
        _data = new Data();
        _data.formationData = inFormationData;
		_data.marchData = param.marchData;

        if (inFormationData != null)
        {
            MarchConfig.MissileDelayTimeMap.TryGetValue(inFormationData.type, out _missileDelayTime);
            MarchConfig.MissileLastTimeMap.TryGetValue(inFormationData.type, out _missileLastTime);
        }
    }


    public void Hide(float delayTime = 0)
    {
        if (false == isHide)
        {
            isHide = true;
            _FadeOut(delayTime);

        }
    }

    public void Show(Vector3 showPosition)
    {
        _data._showPosition = showPosition;
    }

    public void Show(float delayTime = 0)
    {
        if (isHide)
        {
            isHide = false;
            _FadeIn(delayTime);
        }
    }

	public virtual void Rotate(Vector3 dirV3)
	{
		_data._dirV3 = dirV3;
		Rotate(MarchViewControler.CalcVector3(_data._dirV3));
	}

    void Rotate(Vector2 dirV2)
    {
        _data._dirV2 = dirV2;

        animator.SetInteger(TROOP_ANIMATION_DIR_X, (int)_data._dirV2.x);
        animator.SetInteger(TROOP_ANIMATION_DIR_Y, (int)_data._dirV2.y);

        this.transform.localScale = new Vector3(Mathf.Abs(this.transform.localScale.x) * (_data._dirV2.x > 0 ? -1 : 1), this.transform.localScale.y, this.transform.localScale.z);
        animator.Update(0.01f);
    }

    protected virtual void _FadeIn(float delayTime = 0)
    {
            TweenAlpha.Begin(this.gameObject, 0.3f, 1, delayTime);
    }

    protected virtual void _FadeOut(float delayTime = 0)
    {
            TweenAlpha.Begin(this.gameObject, 0.3f, 0, delayTime);
    }

    public virtual void SetTo(Vector3 desPos)
    {
        transform.localPosition = desPos;
    }

    public virtual void Move()
    {
        MoveAnim();
        ResetScale(_data.formationData.unitDefaultScale);

    }

    public virtual void Attack(Vector3 attackLocalPosition, Vector3 attackCenter)
    {
        //如果是直接攻击，则先把移动取消掉
        if (_data.marchData != null && _data.marchData.directAttack)
        {
            StartCoroutine("AttackDelay");
            return;
        }

        _data._isAttackAfterMoving = true;
        _data._isFadeOutAfterMoving = false;
        ResetScale(_data.formationData.unitDefaultScale);

        Vector3 ss = Vector3.one * _data.formationData.unitAttackScale;

        ss.x *= _data._dirV2.x > 0 ? -1 : 1;

        //localScale 不能用 iTween
        TweenScale.Begin(this.gameObject, 1, ss);
        ResetAlpha();

        LocalMoveTo(attackLocalPosition, attackCenter);
    }

    protected void LocalMoveTo(Vector3 inEndlocalPosition, Vector3 inActionCenterPosition, float delayTime = 0)
    {
        Show();

        _data.CalcData(
                    transform.localPosition,
                    inEndlocalPosition,
                    inActionCenterPosition);

        Rotate(_data.endLocalPosition - _data.startLocalPosition);

        _data.CalcTimeNow(delayTime);

        _data._isSelfMoving = true;
    }

    protected virtual void MoveAnim()
    {
        animator.SetBool("attack", false);
        GameEngine.Instance.marchSystem.StopMissileShoot(_data.missileType, GetHashCode());

        _data._isAttacking = false;
    }

    protected virtual void AttackAnim()
    {
        try
        {
            animator.SetBool("attack", true);
            _data._isAttacking = true;
            _data.missileStartTime = Time.time + _missileDelayTime - _missileLastTime;
        }
        catch (System.Exception e)
        {
#if UNITY_EDITOR
            Debug.LogError(e);
#endif
        }
    }

	public void Update()
	{
		if (null == _data)
		{
			return;
		}

		if (_data._isSelfMoving)
		{
			if (Time.time > _data.endSelfMovingTime)
			{
				EndLocalMove();
			}
			else if (_data.endSelfMovingTime > _data.startSelfMovingTime)
			{
				float percent = (Time.time - _data.startSelfMovingTime) / (_data.endSelfMovingTime - _data.startSelfMovingTime);

				if (percent < _data.rotateProgress)
				{
					this.transform.localPosition = Vector3.Lerp(_data.startLocalPosition, _data.rotateLocalPosition, percent / _data.rotateProgress);
					Rotate(_data.rotateLocalPosition - _data.startLocalPosition);
				}
				else
				{
					this.transform.localPosition = Vector3.Lerp(_data.rotateLocalPosition, _data.endLocalPosition, (percent - _data.rotateProgress) / (1 - _data.rotateProgress));
					Rotate(_data.endLocalPosition - _data.rotateLocalPosition);
				}
			}
			else
			{
				EndLocalMove();
			}
		}

		if (_data._isAttacking)
		{
			if (_data.missileType != March.MarchSystem.MissileType.none)
			{
                if ((Time.time - _data.missileStartTime) > _missileLastTime)
				{
					_data.missileStartTime = Time.time;

					shootTargetDeltaPos.x = (UnityEngine.Random.value - 0.5f) * 0.2f;
					shootTargetDeltaPos.y = (UnityEngine.Random.value - 0.5f) * 0.2f;
                    if (GameEngine.Instance != null
                        && GameEngine.Instance.marchSystem != null
						&& _data.marchData != null
                        )
					{
						GameEngine.Instance.marchSystem.PlayAttackVFX(
							_data.missileType,
							_data.marchData );
					}
				}
			}
		}

		if (isHide)
		{
            if (Vector3.Dot(_data._showPosition - transform.position, _data._dirV3) < 0)
            {
                isHide = false;
                _FadeIn();
            }
        }
	}

	private IEnumerator AttackDelay()
	{
		yield return new WaitForSeconds(UnityEngine.Random.value * 0.5f);
		AttackAnim();
	}

	private void EndLocalMove()
	{
		if (_data._isAttackAfterMoving)
		{
			ResetAlpha();
			ResetScale(_data.formationData.unitAttackScale);
			Rotate(transform.parent.position + _data.actionCenterLocalPosition - transform.position);
			StartCoroutine("AttackDelay");
		}
		else
		{
			ResetAlpha();
			ResetScale(_data.formationData.unitDefaultScale);
			MoveAnim();
		}

		if (_data._isFadeOutAfterMoving)
		{
			_FadeOut();
		}

		_data._isSelfMoving = false;
	}

	private void OnDrawGizmos()
	{
	}

	protected virtual void ResetScale(float scaleFactor)
	{
        Destroy(this.GetComponent<TweenScale>());
        Vector3 ss = Vector3.one * scaleFactor;

        ss.x *= _data._dirV2.x > 0 ? -1 : 1;

        gameObject.transform.localScale = ss;
	}

	protected virtual void ResetAlpha()
	{
        Destroy(this.GetComponent<TweenAlpha>());
        SpriteRenderer sp = this.GetComponent<SpriteRenderer>();
        Color co = sp.color;
        co.a = 1;
        sp.color = co;
	}

	public virtual void SetRenderer(int order, string layer) 
	{
        SpriteRenderer[] spriteRendererList = gameObject.GetComponentsInChildren<SpriteRenderer>(true);
        foreach (SpriteRenderer spriteRenderer in spriteRendererList)
        {
            if (spriteRenderer != null)
            {
                spriteRenderer.sortingOrder = order;
                spriteRenderer.sortingLayerName = layer;
            }
        }   
    }

	public virtual void Dispose()
	{
		StopAllCoroutines();
		if (null != _data)
		{
			GameEngine.Instance.marchSystem.StopMissileShoot(_data.missileType, GetHashCode());
		}

		if (null != gameObject)
		{
			gameObject.SetActive(true);
		}

		if (null != animator)
		{
			animator.enabled = true;
		}
	}

    public virtual void SetLOD(ArmyView.LODLEVEL lod)
    {
        if (curLod >= lod)
            return;
        curLod = lod;

        if (lod == ArmyView.LODLEVEL.LOD1)
        {
            //切换低面数 or 远距离角度

            if (null != animator)
            {
                if (animator.isActiveAndEnabled)
                {
                    animator.enabled = false;
                }

            }
        }
        else if (lod == ArmyView.LODLEVEL.LOD2)
        {
            //最远距离 消失
            Dispose();
            if (gameObject)
            {
                if (gameObject.activeSelf)
                    gameObject.SetActive(false);
            }
        }
    }
}
