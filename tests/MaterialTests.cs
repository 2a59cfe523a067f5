/*
 * Checks MaterialController, ModelMaterial and MaterialBase on models from Scene.Model, whose
 * renderers all start on one shared material. Timed effects are measured in frames of 0.05 s, so
 * two frames are 0.1 s. First reads the first child renderer's material; in Unity,
 * Renderer.material gives each renderer its own instance, which is how the keyword test can demand
 * that m_shared itself stays unchanged.
 */
using UnityEngine;
using Xunit;

public class MaterialTests
{
    /// <summary>
    /// xUnit builds a new class instance for each test, so every test gets a fresh shared material.
    /// </summary>
    readonly Material m_shared = new Material();

    static Material First(Component c)
    {
        return c.GetComponentsInChildren<Renderer>()[0].material;
    }

    [Fact]
    public void HitFlashRisesToGreyThenRestoresBlack()
    {
        MaterialController controller = Scene.Model(m_shared, 2).AddComponent<MaterialController>();
        controller.PlayHitFlash();
        Scene.Frames(2);
        // Two frames (0.1 s) into the flash the red channel is 0.25; by four frames the color is
        // Color.black again.
        Assert.Equal(0.25f, First(controller).color.r, 3);
        Scene.Frames(2);
        Assert.Equal(Color.black, First(controller).color);
    }

    [Fact]
    public void FadeReachesItsAlphaAndAFlashKillsIt()
    {
        MaterialController controller = Scene.Model(m_shared, 2).AddComponent<MaterialController>();
        controller.DoAlpha(0.3f, 1f);
        Scene.Frames(10);
        // The fade starts from Color.black's alpha of 1 and runs linearly over the 1 s given: ten
        // frames are 0.5 s, so alpha is 1 + (0.3 − 1) × 0.5 = 0.65, and ten more frames land on
        // 0.3.
        Assert.Equal(0.65f, First(controller).color.a, 3);
        Scene.Frames(10);
        Assert.Equal(0.3f, First(controller).color.a, 3);

        controller.DoAlpha(0f, 1f);
        Scene.Frames(5);
        // A flash started mid-fade must end the fade: twenty frames later the color is plain black
        // with alpha 1.
        controller.PlayHitFlash();
        Scene.Frames(20);
        Assert.Equal(Color.black, First(controller).color);
    }

    [Fact]
    public void ClearKillsTheRunningTweenAndLeavesBlack()
    {
        MaterialController controller = Scene.Model(m_shared, 1).AddComponent<MaterialController>();
        controller.DoAlpha(0f, 1f);
        Scene.Frames(5);
        // Clear 0.25 s into a fade must stop it for good.
        controller.Clear();
        Scene.Frames(20);
        Assert.Equal(Color.black, First(controller).color);
    }

    [Fact]
    public void SingleCallsReachTheFirstMaterialAndSetAllReachesEvery()
    {
        MaterialController controller = Scene.Model(m_shared, 2).AddComponent<MaterialController>();
        Texture2D texture = new Texture2D();
        // EnableKeyword, SetInt, SetFloat and SetTexture are expected to reach only the first
        // renderer, and the All variants every renderer; SHADOW is enabled and then disabled to
        // check that DisableAllKeyword undoes it everywhere.
        controller.EnableKeyword("RIM");
        controller.SetInt("_Mode", 2);
        controller.SetFloat("_Power", 1.5f);
        controller.SetTexture("_MainTex", texture);
        controller.EnableAllKeyword("OUTLINE");
        controller.SetAllFloat("_Cut", 0.5f);
        controller.SetAllInt("_Layer", 3);
        controller.EnableAllKeyword("SHADOW");
        controller.DisableAllKeyword("SHADOW");
        Renderer[] renderers = controller.GetComponentsInChildren<Renderer>();
        Material first = renderers[0].material, second = renderers[1].material;
        Assert.True(first.IsKeywordEnabled("RIM") && first.GetInt("_Mode") == 2 && first.GetFloat("_Power") == 1.5f && first.mainTexture == texture);
        Assert.False(second.IsKeywordEnabled("RIM") || second.GetInt("_Mode") == 2 || second.mainTexture != null);
        foreach (Material m in new[] { first, second })
            Assert.True(m.IsKeywordEnabled("OUTLINE") && !m.IsKeywordEnabled("SHADOW") && m.GetFloat("_Cut") == 0.5f && m.GetInt("_Layer") == 3);
        // The shared material must carry neither keyword, so each change lands on a per-renderer
        // instance.
        Assert.False(m_shared.IsKeywordEnabled("RIM") || m_shared.IsKeywordEnabled("OUTLINE"));
    }

