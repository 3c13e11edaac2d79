/*
 * Pools arrays by length so they can be reused instead of reallocated. Get hands out a pooled
 * array of the requested length or a new one, and Collect clears an array and returns it to the
 * pool for its length. Dispose empties everything. Lengths and pools live in two parallel lists
 * matched by index, and mUsed records the arrays currently handed out.
 */
using Jalnera.Framework;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// 虚拟堆栈的实现
/// 为使用提供了更多的空间优化
/// 使用虚拟堆栈对象可以规避GC造成堵塞
/// 可以用于已知大小的数组和泛型数组管理，减少频繁的GC影响
/// </summary>
internal class VirtualHeap<T> where T : new(){

    /// <summary>
    /// Entry i here is the length of every array in mHeapValue[i], so the two lists must always
    /// grow together.
    /// </summary>
    private List<int> mHeapKey;//[..]--length
    //堆栈{长度-所属][{堆栈...}]
    private List<List<T[]>> mHeapValue;//[{[],[]},{},...]
    private List<T[]> mUsed;//已经使用的栈对象
    /// <summary>
    /// 创建堆栈对象时根据已知优化
    /// </summary>
    public VirtualHeap() {
        mUsed = new List<T[]>();
        mHeapKey = new List<int>();
        mHeapValue = new List<List<T[]>>();
    }
    /// <summary>
    /// 将对象转储到内部缓存空间
    /// </summary>
    /// <param name="target"></param>
    public void Collect(T[] target) {
        if (target == null) {
            return;
        }
        //废弃对象
        int size = target.Length;
        int index = mHeapKey.IndexOf(size);
        // The array is cleared before pooling so that the next Get returns it holding only default
        // values.
        Array.Clear(target, 0, size);
        if (index == -1) {
            List<T[]> data = new List<T[]>();
            data.Add(target);
            mHeapKey.Add(size);
            mHeapValue.Add(data);
        } else {
            mHeapValue[index].Add(target);
        }

        if (mUsed.Contains(target)) {
            mUsed.Remove(target);
        }
    }
    /// <summary>
    /// 执行销毁内部空间数据
    /// </summary>
    public void Dispose() {
        // Only pooled arrays have their IDisposable elements disposed, and arrays still handed out
        // are simply forgotten. The fields are then nulled, so the heap cannot be used afterwards.
        mUsed.Clear();
        mHeapKey.Clear();
        int count = mHeapValue.Count;
        List<T[]> all = new List<T[]>();
        for (int i = 0; i < count; ++i) {
            all.AddRange(mHeapValue[i]);
        }
        count = all.Count;
        for (int i = 0; i < count; ++i) {
            int len = all[i].Length;
            int j = 0;
            while (j < len) {
                if (all[i][j] is IDisposable) {
                    (all[i][j] as IDisposable).Dispose();
                }
                j += 1;
            }
            Array.Clear(all[i], 0, all[i].Length);
        }
        mHeapValue.Clear();
        mUsed = null;
        mHeapKey = null;
        mHeapValue = null;
    }
    /// <summary>
    /// 获取指定大小的数组,如果没有找到自动分配一块返回
    /// </summary>
    /// <param name="size"></param>
    /// <returns></returns>
    public T[] Get(int size) {
        T[] tgs = null;
        int key = mHeapKey.IndexOf(size);
        if (key == -1) {
            List<T[]> data = new List<T[]>();
            tgs = new T[size];
            mHeapKey.Add(size);
            mHeapValue.Add(data);
        } else if (mHeapValue[key].Count > 0) {
            // Pop takes the last array in the list, so the most recently collected array is reused
            // first. For example, Collect of a length-4 array followed by Get(4) returns that same
            // array.
            tgs = mHeapValue[key].Pop();
        } else {
            tgs = new T[size];
        }
        if (!mUsed.Contains(tgs)) {
            mUsed.Add(tgs);
        }
        return tgs;
    }
}
