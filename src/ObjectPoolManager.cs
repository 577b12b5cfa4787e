/// <summary>
/// Prebuilds inactive copies of each pool's prefab and hands them out in a cycle. Start
/// instantiates counts copies per pool, deactivates them and parents them under this object.
/// SpawnPooledObj activates the item at the pool's nextActive, places it and advances nextActive,
/// wrapping to zero.
/// </summary>
[System.Serializable()]
public class ObjectPoolManager : UnityEngine.MonoBehaviour
{
	[System.NonSerialized()]
	public static ObjectPoolManager code;
	
	public PoolObject[] poolObjects;

	public void Awake()
	{
		// Only the first instance to wake becomes code.
		if( ! (bool)code ) code = this;

	}
	public void Start()
	{
		UnityEngine.Transform tmpObject = null;
		
		int j = 0;
		PoolObject[] pools = poolObjects;
		int poolCount = pools.Length;
		for (; j < poolCount; j++)
		if((pools[j] != null && pools[j].counts > 0))
		{
			for(int i = 0;i < pools[j].counts;i++)
			{
				tmpObject = ((UnityEngine.Transform)UnityEngine.Object.Instantiate(pools[j].pref, this.transform.position, UnityEngine.Quaternion.identity));
				tmpObject.gameObject.SetActive(false);
				tmpObject.parent = this.transform;
				pools[j].pooledObjects.AddItem(tmpObject);
			}
		}
	}
	
	public virtual UnityEngine.Transform SpawnPooledObj(int index,UnityEngine.Vector3 spawnPosition,UnityEngine.Quaternion spawnRotation)
	{
		UnityEngine.Transform thisObj = (poolObjects[index].pooledObjects.items[poolObjects[index].nextActive]);
		thisObj.gameObject.SetActive(true);
		thisObj.position = spawnPosition;
		thisObj.rotation = spawnRotation;
		// With 3 items and nextActive 2, item 2 is returned and nextActive resets to 0, so a
		// still-active item is reused and moved.
		if(poolObjects[index].nextActive == ((poolObjects[index].pooledObjects.items).Length - 1)) poolObjects[index].nextActive = 0;
		else poolObjects[index].nextActive = poolObjects[index].nextActive + 1;
		return thisObj;
	}

	
	public virtual UnityEngine.GameObject RecyclePooledObj(int index,UnityEngine.GameObject obj)
	{
		return null;
	}
	
	public virtual void Main()
	{
	}
}
