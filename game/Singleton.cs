/*
 * Gives a MonoBehaviour type a static Instance, found in the scene or, failing that, created on a
 * new empty GameObject on first use.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T: MonoBehaviour
{
    protected static T instance;
    public static T Instance
    {
        get
        {
            if (instance==null)
            {
                instance=FindObjectOfType<T>();
                if (instance==null)
                {
                    instance=new GameObject().AddComponent<T>();
                }
            }
            return instance;
        }
    }

    public void DestroyInstance()
    {
        // Clearing the field first lets the next Instance call find or create a fresh component.
        instance = null;
        Destroy(gameObject);
    }
}
