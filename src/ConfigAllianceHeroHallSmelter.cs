/*
 * Loads smelter configuration rows from a Hashtable and serves lookups by id, internal id, item id
 * and category. BuildDB fills two dictionaries, one keyed by the "id" column and one by internal
 * id. It also copies every non-null row with a non-empty id into a flat list. The category and
 * item queries scan only that list. BuildDB must run before any Get call. Clear empties the
 * collections but keeps the objects, so lookups after Clear return null or empty results instead
 * of throwing.
 */
using System;
using System.Collections.Generic;
using System.Collections;

public class ConfigAllianceHeroHallSmelter
{
    Dictionary<string, AllianceHeroHallSmelterInfo> _datas;
    Dictionary<long, AllianceHeroHallSmelterInfo> _dicByInternalId;
    List<AllianceHeroHallSmelterInfo> _allianceHeroHallSmelterInfoList = new List<AllianceHeroHallSmelterInfo>();

    public void BuildDB(object res)
    {
        ConfigParse parse = new ConfigParse();
        // Parse replaces both dictionaries through its out parameters. The list, however, is only
        // appended to, so it keeps whatever it held before this call.
        parse.Parse<AllianceHeroHallSmelterInfo, string>(res as Hashtable, "id", out _datas, out _dicByInternalId);
        var ie = _datas.Values.GetEnumerator();
        while (ie.MoveNext())
        {
            // Null values and rows with an empty id are left out of the list. They can still be
            // reached through the two Get overloads.
            if (ie.Current == null)
                continue;
            if (string.IsNullOrEmpty(ie.Current.id) == false)
            {
                _allianceHeroHallSmelterInfoList.Add(ie.Current);
            }
        }
    }

    public void Clear()
    {
        if (_datas != null)
        {
            _datas.Clear();
        }
        if (_dicByInternalId != null)
        {
            _dicByInternalId.Clear();
        }
        if (_allianceHeroHallSmelterInfoList != null)
        {
            _allianceHeroHallSmelterInfoList.Clear();
        }
    }

    public List<AllianceHeroHallSmelterInfo> GetInfoList()
    {
        return _allianceHeroHallSmelterInfoList;
    }
    public List<AllianceHeroHallSmelterInfo> GetInfoListByCategoryId(long categoryId)
    {
        // FindAll builds a new list on every call. When no row has the category, the result is an
        // empty list, never null.
        return _allianceHeroHallSmelterInfoList.FindAll(x => x.categoryId == categoryId);
    }
    public AllianceHeroHallSmelterInfo Get(long interalId)
    {
        // Returns null for an unknown id. It throws NullReferenceException if BuildDB has never
        // run, because the dictionary is still null.
        if (_dicByInternalId.ContainsKey(interalId))
        {
            return _dicByInternalId[interalId];
        }
        return null;
    }
    public AllianceHeroHallSmelterInfo Get(string id)
    {
        if (_datas.ContainsKey(id))
        {
            return _datas[id];
        }
        return null;
    }

    /// <summary>
    /// This is a linear scan, and the first row in list order with a matching disbandItemId wins.
    /// It returns null when nothing matches.
    /// </summary>
    public AllianceHeroHallSmelterInfo GetByItemId(long itemId)
    {
        for (int i = 0; i < _allianceHeroHallSmelterInfoList.Count; i++)
        {
            if (_allianceHeroHallSmelterInfoList[i].disbandItemId == itemId)
            {
                return _allianceHeroHallSmelterInfoList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns distinct category ids in first-seen order. For example, categories 3, 1, 3 give [3,
    /// 1].
    /// </summary>
    public List<long> GetSmelterCategoryIdList()
    {
        List<long> list = new List<long>();
        for (int i = 0; i < _allianceHeroHallSmelterInfoList.Count; i++)
        {
            if (!list.Contains(_allianceHeroHallSmelterInfoList[i].categoryId))
            {
                list.Add(_allianceHeroHallSmelterInfoList[i].categoryId);
            }
        }
        return list;
    }
}
