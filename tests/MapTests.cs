/*
 * Checks map-image loading against a scene built in the constructor: a tagged map object holding
 * the loader, a Background node with one background and one tile, a camera wired to the loader,
 * and a global object pointing at the camera. Each test calls SetMap, often UpdateShowPosition
 * with a camera point, then runs frames of 0.05 s through Scene.Frames before reading what sits
 * under Background. Tiles() counts every tile, active or not, while Shown() counts only active
 * ones, so a test can tell hidden tiles that were kept from newly made ones.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests : IDisposable
{
    readonly GameObject m_map = new GameObject("map", typeof(MapImageLoader));
    readonly Transform m_background = new GameObject("Background").transform;
    readonly MapBgImage m_bg = new GameObject("bg", typeof(MeshRenderer), typeof(MapBgImage)).GetComponent<MapBgImage>();
    readonly CameraCtrl m_camera = new GameObject("camera", typeof(CameraCtrl)).GetComponent<CameraCtrl>();
    readonly GameObject m_global = new GameObject("global", typeof(GlobalObject));
    readonly MapImageLoader m_loader;
    /// <summary>
    /// Holds the last value the loader passed to the progress callback given in SetMap.
    /// </summary>
    float m_progress;

    /// <summary>The scene as it would be loaded, with its first frame run.</summary>
    public MapTests()
    {
        m_map.tag = "Map";
        m_background.SetParent(m_map.transform);
        m_bg.transform.SetParent(m_background);
        new GameObject("image", typeof(MeshRenderer), typeof(MeshFilter), typeof(MapImage)).transform.SetParent(m_background);
        m_loader = m_map.GetComponent<MapImageLoader>();
        m_camera.mapImageLoader = m_loader;
        m_global.GetComponent<GlobalObject>().CameraCtrl = m_camera;
        // One frame runs here so every test starts after the first frame, as a loaded scene would.
        Scene.Frames(1);
    }

    public void Dispose()
    {
        Scene.Frames(2);
        UnityEngine.Object.Destroy(m_map);
        UnityEngine.Object.Destroy(m_camera.gameObject);
        UnityEngine.Object.Destroy(m_global);
    }

    MapImage[] Tiles()
    {
        return m_background.GetComponentsInChildren<MapImage>();
    }

    MapImage[] Shown()
    {
        return Tiles().Where(t => t.gameObject.activeSelf).ToArray();
    }

    void SetMap(int mapId, int width, int height, int bgId)
    {
        // The fixed 2 and 45 are what the first test reads back as the background material's
        // _Speed and _Rotation; the lambda stores each progress report in m_progress.
        m_loader.SetMapImage(mapId, width, height, bgId, 2, 45, progress => m_progress = progress);
    }

    [Fact]
    public void TheBackgroundComesFromTheTableAndStaysOnAMapSwitch()
    {
        SetMap(1, 1300, 1300, 1);
        // Progress already reads 1 straight after SetMap, before any frame runs.
        Assert.Equal(1f, m_progress);
        Scene.Frames(1);
        Material material = m_bg.GetComponent<Renderer>().material;
        Assert.True(m_bg.gameObject.activeSelf);
        Assert.Equal(new Vector3(-256f, 128f, 0f), m_bg.transform.localPosition);
        Assert.Equal(45f, material.GetFloat("_Rotation"));
        Assert.Equal(2f, material.GetFloat("_Speed"));
        // Map 2 with the same bgId 1 must keep the background shown; only bgId 0, in the next
        // call, hides it.
        SetMap(2, 1300, 1300, 1);
        Scene.Frames(1);
        Assert.True(m_bg.gameObject.activeSelf);
        SetMap(1, 1300, 1300, 0);
        Scene.Frames(1);
        Assert.False(m_bg.gameObject.activeSelf);
    }

    [Fact]
    public void TilesAroundTheCameraShowTheSmallMapsCropThenTheirOwnTexture()
    {
        SetMap(1, 1300, 1300, 0);
        Scene.Frames(1);
        // On a 1300 × 1300 map, camera point (600, 0, 1000) should show a 3 × 3 block of nine
        // tiles.
        m_loader.UpdateShowPosition(new Vector3(600f, 0f, 1000f));
        Assert.Equal(9, Shown().Length);
        // On the frame of the call this tile shows a crop of 1_small: uv[1] is (1, 1) and uv[2].x
        // is 1024 / 1300 ≈ 0.7877, the tile's x as a share of the map width.
        MapImage corner = Shown().Single(t => t.transform.localPosition.x == 1024f && t.transform.localPosition.z > 1785f);
        Assert.Equal("1_small", corner.GetComponent<Renderer>().material.mainTexture.name);
        Assert.Equal(new Vector2(1f, 1f), corner.GetComponent<MeshFilter>().mesh.uv[1]);
        Assert.Equal(1024f / 1300f, corner.GetComponent<MeshFilter>().mesh.uv[2].x, 4);
        // One frame later the tile has its own 1_2_2 texture and uv[2] is back at (0, 0), so the
        // whole texture is used.
        Scene.Frames(1);
        Assert.Equal("1_2_2", corner.GetComponent<Renderer>().material.mainTexture.name);
        Assert.Equal(new Vector2(0f, 0f), corner.GetComponent<MeshFilter>().mesh.uv[2]);
    }

    [Fact]
    public void TilesWithNoBundleStayHiddenAndLeftTilesAreReused()
    {
        // Both calls come before any frame; after two frames twelve tiles exist, yet none is
        // active.
        SetMap(2, 2048, 10240, 0);
        m_loader.UpdateShowPosition(new Vector3(600f, 0f, 1000f));
        Scene.Frames(2);
        Assert.Equal(12, Tiles().Length);
        Assert.Empty(Shown());
        // Moving to z = 9000 must reuse those twelve tiles, as the count stays 12.
        m_loader.UpdateShowPosition(new Vector3(600f, 0f, 9000f));
        Scene.Frames(1);
        Assert.Equal(12, Tiles().Length);
    }

    [Fact]
    public void TheSmallMapComingLateUpdatesTheCameraAgain()
    {
        SetMap(1, 1536, 1536, 0);
        // The show position is set before the first frame and the camera is then moved to z =
        // 2000; nine tiles are still expected after two frames.
        m_loader.UpdateShowPosition(new Vector3(0f, 0f, 0f));
        m_camera.transform.localPosition = new Vector3(0f, 0f, 2000f);
        Scene.Frames(2);
        Assert.Equal(9, Shown().Length);
    }

    [Fact]
    public void SetMapColorTintsAllAndDestroyMapHidesAll()
    {
        SetMap(1, 1536, 1536, 1);
        m_loader.UpdateShowPosition(new Vector3(0f, 0f, 0f));
        Scene.Frames(2);
        Color tint = new Color(1f, 0.5f, 0.5f, 1f);
        // The tint must reach every shown tile and the background; DestroyMap then hides all tiles
        // and the background with no frame in between.
        m_loader.SetMapColor(tint);
        Assert.All(Shown(), t => Assert.Equal(tint, t.GetComponent<Renderer>().material.color));
        Assert.Equal(tint, m_bg.GetComponent<Renderer>().material.color);
        m_loader.DestroyMap();
        Assert.Empty(Shown());
        Assert.False(m_bg.gameObject.activeSelf);
    }
}
