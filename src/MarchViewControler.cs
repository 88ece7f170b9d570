using System.Collections.Generic;
using DB;
using UnityEngine;

/// <summary>
/// The world map's view of one march. A rally march's view can be done only once its attack is.
/// </summary>
public class MarchViewControler
{
    public enum TroopViewType
    {
        class_infantry,
        class_cavalry,
        class_ranged,
        class_artyfar
    }

    public struct Data
    {
        public MarchData marchData;
        public Vector3 startPosition;
        public Vector3 endPosition;
        public Vector3 moveTargetPosition;
        public double startTime;
        public double endTime;
        public DB.TroopsInfo troops;
        public Vector3 dirV3;
    }

    public MarchData marchData;

    public March.March owner;

    public List<long> rallyJoinMarchId = new List<long>();

    private bool _attackDone;

    public bool CanDone
    {
        get { return marchData == null || marchData.rallyId <= 0 || _attackDone; }
    }

    /// <summary>
    /// The animators face one of eight directions: each axis of the direction rounds to -1, 0 or 1.
    /// </summary>
    public static Vector2 CalcVector3(Vector3 dir)
    {
        Vector2 v = new Vector2(dir.x, dir.y).normalized;
        return new Vector2(Mathf.Round(v.x), Mathf.Round(v.y));
    }

    public void UpdateData(MarchData data)
    {
        marchData = data;
    }

    public void ReloadControler()
    {
        MarchData data = DBManager.inst.DB_March.Get(marchData.marchId);
        if (data != null)
        {
            marchData = data;
        }
    }

    public void ReleaseTroops()
    {
        PVPSystem.Instance.troopViewManager.ReleaseTroopView(marchData.marchId);
    }

    public void SetRallyAttackDone()
    {
        _attackDone = true;
    }

    public void SetFortressAttackDone()
    {
        _attackDone = true;
    }
}
