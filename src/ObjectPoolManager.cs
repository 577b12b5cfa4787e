[System.Serializable()]
public class ObjectPoolManager : UnityEngine.MonoBehaviour
{
	[System.NonSerialized()]
	public static ObjectPoolManager code;
	
	public PoolObject[] poolObjects;

	public void Awake()
	{
		// Only the first instance to run Awake becomes code. The bool cast uses Unity's null
		// check, so a destroyed instance counts as absent.
		if( ! (bool)code ) code = this;

	}
	public void Start()
	{
		UnityEngine.Transform tmpObject = null;
		
		int j = 0;
		PoolObject[] tmp1_iter = poolObjects;
		int tmp1_length = ((System.Array)(tmp1_iter)).Length;
		for (; j < tmp1_length; j++)
		if((tmp1_iter[j] != null && tmp1_iter[j].counts > 0))
		{
			for(int i = 0;i < tmp1_iter[j].counts;i++)
			{
				tmpObject = ((UnityEngine.Transform)UnityEngine.Object.Instantiate(tmp1_iter[j].pref, ((UnityEngine.Component)this).transform.position, UnityEngine.Quaternion.identity));
				(((UnityEngine.Component)tmpObject).gameObject).SetActive(false);
				tmpObject.parent = ((UnityEngine.Component)this).transform;
				tmp1_iter[j].pooledObjects.AddItem(tmpObject);
			}
		}
	}
	
	public virtual UnityEngine.Transform SpawnPooledObj(int index,UnityEngine.Vector3 spawnPosition,UnityEngine.Quaternion spawnRotation)
	{
		UnityEngine.Transform thisObj = (poolObjects[index].pooledObjects.items[poolObjects[index].nextActive]);
		(((UnityEngine.Component)thisObj).gameObject).SetActive(true);
		thisObj.position = spawnPosition;
		thisObj.rotation = spawnRotation;
		// Hands out copies in a cycle, e.g. with 3 items nextActive goes 0, 1, 2, 0.
		if(poolObjects[index].nextActive == ((poolObjects[index].pooledObjects.items).Length - 1)) poolObjects[index].nextActive = 0;
		else poolObjects[index].nextActive = poolObjects[index].nextActive + 1;
		return (UnityEngine.Transform)thisObj;
	}

	
	public virtual UnityEngine.GameObject RecyclePooledObj(int index,UnityEngine.GameObject obj)
	{
		return null;
	}
	
	public virtual void Main()
	{
	}
}
