using UnityEngine;

/// <summary>
/// Only stores two transforms; its Start and Update are empty.
/// </summary>
public class SynaLinePostion : MonoBehaviour
{
	public Transform m_Link;
	public Transform m_Target;
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
