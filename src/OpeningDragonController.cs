/*
 * Drives the dragon march in the opening cinematic. Start adds an ArmyView under _modelsParent.
 * Once it initializes, GenerateTroops builds a fixed level-60 dragon march with one siege unit
 * that starts at target and heads toward source. BeginMove starts a linear move, driven by Update,
 * that stops CITY_RADIUS short of source. On arrival it attaches a charge effect and tells the
 * board to begin the attack. BeginAttack makes the next Update play the attack once; Fire removes
 * the charge effect after fireDelay; ReleaseTroops tears the view down.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DB;

public class OpeningDragonController : MonoBehaviour
{
    public Transform _modelsParent;
    private Animator _animator;
    /// <summary>
    /// Looked up on first use under the march view's dragon model, so read it only after the march
    /// view has built that model.
    /// </summary>
    private Animator Animator
    {
        get
        {
            if (_animator == null)
            {
                GameObject tempObj = Utils.FindChild(_marchView.gameObject, "fbx_dragon_lv4_high");
                _animator = tempObj.GetComponentInChildren<Animator>();
            }
            return _animator;
        }
    }
    [HideInInspector]
    private MarchView _marchView;
    public float scale;

    public DragonData.Tendency dragonType;
    public const float CITY_RADIUS = 2f;
    public Transform target;
    public Transform source;
    /// <summary>
    /// Filled in by GenerateTroops. Update and GetDeltaPosition read its positions.
    /// </summary>
    private MarchViewControler.Data md;
    private enum TroopState
    {
        None,
        Move,
        Action,
    };
    /// <summary>
    /// Move is checked every frame until arrival. Action is consumed by a single Update, which
    /// returns the state to None.
    /// </summary>
    private TroopState ts;
    public float movetime = 1;
    public float attackTime = 4f;
    private Vector3 oldpos;
    private float beginMoveTime;
    private float beginAttackTime;
    /// <summary>
    /// Latches after the first attack, so a later BeginAttack sets Action but plays nothing.
    /// </summary>
    private bool attack;
    private float fireDelay = 2f;
    long _vfxid;
    private Transform _effectTarget;
    private bool _isDestroy;
    void Start()
    {
        Init();
    }

    public void Init()
    {
        // An empty holder object; troops are generated only after ArmyView's Init callback runs.
        GameObject armyPrefab = new GameObject();
        armyPrefab.transform.parent = _modelsParent;
        armyPrefab.transform.localPosition = Vector3.zero;
        _marchView = armyPrefab.AddComponent<ArmyView>();
        armyPrefab.name = "army";
        _marchView.Init(delegate()
        {
            GenerateTroops();
        });
    }

    void Update()
    {
        if (ts == TroopState.Move)
        {
            // Linear progress: with movetime 1 and 0.5 s elapsed, the march is halfway to
            // moveTargetPosition.
            var factor = (Time.time - beginMoveTime) / movetime;
            _marchView.transform.position = Vector3.Lerp(md.startPosition, md.moveTargetPosition, factor);
            // On the frame the elapsed time reaches movetime, the position snaps to the target.
            // The state drops to None so this runs once, then the charge effect starts and the
            // board begins the attack phase.
            if (Time.time - beginMoveTime >= movetime)
            {
                _marchView.transform.position = md.moveTargetPosition;
                ts = TroopState.None;
                SetupPower();
                OpeningCinematicManager.Instance.board.BeginAttackAction();
            }
            else
            {
                oldpos = _marchView.transform.position;
            }
        }
        if (ts == TroopState.Action)
        {
            if (!attack)
            {
                attack = true;
                AttackTarget();
                ts = TroopState.None;
            }
        }
    }
    /// <summary>
    /// Prefers the march view's heat_locator child and caches it once found. Until then, or if it
    /// is absent, effects attach to this transform, and the lookup is retried on the next read.
    /// </summary>
    Transform EffectParent
    {
        get
        {
            if (_effectTarget == null)
            {
                GameObject heat = null;
                if (_marchView != null)
                {
                    heat = Utils.FindChild(_marchView.gameObject, "heat_locator");
                }
                if (heat != null)
                {
                    _effectTarget = heat.transform;
                }
            }
            if (_effectTarget == null)
            {
                return transform;
            }
            return _effectTarget;
        }
    }
    public void SetupPower()
    {
        _vfxid = PlayEffect("fx_dahepao_zidan");
    }
    long PlayEffect(string name)
    {
        string path = "Prefab/VFX/SkillEffect/" + name;
        return VfxManager.Instance.CreateAndPlay(path, EffectParent);
    }
    private void OnDestroy()
    {
        _isDestroy = true;
    }
    /// <summary>
    /// Removal is delayed by fireDelay seconds; the _isDestroy check stops the delayed callback
    /// once this component has been destroyed.
    /// </summary>
    public void Fire()
    {
        Utils.ExecuteInSecs(fireDelay, () =>
        {
            if (_isDestroy)
                return;
            VfxManager.Instance.Delete(_vfxid);
        });
    }

    private void GenerateTroops()
    {
        md = new MarchViewControler.Data();

        MarchData marchData = new MarchData();
        marchData.trueCount = true;

        DB.TroopsInfo troopsInfo;
        troopsInfo = new DB.TroopsInfo();
        troopsInfo.troops = new Dictionary<string, Unit>();
        troopsInfo.troops.Clear();

        Unit siege = new Unit("siege", 10, 0);
        troopsInfo.troops.Add("siege_t10", siege);

        DragonInfo dragonInfo = new DragonInfo();
        dragonInfo.level = 60;
        dragonInfo.tendency = dragonType;
        marchData.dragon = dragonInfo;

        md.marchData = marchData;
        // The march starts at target and ends at source.
        md.startPosition = target.position;
        md.endPosition = source.position;
        // Example: target (0,0,0) and source (10,0,0) give a direction of (1,0,0) and an offset of
        // (2,0,0), so the march stops at (8,0,0).
        md.moveTargetPosition = CalcPoint(md.endPosition, -1);
        md.startTime = 0;
        md.endTime = movetime;
        md.troops = troopsInfo;
        // Once the march view is set up, it is shown, this transform is moved to the start, the
        // view is turned along the march direction, and it is put on the Cinematic layer.
        _marchView.Setup(md, true, delegate()
        {
            _marchView.Show();
            transform.position = md.startPosition;
            _marchView.Rotate(md.dirV3);
            Utils.SetLayer(_marchView.gameObject, LayerMask.NameToLayer("Cinematic"));
        });
    }

    public void BeginMove()
    {
        ts = TroopState.Move;
        beginMoveTime = Time.time;
        oldpos = _marchView.transform.position;
    }

    public void BeginAttack()
    {
        beginAttackTime = Time.time;
        ts = TroopState.Action;
    }
    void AttackTarget()
    {
        float radius = 0f;
        var deltaPoint = GetDeltaPosition(ref radius);
        // Passes the offset toward source and CITY_RADIUS to the march view's action; the layer is
        // applied again afterwards to the whole view.
        _marchView.Action(0, deltaPoint, radius);

        Utils.SetLayer(_marchView.gameObject, LayerMask.NameToLayer("Cinematic"));
    }

    Vector3 CalcPoint(Vector3 point, int dir)
    {
        float radius = 0f;
        var deltaPoint = GetDeltaPosition(ref radius);
        return point + (float)dir * deltaPoint;
    }

    /// <summary>
    /// Returns the unit vector from start to end scaled by CITY_RADIUS, and also writes CITY_RADIUS
    /// into radius. If start and end coincide, Normalize yields zero and so does the offset.
    /// </summary>
    Vector3 GetDeltaPosition(ref float radius)
    {
        Vector3 fromTo = md.endPosition - md.startPosition;
        fromTo.Normalize();

        radius = CITY_RADIUS; //city default 
        return fromTo * radius;
    }
    public void ReleaseTroops()
    {
        // The guard and the reset to null make repeated calls do nothing.
        if (_marchView != null && _marchView.gameObject != null)
        {
            _marchView.Dispose();
            GameObject.Destroy(_marchView.gameObject);

            _marchView = null;
        }
    }
}