    [Fact]
    public void ModelMaterialThroughItsBase()
    {
        MaterialBase model = Scene.Model(m_shared, 2).AddComponent<ModelMaterial>();
        model.PlayHitFlash();
        Scene.Frames(2);
        // ModelMaterial's flash has red at 0.4 × 2/3 ≈ 0.267 after 0.1 s and is black after 0.15
        // s, a different curve from MaterialController's.
        Assert.Equal(0.4f * 2 / 3, First(model).color.r, 3);
        Scene.Frames(1);
        Assert.Equal(Color.black, First(model).color);

        model.DoAlpha(0f, 1f);
        Scene.Frames(5);
        // SetAlpha mid-fade must win: twenty frames later alpha is still 0.8.
        model.SetAlpha(0.8f);
        Scene.Frames(20);
        Assert.Equal(0.8f, First(model).color.a);

        model.EnableKeyword("RIM");
        model.SetInt("_Mode", 4);
        model.SetFloat("_Power", 2f);
        model.DoAlpha(0f, 1f);
        Scene.Frames(5);
        // Clear must stop the fade and reset the color to black while keeping the keyword, int and
        // float set before it.
        model.Clear();
        Scene.Frames(20);
        Material first = First(model);
        Assert.True(first.IsKeywordEnabled("RIM") && first.GetInt("_Mode") == 4 && first.GetFloat("_Power") == 2f);
        Assert.Equal(Color.black, first.color);
        model.DisableKeyword("RIM");
        Assert.False(first.IsKeywordEnabled("RIM") || model.GetComponentsInChildren<Renderer>()[1].material.IsKeywordEnabled("RIM"));

        // A bare MaterialBase is expected to leave its material alone: RIM stays off and the color
        // stays default(Color), all zeros, not black.
        MaterialBase plain = Scene.Model(m_shared, 1).AddComponent<MaterialBase>();
        plain.EnableKeyword("RIM");
        plain.SetAlpha(0f);
        Assert.False(First(plain).IsKeywordEnabled("RIM"));
        Assert.Equal(default(Color), First(plain).color);
    }

    [Fact]
    public void NoRendererMakesEveryCallQuiet()
    {
        // With zero renderers every call, and five frames of any timed effect, must run without
        // throwing; the test has no assertions.
        MaterialController controller = Scene.Model(m_shared, 0).AddComponent<MaterialController>();
        MaterialBase model = Scene.Model(m_shared, 0).AddComponent<ModelMaterial>();
        controller.PlayHitFlash();
        controller.DoAlpha(0f, 1f);
        controller.EnableKeyword("RIM");
        controller.SetInt("_Mode", 1);
        controller.SetFloat("_Power", 1f);
        controller.SetTexture("_MainTex", null);
        controller.EnableAllKeyword("RIM");
        controller.SetAllInt("_Mode", 1);
        controller.Clear();
        model.PlayHitFlash();
        model.DoAlpha(0f, 1f);
        model.SetAlpha(0f);
        model.EnableKeyword("RIM");
        model.SetFloat("_Power", 1f);
        model.Clear();
        Scene.Frames(5);
    }
}
