// The start: does the engine's part, building the objects a scene would hold and running frames,
// then prints what the project's scripts leave behind.
using System;
using UnityEngine;

const float Frame = 0.05f;

void Frames(int count)
{
    for (int i = 0; i < count; i++)
        PlayerLoop.Step(Frame);
}

// A model with two child renderers sharing one material, as a scene would hold it.
Material shared = new Material();
shared.name = "shared";
shared.color = Color.black;

GameObject Model(string name, int renderers)
{
    GameObject model = new GameObject(name);
    for (int i = 0; i < renderers; i++)
    {
        GameObject part = new GameObject(name + "_part" + i, typeof(MeshRenderer));
        part.GetComponent<MeshRenderer>().sharedMaterial = shared;
        part.transform.SetParent(model.transform);
    }
    return model;
}

string Describe(Renderer r)
{
    Material m = r.material;
    return string.Format("{0}: _Color {1}, RIM {2}, OUTLINE {3}, _Mode {4}, _Power {5}, _MainTex {6}", r.gameObject.name, m.color,
        m.IsKeywordEnabled("RIM"), m.IsKeywordEnabled("OUTLINE"), m.GetInt("_Mode"), m.GetFloat("_Power"), m.mainTexture == null ? "none" : m.mainTexture.name);
}

// 1. MaterialController: flash, fade, a flash during a fade, Clear during a tween.
MaterialController controller = Model("hero", 2).AddComponent<MaterialController>();
Renderer first = controller.GetComponentsInChildren<Renderer>()[0];
controller.PlayHitFlash();
Frames(2);
Console.WriteLine("MaterialController flash after 0.1 s: " + first.material.color);
Frames(2);
Console.WriteLine("MaterialController flash after 0.2 s: " + first.material.color);
controller.DoAlpha(0.3f, 1f);
Frames(10);
Console.WriteLine("MaterialController fade after 0.5 s: " + first.material.color);
Frames(10);
Console.WriteLine("MaterialController fade after 1 s: " + first.material.color);
controller.DoAlpha(0f, 1f);
Frames(5);
controller.PlayHitFlash();
Frames(20);
Console.WriteLine("MaterialController flash during a fade, 1 s later: " + first.material.color);
controller.DoAlpha(0f, 1f);
Frames(5);
controller.Clear();
Frames(20);
Console.WriteLine("MaterialController Clear during a fade, 1 s later: " + first.material.color);

// 2. MaterialController: one material, or every child renderer's.
Texture2D rim = new Texture2D();
rim.name = "rim";
controller.EnableKeyword("RIM");
controller.EnableKeyword("DISSOLVE");
controller.DisableKeyword("DISSOLVE");
controller.SetInt("_Mode", 2);
controller.SetFloat("_Power", 1.5f);
controller.SetTexture("_MainTex", rim);
controller.EnableAllKeyword("OUTLINE");
controller.SetAllInt("_Mode", 3);
controller.SetAllFloat("_Power", 0.5f);
controller.EnableAllKeyword("SHADOW");
controller.DisableAllKeyword("SHADOW");
foreach (Renderer r in controller.GetComponentsInChildren<Renderer>())
    Console.WriteLine("MaterialController " + Describe(r) + ", DISSOLVE " + r.material.IsKeywordEnabled("DISSOLVE") + ", SHADOW " + r.material.IsKeywordEnabled("SHADOW"));
Console.WriteLine("Shared material untouched: RIM {0}, OUTLINE {1}, _Mode {2}", shared.IsKeywordEnabled("RIM"), shared.IsKeywordEnabled("OUTLINE"), shared.GetInt("_Mode"));

// 3. ModelMaterial through a MaterialBase reference, as Lua callers hold it; a plain MaterialBase.
MaterialBase model = Model("monster", 2).AddComponent<ModelMaterial>();
Renderer modelFirst = model.GetComponentInChildren<Renderer>();
model.PlayHitFlash();
Frames(1);
Console.WriteLine("ModelMaterial flash after 0.05 s: " + modelFirst.material.color);
Frames(3);
Console.WriteLine("ModelMaterial flash after 0.2 s: " + modelFirst.material.color);
model.DoAlpha(0.5f, 1f);
Frames(10);
Console.WriteLine("ModelMaterial fade after 0.5 s: " + modelFirst.material.color);
model.SetAlpha(0.8f);
Frames(20);
Console.WriteLine("ModelMaterial SetAlpha(0.8) during the fade, 1 s later: " + modelFirst.material.color);
model.EnableKeyword("RIM");
model.SetInt("_Mode", 4);
model.SetFloat("_Power", 2f);
model.DoAlpha(0f, 1f);
Frames(5);
model.Clear();
Frames(20);
Console.WriteLine("ModelMaterial " + Describe(modelFirst));
model.DisableKeyword("RIM");
Console.WriteLine("ModelMaterial RIM after DisableKeyword: " + modelFirst.material.IsKeywordEnabled("RIM"));
Console.WriteLine("ModelMaterial second renderer: " + Describe(model.GetComponentsInChildren<Renderer>()[1]));
MaterialBase plain = Model("prop", 1).AddComponent<MaterialBase>();
plain.PlayHitFlash();
plain.DoAlpha(0f, 1f);
plain.SetAlpha(0f);
plain.EnableKeyword("RIM");
plain.SetInt("_Mode", 1);
plain.Clear();
Frames(5);
Console.WriteLine("Plain MaterialBase: " + Describe(plain.GetComponentInChildren<Renderer>()));

// 4. A model with no renderer: every call returns quietly.
MaterialController bareController = Model("empty", 0).AddComponent<MaterialController>();
MaterialBase bareModel = Model("empty", 0).AddComponent<ModelMaterial>();
bareController.PlayHitFlash();
bareController.DoAlpha(0f, 1f);
bareController.EnableKeyword("RIM");
bareController.DisableKeyword("RIM");
bareController.SetInt("_Mode", 1);
bareController.SetFloat("_Power", 1f);
bareController.SetTexture("_MainTex", rim);
bareController.EnableAllKeyword("RIM");
bareController.DisableAllKeyword("RIM");
bareController.SetAllInt("_Mode", 1);
bareController.SetAllFloat("_Power", 1f);
bareController.Clear();
bareModel.PlayHitFlash();
bareModel.DoAlpha(0f, 1f);
bareModel.SetAlpha(0f);
bareModel.EnableKeyword("RIM");
bareModel.DisableKeyword("RIM");
bareModel.SetInt("_Mode", 1);
bareModel.SetFloat("_Power", 1f);
bareModel.Clear();
Frames(5);
Console.WriteLine("Models with no renderer: every call returned quietly");
