/// <summary>
/// Component with no behaviour; its only method, Main, is empty.
/// </summary>
[System.Serializable()]
public class OfficerButton : UnityEngine.MonoBehaviour
{
	public void Main()
	{
	}
}
