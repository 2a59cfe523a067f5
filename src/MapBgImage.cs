using UnityEngine;

/// <summary>
/// The map's background: a texture at a local position, scrolled and turned by its material's
/// "_Speed" and "_Rotation".
/// </summary>
public class MapBgImage : MonoBehaviour
{
    public void SetImage(Texture texture, Vector2 position, int speed, int rot)
    {
        transform.localPosition = new Vector3(position.x, position.y, 0f);
        Material material = GetComponent<Renderer>().material;
        material.mainTexture = texture;
        material.SetFloat("_Speed", speed);
        material.SetFloat("_Rotation", rot);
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
