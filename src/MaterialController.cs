/*
 * Drives the material of the first renderer under this object for Lua callers: DOTween alpha fades
 * and a hit flash on its _Color, plus keywords, textures and shader values. The methods ending in
 * All apply keywords and values to every child renderer's material instead. Awake collects the
 * renderers and takes the material copy. Without a renderer, the single-material calls do nothing.
 * All tweens share m_tweener, so each new fade or flash kills the one before.
 */
using DG.Tweening;
using UnityEngine;

[SLua.CustomLuaClass]
public class MaterialController : MonoBehaviour
{
    Material m_material;
    Color m_curColor;

    /// <summary>
    /// _Color is reset to this black before each tween and restored to it when a flash ends.
    /// </summary>
    Color m_origColor = Color.black;
    /// <summary>
    /// A hit flash tweens _Color from black to this grey over m_restoreTime seconds.
    /// </summary>
    Color m_flashColor = new Color(0.5f, 0.5f, 0.5f, 1);
    float m_restoreTime = 0.2f;
    Renderer[] renderers;
    Tweener m_tweener;


    void Awake()
    {
        if (renderers == null)
        {
            renderers = gameObject.GetComponentsInChildren<Renderer>();
        }
        if (renderers != null && renderers.Length > 0)
        {
            m_material = renderers[0].material;
        }
    }

    /// <summary>
    /// The material copy made in Awake is not freed with the object, so it is destroyed here.
    /// </summary>
    void OnDestroy()
    {
        if (m_material != null)
            Destroy(m_material);
    }

    #region Shader Texture

    public void SetTexture(string name, Texture tex)
    {
        if (m_material)
        {
            m_material.SetTexture(name, tex);
        }
    }

    #endregion

    #region Alpha M
    public void DoAlpha(float alpha, float time)
    {
        if (m_material == null)
            return;
        if (m_tweener != null)
            m_tweener.Kill();

        // Starting from opaque black means the fade always runs from alpha 1 to the target over
        // time seconds, whatever colour was left before.
        m_material.SetColor("_Color",m_origColor);
        m_tweener = m_material.DOFade(alpha, time);
    }
    #endregion

    #region inner flash M
    public void PlayHitFlash()
    {
        if (m_material == null)
        {
            return;
        }

        if (m_tweener != null)
        {
            m_tweener.Kill();
        }

        m_material.SetColor("_Color", m_origColor);
        // The flash brightens to grey over 0.2 seconds, then OnComplete snaps back to black at
        // once.
        m_tweener = m_material.DOColor(m_flashColor, m_restoreTime).OnComplete(() =>
        {
            m_material.SetColor("_Color", m_origColor);
        });
    }
    #endregion

    #region Keyword
    public void EnableKeyword(string key)
    {
        if (m_material)
        {
            m_material.EnableKeyword(key);
        }
    }
    public void DisableKeyword(string key)
    {
        if (m_material)
        {
            m_material.DisableKeyword(key);
        }
    }
    #endregion

    #region Shader Param
    public void SetInt(string name, int value)
    {
        if (m_material)
        {
            m_material.SetInt(name, value);
        }
    }
    public void SetFloat(string name, float value)
    {
        if (m_material)
        {
            m_material.SetFloat(name, value);
        }
    }
    public void EnableAllKeyword(string key)
    {
        if (renderers == null)
            return;
        // Every child renderer found in Awake is set, the first one included.
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].material.EnableKeyword(key);
        }
    }
    public void DisableAllKeyword(string key)
    {
        if (renderers == null)
            return;
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].material.DisableKeyword(key);
        }
    }
    public void SetAllInt(string name, int value)
    {
        if (renderers == null)
            return;
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].material.SetInt(name, value);
        }
    }
    public void SetAllFloat(string name, float value)
    {
        if (renderers == null)
            return;
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].material.SetFloat(name, value);
        }
    }

    public void Clear()
    {
        if (m_material == null)
            return;

        if(m_tweener != null)
        {
            m_tweener.Kill();
        }
        m_tweener = null;
        // Ends any fade or flash and forces opaque black.
        m_material.SetColor("_Color", Color.black);
    }

    #endregion
}
