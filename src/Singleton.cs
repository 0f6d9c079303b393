using UnityEngine;

/// <summary>
/// Base of the game's one-of-a-kind behaviours (GameManager, Score, CoachController, PlayerControl,
/// Share): Instance is the live object of type T.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    /// <summary>
    /// The known object while it lives. A destroyed one (after a level load) compares equal to
    /// null, so the scene is searched again; with none in the scene, one is made on a new
    /// GameObject.
    /// </summary>
    public static T Instance
    {
        get {
            if (instance == null) {
                T[] found = FindObjectsOfType<T>();
                if (found.Length > 0) {
                    instance = found[0];
                } else {
                    GameObject owner = new GameObject(typeof(T).Name);
                    instance = owner.AddComponent<T>();
                }
            }
            return instance;
        }
    }
}
