/*
 * A component whose only method, Main, is empty, so it adds no behaviour.
 */
using System;
using UnityEngine;

[Serializable]
public class TestSciptJSGC : MonoBehaviour
{
	public virtual void Main ()
	{
	}
}
