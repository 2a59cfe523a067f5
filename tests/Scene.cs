using UnityEngine;
using Xunit;

// The engine's state is global, as Unity's is: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Builds what a scene would hold and runs frames, as the engine does.</summary>
static class Scene
{
    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            PlayerLoop.Step(0.05f);
    }

    /// <summary>A model whose child renderers share one material.</summary>
    public static GameObject Model(Material shared, int renderers)
    {
        GameObject model = new GameObject("model");
        for (int i = 0; i < renderers; i++)
        {
            GameObject part = new GameObject("part" + i, typeof(MeshRenderer));
            part.GetComponent<MeshRenderer>().sharedMaterial = shared;
            part.transform.SetParent(model.transform);
        }
        return model;
    }
}
