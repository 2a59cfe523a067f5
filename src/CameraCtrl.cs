using UnityEngine;

/// <summary>
/// The camera: streams the map around where it stands.
/// </summary>
public class CameraCtrl : MonoBehaviour
{
    public MapImageLoader mapImageLoader;

    public void UpdateMapShowPosition()
    {
        mapImageLoader.UpdateShowPosition(transform.position);
    }
}
