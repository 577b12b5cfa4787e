/// <summary>
/// On start, runs a coroutine that yields one frame and then ends.
/// </summary>
[System.Serializable()]
public class NPCSpawner : UnityEngine.MonoBehaviour
{
	public SpawnerType spawnerType;
	public void Start()
	{
		StartCoroutine(Initiate());
	}
	
	public virtual System.Collections.IEnumerator Initiate()
	{
		yield return null;
	}
	
	public virtual void Main()
	{
	}
}
