/*
 * Component that only stores one public transform reference.
 */
using UnityEngine;

public class ColliderLink : MonoBehaviour
{
	public Transform m_LinkObject;
}
