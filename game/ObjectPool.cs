/*
 * A first-in, first-out pool: Put appends to the end, and Take removes from the front, returning
 * default(T), which is null for reference types, when the pool is empty.
 */
using System.Collections.Generic;

public class ObjectPool<T>
{
	LinkedList<T> pool;

	public ObjectPool()
	{
		pool = new LinkedList<T>();
	}

	public void Put(T o)
	{
		pool.AddLast(o);
	}

	public T Take()
	{
		if(pool.Count > 0)
		{
			T ret = pool.First.Value;
			pool.RemoveFirst();
			return ret;
		}

		return default(T);
	}

	public int Count
	{
		get { return pool.Count; }
	}
}
