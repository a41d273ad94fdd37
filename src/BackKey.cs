/*
 * Keeps a stack of enabled instances; when Escape is pressed, only the most recently enabled one
 * calls methodName on target through SendMessage.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackKey : MonoBehaviour
{
	public static List<BackKey> backKeyList = new List<BackKey>();

	public MonoBehaviour target;
	public string methodName;
	
	void OnEnable()
	{
		backKeyList.Add(this);
	}

	void OnDisable()
	{
		backKeyList.Remove(this);
	}

	// Update is called once per frame
	void Update ()
	{
		// Only the top of the stack reacts, so one press runs one action.
		if (backKeyList[backKeyList.Count-1] == this &&
			Input.GetKeyDown(KeyCode.Escape))
		{
			BackKeyAction();						
		}
	}

	private void BackKeyAction()
	{
		if (target != null && !string.IsNullOrEmpty(methodName))
		{
			target.SendMessage(methodName);
		}
	}
}
