/*
 * Wraps a fixed-capacity object array borrowed from a shared static VirtualHeap and handed back to
 * it by Dispose, and tracks how many leading slots are in use. Length is the capacity and
 * ElementLength is the count. Adds go at slot ElementLength; removals shift later elements left
 * through FrontElement, and inserts shift them right through AfterElement. The indexer and Set can
 * write past the count, which extends the count and leaves the skipped slots as they were.
 */
using Jalnera.Framework.Interfaces;
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Jalnera.Framework.Tools
{
    public class ObjectArray : IDispose
    {
        static VirtualHeap<object> Heap = new VirtualHeap<object>();
        /// <summary>
        /// Shared instance with zero capacity; every Add on it is refused as full.
        /// </summary>
        public static ObjectArray Empty = new ObjectArray(Array.Empty<object>());
        private object[] mSource = null;
        private int mElementLength = 0;

        public ObjectArray(int size)
        {
            mSource = Heap.Get(size);
        }

        /// <summary>
        /// A null args leaves the backing array null; otherwise capacity and count both equal
        /// args.Length.
        /// </summary>
        public ObjectArray(params object[] args) 
        {
            if (args != null)
            {
                int len = args.Length;
                mSource = Heap.Get(len);
                for (int i = 0; i < len; i++)
                    mSource[i] = args[i];
                mElementLength = len;
            }
        }

        public void Dispose()
        {
            Heap.Collect(mSource);
            mSource = null;
            mElementLength = 0;
        }

        /// <summary>
        /// 添加元素至数组尾部
        /// </summary>
        /// <param name="obj">任意类型</param>
        public void Add(object obj)
        {
            // Add never stores null, so AddRange and Copy skip null slots.
            if (obj == null)
                return;
            if (mElementLength >= Length)
            {
                DebugUtils.LogLocation(typeof(ObjectArray), "数组索引越界" + obj.ToString());
                return;
            }
            mSource[mElementLength] = obj;
            mElementLength++;
        }

        public void AddRange(ObjectArray objectArray)
        {
            for (int i = 0; i < objectArray.ElementLength; i++)
                Add(objectArray.Get(i));
        }

        public ObjectArray Concat(ObjectArray args)
        {
            // All or nothing: if the combined count would pass capacity, nothing is added and the
            // array comes back unchanged.
            if (args.ElementLength + ElementLength > Length)
                return this;
            for (int i = 0; i < args.ElementLength; i++)
                Add(args[i]);
            return this;
        }

        public ObjectArray Concat(object target)
        {
            // The temporary wrapper borrows from the heap, so it is disposed right after copying.
            ObjectArray array = new ObjectArray(target);
            Concat(array);
            array.Dispose();
            return this;
        }

        /// <summary>
        /// 返回索引 objectArray 处的对象。
        /// </summary>
        public object this[int index] {
            get { return mSource[index]; }
            set {
                if (index >= mSource.Length)
                    return;
                mSource[index] = value;
                // Writing beyond the count grows it: with count 2, setting index 5 makes the count
                // 6, while slots 2 to 4 keep whatever they held.
                if (index > ElementLength - 1)
                    mElementLength = index + 1;
            }
        }

        public object Get(int index)
        {
            return mSource[index];
        }
        public T Get<T>(int index)
        {
            return (T)mSource[index];
        }

        public string GetString(int index)
        {
            if (mSource[index] != null)
                return (string)mSource[index];
            return string.Empty;
        }

        /// <summary>
        /// 修改索引处元素
        /// </summary>
        /// <param name="index">数组索引</param>
        /// <param name="obj">修改后元素</param>
        public object Set(int index, object obj)
        {
            if (index >= mSource.Length)
                return null;
            mSource[index] = obj;
            if (index > ElementLength - 1)
                mElementLength = index + 1;
            return obj;
        }

        /// <summary>
        /// 删除元素 并设置末位元素为空
        /// </summary>
        /// <param name="obj">待删除元素</param>
        public object Del(object obj)
        {
            object result = null;
            // Matches by reference, unlike IndexOf, which uses Equals; only the first matching
            // slot is removed.
            for (int i = 0; i < mElementLength; i++)
                if (mSource[i] == obj)
                {
                    result = mSource[i];
                    mSource[i] = null;
                    FrontElement(i);
                    break;
                }
            return result;
        }

        /// <summary>
        /// 插入元素
        /// </summary>
        /// <param name="obj">待插入对象元素</param>
        /// <param name="index">插入位置</param>
        public void Insert(object obj,int index)
        {
            // Needs at least one element and a free slot, because AfterElement reads slot
            // ElementLength-1 and writes slot ElementLength.
            AfterElement(index);
            mSource[index] = obj;
        }

        public object Pop()
        {
            object obj = mSource[ElementLength - 1];
            Del(obj);
            return obj;
        }

        public object Shift()
        {
            object obj = mSource[0];
            Del(obj);
            return obj;
        }
        public T Shift<T>()
        {
            return (T)Shift();
        }

        public void SetEmpty()
        {
            if (mSource != null)
                Array.Clear(mSource, 0, mSource.Length);
            mElementLength = 0;
        }

        /// <summary>
        /// 查找元素位置
        /// </summary>
        /// <param name="obj">目标对象</param>
        /// <returns>目标对象的序列</returns>
        public int IndexOf(object obj)
        {
            for(int i = 0; i < mElementLength; i++)
            {
                if (mSource[i] != null && mSource[i].Equals(obj))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// 元素前置
        /// </summary>
        /// <param name="index">元素序列</param>
        public void FrontElement(int index)
        {
            // With count 4 and index 1, slots 1 and 2 take the values of slots 2 and 3. Slot 3 is
            // nulled and the count becomes 3.
            if(index >= 0 && index < mElementLength)
            {
                int nextIndex = index;
                for (int i=index;i < mElementLength -1;i++)
                {
                    nextIndex = i +  1;
                    mSource[i] = mSource[nextIndex];
                }
                mSource[nextIndex] = null;
                mElementLength--;
            }
        }

        public void AfterElement(int index)
        {
            // With [a,b,c] and index 1, the array becomes [a,b,b,c] with count 4, leaving slot
            // index for Insert to overwrite.
            mSource[mElementLength] = mSource[mElementLength - 1];
            object obj = mSource[index];
            for (int i = index; i < mElementLength; i++)
            {
                object temp = mSource[i + 1];
                mSource[i + 1] = obj;
                obj = temp;
            }
            mElementLength++;
        }

        public ObjectArray Copy()
        {
            // The copy has the same capacity, but since Add skips nulls, any gaps are closed up.
            ObjectArray result = new ObjectArray(Length);
            result.AddRange(this);
            return result;
        }

        public int Length { get { return mSource.Length; } }
        public int ElementLength { get { return mElementLength; } }

        public object[] GetArray()
        {
            // Returns the backing array itself, sized to capacity and including unused slots.
            return mSource;
        }
    }
}
