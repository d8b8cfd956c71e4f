using System;

using UnityEngine;

using Object = UnityEngine.Object;

// in c# all classes are reference type
// cannot use Class in template

public class UnitySingletonPersistent<T>:MonoBehaviour where T:Component
{
    // internal reference to instance
    private static T instance;

    // code for accessing the public property
    public static T Instance
    {
        // get accessor
        get
        {
            // call unity extension to find the instance
            if (instance == null)
            {
                // The first access looks for an existing component in the scene before building a
                // hidden container.
                instance = FindObjectOfType(typeof(T)) as T;

                if(instance == null)
                {
                    var instanceContainer = new GameObject();
                    // The created container is hidden and not saved, and it is not unloaded with
                    // the scene.
                    instanceContainer.hideFlags = HideFlags.HideAndDontSave;
                    instance = instanceContainer.AddComponent(typeof(T)) as T;
                }
            }

            // return our instance model
            return instance;
        }
    }
  
    public virtual void Awake()
    {
        // Runs before the duplicate check, so even a copy that is about to be destroyed is moved
        // out of the scene first.
        DontDestroyOnLoad(gameObject);

        if (instance == null)
        {
            instance = this as T;
            
        }
        else if (instance != this)
        {
            // A second copy destroys its whole GameObject, including any other components on it.
            Destroy(gameObject);
        }
    }
}
