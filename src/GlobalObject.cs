using UnityEngine;

/// <summary>
/// The scene's global holder: Instance is the one awake in the scene.
/// </summary>
public class GlobalObject : MonoBehaviour
{
    public static GlobalObject Instance;
    public CameraCtrl CameraCtrl;

    void Awake()
    {
        Instance = this;
    }
}
