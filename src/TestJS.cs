/*
 * Logs "start" once, then calls OpenRateURLJS on the scene object named KTAppRater.
 */
using System;
using UnityEngine;

[Serializable]
public class TestJS : MonoBehaviour
{
	public virtual void Start ()
	{
		print("start");		
		// DontRequireReceiver means no error is raised when no component on that object has
		// OpenRateURLJS.
		GameObject.Find ("KTAppRater").SendMessage ("OpenRateURLJS", SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void Update ()
	{
	}
	
	public virtual void Main ()
	{
	}
}
