using UnityEngine;

/// <summary>
/// Node in a graph of standing points; connections lists the points reachable directly from this
/// one.
/// </summary>
public class StandPointController : MonoBehaviour
{
	public int index;
	public StandPointController[] connections;
	
	// Use this for initialization
	void Start () {
	
	}
}
