/*
 * Creates one shared T lazily: the nested class's static constructor runs on the first read of
 * Instance, and the runtime runs it only once.
 */
using UnityEngine;

public class Singleton<T> where T : new()
{
    private class SingletonInternal
    {
        internal static readonly T instance ;


        static SingletonInternal()
        {
            instance= new T();
        }
    }

    public static T Instance
    {
        get { return SingletonInternal.instance; }
    }
    
}
