using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pool of reusable objects by OBJECTTYPE. Pooled objects are scene objects, so the pool is
/// cleared when a new scene starts.
/// </summary>
public class ObjectManager : UnitySingletonPersistent<ObjectManager>
{
	private List<ExtendGameObject> poolList = new List<ExtendGameObject>();

	public ExtendGameObject GetObjectFromPool(GameObject prefab, OBJECTTYPE type)
	{
		// A free object of the same type is reused before a new one is made.
		foreach (ExtendGameObject eGo in poolList) {
			if (eGo.objectType == type && eGo.groupName == GROUPNAME.Pooled && eGo.gameObject != null) {
				eGo.groupName = GROUPNAME.Scened;
				eGo.gameObject.SetActive(true);
				return eGo;
			}
		}

		ExtendGameObject newObject = new ExtendGameObject();
		newObject.gameObject = Instantiate(prefab);
		newObject.transform = newObject.gameObject.transform;
		newObject.objectType = type;
		newObject.groupName = GROUPNAME.Scened;
		if (type == OBJECTTYPE.MYFLYPARTICLE) {
			newObject.mainBehaviour = newObject.gameObject.GetComponent<MyFlyParticle>();
		}
		poolList.Add(newObject);
		return newObject;
	}

	public void PushObjectToPool(GameObject obj, float delay)
	{
		StartCoroutine(PushAfterDelay(obj, delay));
	}

	private IEnumerator PushAfterDelay(GameObject obj, float delay)
	{
		yield return new WaitForSeconds(delay);

		// The object may have gone with its scene, or the pool may have been cleared meanwhile.
		if (obj == null) {
			yield break;
		}
		foreach (ExtendGameObject eGo in poolList) {
			if (eGo.gameObject == obj) {
				obj.SetActive(false);
				eGo.groupName = GROUPNAME.Pooled;
				break;
			}
		}
	}

	public void Clear()
	{
		poolList.Clear();
	}
}
