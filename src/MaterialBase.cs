/*
 * Base class whose virtual alpha, hit-flash, keyword and shader-value hooks are all empty and do
 * nothing until a subclass such as ModelMaterial overrides them; the attribute exposes it to Lua.
 */
using DG.Tweening;
using UnityEngine;

[SLua.CustomLuaClass]
public class MaterialBase : MonoBehaviour
{
    #region Alpha

    public virtual void DoAlpha(float alpha, float time) { }
    #endregion

    #region inner flash
    public virtual void PlayHitFlash() { }

    #endregion

    #region Keyword
    public virtual void EnableKeyword(string key){ }
    public virtual void DisableKeyword(string key) { }
    #endregion

	#region Shader Param
	public virtual void SetInt(string name, int value) { }
	public virtual void SetFloat(string name, float value) { }
	#endregion

	public virtual void SetAlpha(float value) { }

	public virtual void Clear() { }
}
