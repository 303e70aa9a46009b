using UnityEngine;

/// <summary>
/// A copy made and handed out by a Pool; Remove puts it back.
/// </summary>
public class PoolItem : MonoBehaviour
{
	protected Pool pool;

	public virtual void Init(Pool pool)
	{
		this.pool = pool;
	}

	/// <summary>
	/// Called each time the pool hands the item out, after it is activated.
	/// </summary>
	public virtual void Reset()
	{
	}

	public virtual void Remove()
	{
		gameObject.SetActive(false);
		transform.parent = pool.transform;
	}
}
