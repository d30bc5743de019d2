/*
 * Keeps spare objects of type T in a first-in, first-out queue for reuse. Push drops null. Pop
 * returns default(T) when the queue is empty, so callers must check the result.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//对象池技术
public class ObjectPool<T> where T : new()
{
    Queue<T> objPool;

	public ObjectPool() {
        objPool = new Queue<T>();
	}

    //进入池子
    public void Push(T obj)
    {
        if (obj != null) {
            objPool.Enqueue (obj);
        }
    }

    //离开池子
    public T Pop()
    {
        if (!IsEmpty())
        {
            return objPool.Dequeue();
        }

        return default(T);
    }

    //检测是否为空
    bool IsEmpty()
    {
        return objPool.Count <= 0;
    }
}
