using UnityEngine;

/// <summary>
/// A pooled object as ObjectManager hands it out: its transform, the behaviour that drives it
/// (the MyFlyParticle of a MYFLYPARTICLE), its type, and whether it is free in the pool.
/// </summary>
public class ExtendGameObject
{
	public GameObject gameObject;
	public Transform transform;
	public MonoBehaviour mainBehaviour;
	public OBJECTTYPE objectType = OBJECTTYPE.NONE;
	public GROUPNAME groupName = GROUPNAME.Null;
}
