using UnityEngine;

public class TicketUseEffect : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	void OnDisable ()
	{
		GameObjectPool.Destroy(gameObject);
	}
}
