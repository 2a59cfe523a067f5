using UnityEngine;

/// <summary>
/// One map tile: a quad showing a texture, or a crop of one through the four uvs of its mesh.
/// </summary>
public class MapImage : MonoBehaviour
{
    /// <summary>The uvs of the whole texture, in the order MapImageLoader gives a crop's.</summary>
    static readonly Vector2[] s_wholeTexture = { new Vector2(0f, 1f), new Vector2(1f, 1f), new Vector2(0f, 0f), new Vector2(1f, 0f) };

    public void SetImage(Vector3 position, Texture texture, Vector2[] uv)
    {
        transform.localPosition = position;
        GetComponent<Renderer>().material.mainTexture = texture;
        GetComponent<MeshFilter>().mesh.uv = uv ?? s_wholeTexture;
        gameObject.SetActive(true);
    }

    public void UnActive()
    {
        gameObject.SetActive(false);
    }

    public void SetColor(Color color)
    {
        GetComponent<Renderer>().material.color = color;
    }
}
