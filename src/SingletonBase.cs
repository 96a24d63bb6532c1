/*
 * Generic base that makes a MonoBehaviour subclass a lazily created singleton. Inst creates the
 * component on a shared "Singleton" GameObject, kept across scene loads, the first time it is
 * read, under a lock. Get only returns the current instance and never creates one. Static fields
 * exist once per T, so each subclass has its own instance, lock and quitting flag. Once the
 * application begins quitting, Inst stops creating instances.
 */
using UnityEngine;
using System;

//=====================================================
// 싱글톤 베이스
//=====================================================
public class SingletonBase<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static volatile T instance;

    static bool applicationIsQuitting = false;
    static System.Object _lock = new System.Object();

    public static T Inst
    {
        get
        {
            lock (_lock)
            {
                if (instance == null)
                {
                    // Blocks creation after quit so a late access does not spawn a new object
                    // during shutdown; the caller gets the current value, which may be null.
                    if (applicationIsQuitting)
                        return instance;

                    instance = Create();
                }

                return instance;
            }
        }
    }

    public static T Get
    {
        get
        {
            return instance;
        }
    }

    static public T Create()
    {
        GameObject container = Util.FindOrCreate("Singleton");

        if (container == null)
            return null;

        T ret = container.GetComponent<T>();

        // A component already on the container is returned without being stored here; Inst stores
        // it at assignment.
        if (ret != null)
            return ret;

        // The container is shared by all singletons, so this keeps every one of them alive across
        // scene loads.
        DontDestroyOnLoad(container);
        instance = container.AddComponent<T>();

        return instance;
    }


    protected virtual void OnDestroy()
    {
        // Clears the static only when the registered instance is the one being destroyed, so a
        // duplicate's destruction does not clear it.
        if (instance == this)
        {
            instance = null;
        }
    }

    void OnApplicationQuit()
    {
        Crittercism.LeaveBreadcrumb("Application Quitting");
        applicationIsQuitting = true;
    }

    static void QualitySettingRevert()
    {
        QualitySettings.SetQualityLevel(3);
    }
}
