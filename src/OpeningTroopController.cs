/*
 * Drives one scripted troop march for the opening cinematic. Init builds an army view under
 * _modelsParent, and once that view is ready GenerateTroops fills in a synthetic march from the
 * has* flags and the source and target transforms. After setup, the next Update performs one
 * attack action. The public BeginMove coroutine, when a caller starts it, later switches Update to
 * lerping the army toward a point short of the target. The ts field hands work from these
 * callbacks to Update, and ReleaseTroops tears the view down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DB;
using UnityEngine;

public class OpeningTroopController : MonoBehaviour
{
	/// <summary>
	/// None idles; Move makes Update lerp the army each frame; Action makes the next Update attack
	/// once and return to None.
	/// </summary>
	private enum TroopState
	{
		None,
		Move,
		Action
	}

	public Transform _modelsParent;

	private MarchViewControler.Data md;

	public Transform target;

	public Transform source;

	public bool needInit;

	public bool onlyDragon;

	public bool hasDragon;

	public bool hasRedRanged;

	public bool stopMove;

	public DB.DragonData.Tendency dragonType;

	public float movetime = 1f;

	public float begintime = 1f;

	public bool hasCavalry = true;

	public bool hasRanged = true;

	public bool hasInfantry = true;

	public bool hasSiege = true;

	/// <summary>
	/// Distance kept between the march's stopping point and the target; it is also the radius
	/// passed to the attack action.
	/// </summary>
	public float CITY_RADIUS = 2f;

	private float beginMoveTime;

	[HideInInspector]
	private MarchView _marchView;

	private TroopState ts;

	private void Start()
	{
		if (needInit)
		{
			Init();
		}
	}

	/// <summary>
	/// The troops are built only inside the view's Init callback, so md stays default until that
	/// callback fires.
	/// </summary>
	public void Init()
	{
		GameObject army = new GameObject();
		army.transform.parent = _modelsParent;
		army.transform.localPosition = Vector3.zero;
		_marchView = army.AddComponent<ArmyView>();
		army.name = "army";
		_marchView.Init(delegate
		{
			GenerateTroops();
		});
	}

	private void Update()
	{
		Profiler.BeginSample("[OpeningTroopController]Update");
		if (ts == TroopState.Move)
		{
			// factor passes 1 on the final frame; Vector3.Lerp clamps it, and the snap below puts
			// the army exactly on the target point.
			float factor = (Time.time - beginMoveTime) / movetime;
			_marchView.transform.position = Vector3.Lerp(md.startPosition, md.moveTargetPosition, factor);
			if (Time.time - beginMoveTime >= movetime)
			{
				_marchView.transform.position = md.moveTargetPosition;
				ts = TroopState.None;
			}
		}
		if (ts == TroopState.Action)
		{
			AttackTarget();
			ts = TroopState.None;
		}
		Profiler.EndSample();
	}

	private void GenerateTroops()
	{
		// Every chosen unit type gets a level 10 entry with a count of 1, keyed as class plus
		// "_t10".
		md = default(MarchViewControler.Data);
		DB.MarchData marchData = new DB.MarchData();
		marchData.directAttack = true;
		marchData.trueCount = true;
		md.marchData = marchData;
		DB.TroopsInfo troopsInfo = new DB.TroopsInfo();
		troopsInfo.troops = new Dictionary<string, Unit>();
		if (hasCavalry)
		{
			Unit cavalry = new Unit("cavalry", 10, 1);
			troopsInfo.troops.Add("cavalry_t10", cavalry);
		}
		if (hasRanged)
		{
			Unit ranged = new Unit("ranged", 10, 1);
			troopsInfo.troops.Add("ranged_t10", ranged);
		}
		if (hasRedRanged)
		{
			Unit redRanged = new Unit("ranged11", 10, 1);
			troopsInfo.troops.Add("ranged11_t10", redRanged);
		}
		if (hasInfantry)
		{
			Unit infantry = new Unit("infantry", 10, 1);
			troopsInfo.troops.Add("infantry_t10", infantry);
		}
		if (hasSiege)
		{
			Unit siege = new Unit("siege", 10, 1);
			troopsInfo.troops.Add("siege_t10", siege);
		}
		// With both onlyDragon and hasDragon set, every unit chosen above is dropped and replaced
		// by a single siege entry with count 0, so the march carries the dragon and no counted
		// troops.
		if (onlyDragon && hasDragon)
		{
			troopsInfo.troops.Clear();
			Unit siege = new Unit("siege", 10, 0);
			troopsInfo.troops.Add("siege_t10", siege);
		}
		md.troops = troopsInfo;
		if (hasDragon)
		{
			DB.DragonInfo dragonInfo = new DB.DragonInfo();
			dragonInfo.level = 60L;
			dragonInfo.tendency = dragonType;
			marchData.dragon = dragonInfo;
		}
		md.startPosition = source.position;
		md.endPosition = target.position;
		// Stops CITY_RADIUS short of the target along the source-to-target line; for example,
		// source (0,0,0), target (10,0,0) and radius 2 give (8,0,0).
		md.moveTargetPosition = CalcPoint(md.endPosition, -1);
		md.startTime = 0.0;
		md.endTime = movetime;
		// When setup finishes, the army is shown, this object is moved to the start, the army
		// faces along md.dirV3, and the one-shot attack is armed for the next Update.
		_marchView.Setup(md, true, delegate
		{
			_marchView.Show();
			base.transform.position = md.startPosition;
			_marchView.Rotate(md.dirV3);
			ts = TroopState.Action;
			Utils.SetLayer(_marchView.gameObject, LayerMask.NameToLayer("Cinematic"));
		});
	}

	public void ShiftAnimator(bool sts)
	{
		if (!OpeningCinematicManager.Instance.IsRunning)
		{
			return;
		}
		Animator[] animators = GetComponentsInChildren<Animator>();
		if (animators != null)
		{
			foreach (Animator animator in animators)
			{
				animator.enabled = sts;
			}
		}
	}

	public IEnumerator BeginMove()
	{
		yield return new WaitForSeconds(begintime);
		// stopMove is read only after the wait, so setting it during the delay still cancels the
		// move.
		if (!stopMove)
		{
			ts = TroopState.Move;
			beginMoveTime = Time.time;
		}
	}

	public void ToDie()
	{
		base.gameObject.SetActive(false);
	}

	public void AttackTarget()
	{
		float radius = 0f;
		Vector3 deltaPosition = GetDeltaPosition(out radius);
		_marchView.Action(0, deltaPosition, radius);
		Utils.SetLayer(_marchView.gameObject, LayerMask.NameToLayer("Cinematic"));
	}

	private Vector3 CalcPoint(Vector3 point, int dir)
	{
		float radius = 0f;
		Vector3 delta = GetDeltaPosition(out radius);
		return point + (float)dir * delta;
	}

	/// <summary>
	/// When source and target coincide, the normalized direction is zero, so both the attack delta
	/// and the stopping offset vanish.
	/// </summary>
	private Vector3 GetDeltaPosition(out float radius)
	{
		Vector3 direction = md.endPosition - md.startPosition;
		direction.Normalize();
		radius = CITY_RADIUS;
		return direction * radius;
	}

	public void ReleaseTroops()
	{
		// Clearing _marchView after destroying it makes any later call do nothing.
		if (_marchView != null && _marchView.gameObject != null)
		{
			_marchView.Dispose();
			UnityEngine.Object.Destroy(_marchView.gameObject);
			_marchView = null;
		}
	}
}
