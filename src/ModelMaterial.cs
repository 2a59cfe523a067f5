/*
 * Overrides MaterialBase for the first renderer under this object, so callers holding a
 * MaterialBase get real alpha, flash, keyword and shader-value effects. Awake takes that
 * renderer's material copy, and every override returns at once when none was found. Fades,
 * flashes, SetAlpha and Clear all kill the single m_tweener first, so only the latest colour
 * change stays in effect.
 */
using DG.Tweening;
using UnityEngine;

[SLua.CustomLuaClass]
public class ModelMaterial : MaterialBase
{
    Color m_origColor = Color.black;
    /// <summary>
    /// Flash target: _Color goes from black to this grey over m_restoreTime, 0.15 seconds, then
    /// returns to black.
    /// </summary>
    Color m_flashColor = new Color(0.4f, 0.4f, 0.4f, 1);
    float m_restoreTime = 0.15f;
    Color m_curColor;
    Material m_material;
    Tweener m_tweener;

    void Awake()
    {
        // Searches this object and its children; only the first renderer found is affected.
        Renderer render = transform.GetComponentInChildren<Renderer>();

        if (render != null)
            m_material = render.material;
    }

    /// <summary>
    /// The material copy made in Awake is not freed with the object, so it is destroyed here.
    /// </summary>
    void OnDestroy()
    {
        if (m_material != null)
            Destroy(m_material);
    }

    #region Alpha

    public override void DoAlpha(float alpha, float time)
    {
        if (m_material == null)
            return;
        if (m_tweener != null)
            m_tweener.Kill();

        m_material.SetColor("_Color", m_origColor);
        m_tweener = m_material.DOFade(alpha, time);
    }
    #endregion

    #region inner flash

    public override void PlayHitFlash()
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

        m_tweener = m_material.DOColor(m_flashColor, m_restoreTime).OnComplete(() =>
        {
            m_material.SetColor("_Color", m_origColor);
        });
    }
    #endregion

    /// <summary>
    /// Stops a running fade or flash so it cannot overwrite this value, then sets black with the
    /// given alpha: 0.5 gives (0, 0, 0, 0.5).
    /// </summary>
    public override void SetAlpha(float value)
    {
        if (m_material == null)
            return;
        if (m_tweener != null)
            m_tweener.Kill();

        Color color = m_origColor;
        color.a = value;
        m_material.SetColor("_Color", color);
    }

    #region Keyword
    public override void EnableKeyword(string key)
    {
        if (m_material)
        {
            m_material.EnableKeyword(key);
        }
    }
    public override void DisableKeyword(string key)
    {
        if (m_material)
        {
            m_material.DisableKeyword(key);
        }
    }
    #endregion

    #region Shader Param
    public override void SetInt(string name, int value)
    {
        if (m_material)
        {
            m_material.SetInt(name, value);
        }
    }
    public override void SetFloat(string name, float value)
    {
        if (m_material)
        {
            m_material.SetFloat(name, value);
        }
    }
    #endregion


    /// <summary>
    /// Unlike SetAlpha, this restores opaque black and forgets the tween.
    /// </summary>
    public override void Clear()
    {
        if (m_material == null)
            return;

        if (m_tweener != null)
        {
            m_tweener.Kill();
        }
        m_tweener = null;
        m_material.SetColor("_Color", m_origColor);
    }
}
