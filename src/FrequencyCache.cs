/*
 * Keeps up to size objects by name, least recently used first. A hit moves its entry to the end,
 * and adding to a full cache removes the front entry, passing its object to the optional destroy
 * callback. Lookups scan the list linearly.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 基于热度的缓存机制
/// </summary>
/// <typeparam name="T"></typeparam>
public class FrequencyCache<T>
{
    public class DataBlock
    {
        public string name;
        public T obj;

        public DataBlock(string name, T obj)
        {
            this.name = name;
            this.obj = obj;
        }
    }

    List<DataBlock> cache; // 事实上是LRU缓存，即最近最少用的缓存块在List的最前面
    int cacheSize;
    Action<T> destoryFunc;

    public FrequencyCache(int size, Action<T> func = null)
    {
        cache = new List<DataBlock>(size);
        cacheSize = size;
        destoryFunc = func;
    }

    public bool TryGetObject(string name, out T obj)
    {
        if(name == null) { 
            throw new ArgumentNullException("name");
        }
        
        for (int i = 0; i < cache.Count; i++)
        {
            if (name == cache[i].name)
            {
                obj = cache[i].obj;
                //更新cache， 使用LRU缓存的方式
                DataBlock dataBlock = cache[i];                
                cache.RemoveAt(i);
                cache.Add(dataBlock);                
                return true;
            }
        }
        obj = default(T);
        return false;
    }

    public void AddObject(string name, T obj)
    {
        if (name == null)
        {
            throw new ArgumentNullException("name");
        }

        // An existing name keeps its old object and position; the new obj is neither stored nor
        // passed to the callback.
        DataBlock block = cache.Find((b) => 
        {
            return b.name == name;
        });
        if (block != null)
        {
            return;
        }

        // Size 2 example: add A, add B, then get A gives [B, A], so adding C evicts B.
        if (cacheSize == cache.Count)
        {
            if (destoryFunc != null)
            {
                destoryFunc(cache[0].obj);
            }
            cache.RemoveAt(0);
        }

        DataBlock dataBlock = new DataBlock(name, obj);
        cache.Add(dataBlock);        
    }

    /// <summary>
    /// Every remaining object goes through the callback before the list empties.
    /// </summary>
    public void Clear()
    {
        if (destoryFunc != null)
        {
            for (int i = 0; i < cache.Count; i++)
            {
                destoryFunc(cache[i].obj);
            }
        }        
        cache.Clear();        
    }

}
