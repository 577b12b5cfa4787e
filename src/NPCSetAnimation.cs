/// <summary>
/// On start, waits delay seconds, then sets the Animator's integer parameter "Action" to
/// actionIndex, reading actionIndex only after the wait.
/// </summary>
[System.Serializable()]
public class NPCSetAnimation : UnityEngine.MonoBehaviour
{
	public int actionIndex;
	public float delay;
	public void Start()
	{
		StartCoroutine(Do());
	}
	
	public virtual System.Collections.IEnumerator Do()
	{
		yield return new UnityEngine.WaitForSeconds(delay);
		(((UnityEngine.Animator)this.GetComponent(typeof(UnityEngine.Animator)))).SetInteger("Action", actionIndex);
	}
	
	public virtual void Main()
	{
	}
}
