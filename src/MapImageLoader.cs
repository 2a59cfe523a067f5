/*
 * Streams a large map as a grid of tiles around a moving position, and shows an optional
 * background image behind it. Start parses the background table and pools the scene's image
 * template. SetMapImage must run before UpdateShowPosition: it releases the previous map, stores
 * the new size, and starts loading the map's low-resolution whole texture and its background.
 * UpdateShowPosition returns tiles that left the visible band to the pool, then calls LoadMapImage
 * for each empty cell in its window. m_mapImageBoard and m_mapImagePool are shared by all of
 * these, and a MapImageInfo leaves the pool only to be placed on the board at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapImageLoader : MonoBehaviour
{
    /// <summary>
    /// Pairs a reusable tile image with the loader of its texture bundle; the loader is destroyed
    /// and cleared whenever the info goes back to the pool.
    /// </summary>
    public class MapImageInfo
    {
        public MapImage image;
        public AssetBundleLoader loader;
    }

    private int m_mapId;
    private int m_mapHeight;
    private int m_mapWidth;
    private int m_mapRow;
    private int m_mapCol;
    /// <summary>
    /// Tile footprint in world units: 512 along x and 512 / sin(35°), about 892.6, along z.
    /// UpdateShowPosition divides by these to find the tile under a position, and LoadMapImage
    /// multiplies by them to place a tile.
    /// </summary>
    private readonly float width = 512f;
    private readonly float height = 512f / Mathf.Sin(Mathf.Deg2Rad * 35);

    /// <summary>
    /// Maps a background id to the two numbers read for it in Start. LoadBgImage hands the entry to
    /// MapBgImage.SetImage, so every id it loads must appear here.
    /// </summary>
    private Dictionary<int, Vector2> m_bgDict = new Dictionary<int, Vector2>();
    private GameObject m_imageTemplate;

    private AssetBundleLoader m_mapBgLoader;
    private MapBgImage m_mapBgImage;
    private int m_mapBgId;

    /// <summary>
    /// Shown tiles indexed [row, col]. A null cell means no tile is shown or loading there.
    /// Capacity is fixed at 20 by 20.
    /// </summary>
    private MapImageInfo[,] m_mapImageBoard = new MapImageInfo[20, 20];
    /// <summary>
    /// Hidden MapImageInfo objects kept for reuse; PopMapImage takes them from the end.
    /// </summary>
    private List<MapImageInfo> m_mapImagePool = new List<MapImageInfo>();

    //加载小图
    private AssetBundleLoader m_mapSmallLoader;
    private Texture2D m_mapSmallTexture;
    /// <summary>
    /// Set when UpdateShowPosition runs before the small texture has arrived, so the small-texture
    /// callback triggers one more update through the camera controller.
    /// </summary>
    private bool m_updateWhenSmallMapLoad = false;

    private void Start()
    {
        //加载背景数据
        ResourceManager.GetInstance().LoadAsset("assets/map/background/background.unity3d", "background.bytes", typeof(TextAsset), delegate (UnityEngine.Object assetobj)
        {
            TextAsset asset = assetobj as TextAsset;
            // Each record starts at a 'b', and its id begins two characters later. Id, x and y
            // must each end with a space, because every field is cut at the next space. For
            // example 'bx12 30 40 ', with x standing for any one character, gives id 12 at (30,
            // 40). A repeated id makes Dictionary.Add throw.
            int start = asset.text.IndexOf('b');
            int end = 0;
            int id = 0;
            int x = 0;
            int y = 0;
            while (start != -1)
            {
                end = asset.text.IndexOf(' ', start + 2);
                id = int.Parse(asset.text.Substring(start + 2, end - start - 2));

                start = end + 1;
                end = asset.text.IndexOf(' ', start);
                x = int.Parse(asset.text.Substring(start, end - start));

                start = end + 1;
                end = asset.text.IndexOf(' ', start);
                y = int.Parse(asset.text.Substring(start, end - start));

                m_bgDict.Add(id, new Vector2(x, y));
                // The next record is searched for from the space after y; the loop ends when no
                // further 'b' is found.
                start = asset.text.IndexOf('b', end);
            }
        });

        for (int i = 0; i < 20; i++)
        {
            for (int j = 0; j < 20; j++)
            {
                m_mapImageBoard[i, j] = null;
            }
        }

        // Requires a GameObject tagged Map whose Background child holds the 'bg' MapBgImage and
        // the 'image' template.
        Transform background = GameObject.FindWithTag("Map").transform.Find("Background");

        m_mapBgImage = background.Find("bg").GetComponent<MapBgImage>();
        m_imageTemplate = background.Find("image").gameObject;

        // The template is wrapped and pooled, which hides it. The first tile therefore reuses it,
        // and PopMapImage clones it only when the pool is empty.
        MapImageInfo info = new MapImageInfo();
        info.image = m_imageTemplate.GetComponent<MapImage>();

        PushMapImage(info);
    }

    /// <summary>
    /// Returns every tile to the pool and hides the background. Both ids are then zero, so no map
    /// or background counts as current.
    /// </summary>
    public void DestroyMap()
    {
        ResetMapImageBoard();
        ResetMapBgImage();

        m_mapId = 0;
        m_mapBgId = 0;
    }

    /// <summary>
    /// 更新可视区域
    /// </summary>
    /// <param name="position"></param>
    /// <param name="showrow"></param>
    /// <param name="showcol"></param>
    public void UpdateShowPosition(Vector3 position, int showrow = 3, int showcol = 5)
    {
        // Tile coordinates of the position, truncated toward zero: position (1300, 0, 2000) gives
        // col 2 (1300 / 512) and row 2 (2000 / 892.6).
        int row = (int)(position.z / height);
        int col = (int)(position.x / width);

        int i = 0;
        int j = 0;
        int halfrow = showrow / 2;
        int halfcol = showcol / 2;
        // Rows [up, down) survive the release pass and reach one row beyond the load window on
        // each side. With showrow 3 and row 5 on a ten-row map, up = 3 and down = 8, while the
        // load window below covers rows 4 to 6.
        int down = row >= m_mapRow - (halfrow + 1) ? m_mapRow : row + halfrow + 2;
        int up = row <= halfrow ? 0 : row - (halfrow + 1);

        /*         
         * ___________      
         * |xxxxxxxx|  up
         * |    ____|     
         * |left|_  |    
         * |  row|_|down    
         *       right|
         */

        //下
        for (i = 0; i < up; i++)
            for (j = 0; j < m_mapCol; j++)
            {
                // Cells above up are returned to the pool and nulled. The same step repeats for
                // rows from down on and for far columns.
                MapImageInfo info = m_mapImageBoard[i, j];
                if (info != null)
                {
                    PushMapImage(info);
                    m_mapImageBoard[i, j] = null;
                }
            }
        //上
        for (i = down; i < m_mapRow; i++)
            for (j = 0; j < m_mapCol; j++)
            {
                MapImageInfo info = m_mapImageBoard[i, j];
                if (info != null)
                {
                    PushMapImage(info);
                    m_mapImageBoard[i, j] = null;
                }
            }
        //左侧
        for (i = up; i < down; i++)
            for (j = 0; j < col - 3; j++)
            {
                // In rows [up, down), columns before col - 3 and from col + 4 on are released.
                // These offsets are fixed and do not follow showcol, so col 6 keeps columns 3 to
                // 9.
                MapImageInfo info = m_mapImageBoard[i, j];
                if (info != null)
                {
                    PushMapImage(info);
                    m_mapImageBoard[i, j] = null;
                }
            }
        //右侧
        for (i = up; i < down; i++)
            for (j = col + 4; j < m_mapCol; j++)
            {
                MapImageInfo info = m_mapImageBoard[i, j];
                if (info != null)
                {
                    PushMapImage(info);
                    m_mapImageBoard[i, j] = null;
                }
            }

        // Load window, clamped to the map. With showrow 3, showcol 5, row 5 and col 6 on a 10 by
        // 10 map, it spans rows 4 to 6 and columns 4 to 8; row 0 gives up2 = 0.
        int down2 = row >= m_mapRow - halfrow ? m_mapRow : row + halfrow + 1;
        int up2 = row <= halfrow - 1 ? 0 : row - halfrow;
        int right2 = col >= m_mapCol - halfcol ? m_mapCol : col + halfcol + 1;
        int left2 = col <= halfcol - 1 ? 0 : col - halfcol;
        for (i = up2; i < down2; i++)
            for (j = left2; j < right2; j++)
            {
                // Cells already holding a tile, loaded or still loading, are kept, so moving
                // inside one tile requests nothing new.
                if (m_mapImageBoard[i, j] != null) continue;
                LoadMapImage(i, j);
            }

        if (m_mapSmallTexture == null)
        {
            m_updateWhenSmallMapLoad = true;
        }
    }

    private void LoadMapImage(int row, int col)
    {
        // Takes a pooled image, requests the tile texture and records the tile on the board before
        // the request completes.
        MapImageInfo info = PopMapImage();
        // True only when the load callback runs before LoadAsset returns; the real texture is then
        // already set and the placeholder below is skipped. A callback that runs later replaces
        // the placeholder.
        bool isAlreadySetImage = false;
        int mapId = m_mapId;

        Vector3 imagePos = new Vector3(col * width, 0, row * height);
        // Map 3, row 2, col 4 gives texture 3_2_4 in bundle assets/map/3/textures/3_2_4.unity3d.
        string textureName = string.Format("{0}_{1}_{2}", mapId, row, col);
        string path = string.Format("assets/map/{0}/textures/{1}.unity3d", mapId, textureName);

        info.loader = ResourceManager.GetInstance().LoadAsset(path, textureName, typeof(Texture2D), delegate (UnityEngine.Object loadObject)
        {
            Texture2D texture = loadObject as Texture2D;

            if (texture != null)
            {
                info.image.SetImage(imagePos, texture, null);
                isAlreadySetImage = true;
            }
        });

        // Stored before the texture arrives, so later passes skip this cell and a release pass
        // destroys the pending loader.
        m_mapImageBoard[row, col] = info;

        // The placeholder is a slice of the small whole-map texture. It is used only when that
        // texture is loaded and ResourceManager reports the tile bundle as packed.
        if (!isAlreadySetImage && m_mapSmallTexture != null && ResourceManager.GetInstance().IsAssetBundlePacked(path))
        {
            // UVs for the corners (left, top), (right, top), (left, bottom), (right, bottom), with
            // the upper v edge at row + 1. The last row and column end at 1 because they may be
            // partial. A width of 1300 gives 3 columns: col 1 spans u 0.394 to 0.788, and col 2
            // spans 0.788 to 1.
            Vector2[] uv = new Vector2[] { new Vector2((float)(col * 512) / m_mapWidth, row + 1 == m_mapRow ? 1 : ((row + 1) * 512f) / m_mapHeight),
                                            new Vector2(col+1 == m_mapCol ? 1 : ((col + 1) * 512f) / m_mapWidth, row + 1 == m_mapRow ? 1 : ((row + 1) * 512f) / m_mapHeight),
                                            new Vector2((float)(col * 512) / m_mapWidth, (row * 512f) / m_mapHeight),
                                            new Vector2(col + 1 == m_mapCol ? 1 : ((col + 1) * 512f) / m_mapWidth, (row * 512f) / m_mapHeight)};

            info.image.SetImage(imagePos, m_mapSmallTexture, uv);
        }
    }

    private void LoadBgImage(int id, int speed, int rot)
    {
        // An unchanged id keeps the current background and its loader.
        if (m_mapBgId == id)
            return;

        // The previous background bundle is released before any new request, including a switch to
        // id 0.
        if (m_mapBgLoader != null)
        {
            ResourceManager.GetInstance().DestroyBundleLoader(m_mapBgLoader);
            m_mapBgLoader = null;
        }

        // Recorded before the zero check, so id 0 counts as current and a repeated 0 returns
        // early.
        m_mapBgId = id;
        if (id == 0)
        {
            m_mapBgImage.UnActive();
            return;
        }

        string textureName = id.ToString();
        string path = string.Format("assets/map/background/textures/{0}.unity3d", textureName);

        m_mapBgLoader = ResourceManager.GetInstance().LoadAsset(path, textureName, typeof(Texture2D), delegate (UnityEngine.Object loadObject) 
        {
            Texture2D texture = loadObject as Texture2D;

            // m_bgDict[id] needs the id parsed in Start; speed and rot pass through to MapBgImage
            // unchanged.
            if (texture != null)
                m_mapBgImage.SetImage(texture, m_bgDict[id], speed, rot);
            else
                m_mapBgImage.UnActive();
        });
    }

    /// <summary>
    /// Progress callback. SetMapImage calls it once with 1 as soon as its requests are issued,
    /// without waiting for any texture.
    /// </summary>
    public delegate void ImageLoaderCallback(float progress);

    public delegate void MapImageInfoCallback(MapImageInfo info);

    public void SetMapImage(int mapId, int mwidth, int mheight, int bgId, int speed, int rot, ImageLoaderCallback callback)
    {
        // Tiles and background of the previous map are released before the new size is stored.
        ResetMapImageBoard();
        ResetMapBgImage();

        m_mapId = mapId;
        m_mapHeight = mheight;
        m_mapWidth = mwidth;

        // Grid size is the pixel size in 512-pixel tiles, rounded up: a 2000-pixel height gives 4
        // rows, the last one partial.
        m_mapRow = Mathf.CeilToInt(m_mapHeight / 512f);
        m_mapCol = Mathf.CeilToInt(m_mapWidth / 512f);
        m_updateWhenSmallMapLoad = false;
        // The old map's small texture is dropped, so new tiles never take placeholders from it.
        m_mapSmallTexture = null;

        if (m_mapSmallLoader != null)
        {
            ResourceManager.GetInstance().DestroyBundleLoader(m_mapSmallLoader);
            m_mapSmallLoader = null;
        }

        // Map 3 loads texture 3_small from assets/map/3/3_small.unity3d.
        string textureName = string.Format("{0}_small", m_mapId);
        string path = string.Format("assets/map/{0}/{1}.unity3d", m_mapId, textureName);

        m_mapSmallLoader = ResourceManager.GetInstance().LoadAsset(path, textureName, typeof(Texture2D), delegate(UnityEngine.Object loadObject)
        {
            Texture2D texture = loadObject as Texture2D;

            if (texture != null)
            {
                m_mapSmallTexture = texture;

                if (m_updateWhenSmallMapLoad)
                {
                    GlobalObject.Instance.CameraCtrl.UpdateMapShowPosition();
                }
            }
        });

        LoadBgImage(bgId, speed, rot);
        callback(1);
    }

    /// <summary>
    /// 地图染色
    /// </summary>
    /// <param name="color">颜色</param>
    public void SetMapColor(Color color)
    {
        // Tints each tile on the board and the background; pooled images are left alone.
        for (int i = 0; i < 20; i++)
        {
            for (int j = 0; j < 20; j++)
            {
                MapImageInfo info = m_mapImageBoard[i, j];
                if (info == null) continue;

                info.image.SetColor(color);
            }
        }

        m_mapBgImage.SetColor(color);
    }

    /// <summary>
    /// Hides the image and destroys its loader before pooling. Callers null the board cell
    /// afterwards, so one info never sits in the pool twice.
    /// </summary>
    private void PushMapImage(MapImageInfo info)
    {
        info.image.UnActive();

        if (info.loader != null)
        {
            ResourceManager.GetInstance().DestroyBundleLoader(info.loader);
            info.loader = null;
        }

        m_mapImagePool.Add(info);
    }

    /// <summary>
    /// Reuses the most recently pooled info or, when the pool is empty, clones the template under
    /// the same parent.
    /// </summary>
    private MapImageInfo PopMapImage()
    {
        int size = m_mapImagePool.Count - 1;
        if (size > -1)
        {
            MapImageInfo info = m_mapImagePool[size];
            m_mapImagePool.RemoveAt(size);
            return info;
        }
        else
        {
            MapImageInfo info = new MapImageInfo();
            info.image = Instantiate(m_imageTemplate, m_imageTemplate.transform.parent).GetComponent<MapImage>();
            return info;
        }
    }

    /// <summary>
    /// Scans the full 20 by 20 board rather than m_mapRow by m_mapCol, so tiles of a map with a
    /// different size are also released.
    /// </summary>
    private void ResetMapImageBoard()
    {
        for (int i = 0; i < 20; i++)
        {
            for (int j = 0; j < 20; j++)
            {
                MapImageInfo info = m_mapImageBoard[i, j];
                if (info != null)
                {
                    PushMapImage(info);
                    m_mapImageBoard[i, j] = null;
                }
            }
        }
    }

    private void ResetMapBgImage()
    {
        m_mapBgImage.UnActive();
        // The background is hidden, so the next LoadBgImage must load it again even for the same id.
        m_mapBgId = 0;

        if (m_mapBgLoader != null)
        {
            ResourceManager.GetInstance().DestroyBundleLoader(m_mapBgLoader);
            m_mapBgLoader = null;
        }
    }
}
