// The start: does the engine's part, building the objects a scene would hold and running frames,
// then prints what the project's scripts leave behind.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Each simulated frame lasts 0.05 s, so Frames(2) covers 0.1 s, Frames(10) covers 0.5 s and
// Frames(20) covers 1 s. These are the times the printed labels give.
const float Frame = 0.05f;

void Frames(int count)
{
    // Calls are counted in frames, not seconds. A step of count frames always spans count * Frame
    // seconds, with no partial frame.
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
    // Passing 0 renderers gives a bare object with no children. Part 4 uses this for the
    // no-renderer models.
    for (int i = 0; i < renderers; i++)
    {
        GameObject part = new GameObject(name + "_part" + i, typeof(MeshRenderer));
        // Every part of every model built here gets this one Material object as its shared
        // material.
        part.GetComponent<MeshRenderer>().sharedMaterial = shared;
        // Parenting the part under the model lets GetComponentsInChildren and
        // GetComponentInChildren on the model's components find the part's renderer.
        part.transform.SetParent(model.transform);
    }
    return model;
}

string Describe(Renderer r)
{
    Material m = r.material;
    // A material with no main texture prints "none" instead of failing on a null name.
    return string.Format("{0}: _Color {1}, RIM {2}, OUTLINE {3}, _Mode {4}, _Power {5}, _MainTex {6}", r.gameObject.name, m.color,
        m.IsKeywordEnabled("RIM"), m.IsKeywordEnabled("OUTLINE"), m.GetInt("_Mode"), m.GetFloat("_Power"), m.mainTexture == null ? "none" : m.mainTexture.name);
}

// 1. MaterialController: flash, fade, a flash during a fade, Clear during a tween.
MaterialController controller = Model("hero", 2).AddComponent<MaterialController>();
// Index 0 is the first child renderer, so every colour printed in part 1 is that renderer's.
Renderer first = controller.GetComponentsInChildren<Renderer>()[0];
controller.PlayHitFlash();
Frames(2);
Console.WriteLine("MaterialController flash after 0.1 s: " + first.material.color);
// Two more frames bring the total to 0.2 s after PlayHitFlash.
Frames(2);
Console.WriteLine("MaterialController flash after 0.2 s: " + first.material.color);
controller.DoAlpha(0.3f, 1f);
Frames(10);
Console.WriteLine("MaterialController fade after 0.5 s: " + first.material.color);
Frames(10);
Console.WriteLine("MaterialController fade after 1 s: " + first.material.color);
// A new 1 s fade to 0 runs for 5 frames (0.25 s) before the flash starts. The print then comes 1 s
// after that, 1.25 s after the fade began.
controller.DoAlpha(0f, 1f);
Frames(5);
controller.PlayHitFlash();
Frames(20);
Console.WriteLine("MaterialController flash during a fade, 1 s later: " + first.material.color);
// Clear comes 0.25 s into this fade. The 20 frames that follow cover the rest of the fade's
// second.
controller.DoAlpha(0f, 1f);
Frames(5);
controller.Clear();
Frames(20);
Console.WriteLine("MaterialController Clear during a fade, 1 s later: " + first.material.color);

// 2. MaterialController: one material, or every child renderer's.
Texture2D rim = new Texture2D();
// The texture is named so that Describe prints "rim" as the _MainTex value.
rim.name = "rim";
controller.EnableKeyword("RIM");
controller.EnableKeyword("DISSOLVE");
controller.DisableKeyword("DISSOLVE");
controller.SetInt("_Mode", 2);
controller.SetFloat("_Power", 1.5f);
controller.SetTexture("_MainTex", rim);
// The calls from here on are the "All" forms. Their results are compared below on both child
// renderers, against the single-material calls above.
controller.EnableAllKeyword("OUTLINE");
controller.SetAllInt("_Mode", 3);
controller.SetAllFloat("_Power", 0.5f);
controller.EnableAllKeyword("SHADOW");
controller.DisableAllKeyword("SHADOW");
foreach (Renderer r in controller.GetComponentsInChildren<Renderer>())
    Console.WriteLine("MaterialController " + Describe(r) + ", DISSOLVE " + r.material.IsKeywordEnabled("DISSOLVE") + ", SHADOW " + r.material.IsKeywordEnabled("SHADOW"));
// The shared material is read directly, not through a renderer, so it reports its own keywords and
// _Mode.
Console.WriteLine("Shared material untouched: RIM {0}, OUTLINE {1}, _Mode {2}", shared.IsKeywordEnabled("RIM"), shared.IsKeywordEnabled("OUTLINE"), shared.GetInt("_Mode"));

// 3. ModelMaterial through a MaterialBase reference, as Lua callers hold it; a plain MaterialBase.
MaterialBase model = Model("monster", 2).AddComponent<ModelMaterial>();
Renderer modelFirst = model.GetComponentInChildren<Renderer>();
model.PlayHitFlash();
Frames(1);
Console.WriteLine("ModelMaterial flash after 0.05 s: " + modelFirst.material.color);
// One frame plus three more gives 0.2 s since the flash.
Frames(3);
Console.WriteLine("ModelMaterial flash after 0.2 s: " + modelFirst.material.color);
model.DoAlpha(0.5f, 1f);
Frames(10);
Console.WriteLine("ModelMaterial fade after 0.5 s: " + modelFirst.material.color);
// SetAlpha comes 0.5 s into the 1 s fade. The following 20 frames run past the time the fade would
// end.
model.SetAlpha(0.8f);
Frames(20);
Console.WriteLine("ModelMaterial SetAlpha(0.8) during the fade, 1 s later: " + modelFirst.material.color);
model.EnableKeyword("RIM");
model.SetInt("_Mode", 4);
model.SetFloat("_Power", 2f);
// The fade runs 5 frames (0.25 s) before Clear. Describe then shows the colour, keywords and
// values left on the first renderer.
model.DoAlpha(0f, 1f);
Frames(5);
model.Clear();
Frames(20);
Console.WriteLine("ModelMaterial " + Describe(modelFirst));
model.DisableKeyword("RIM");
Console.WriteLine("ModelMaterial RIM after DisableKeyword: " + modelFirst.material.IsKeywordEnabled("RIM"));
// The second child received no call of its own, so it serves as a comparison with the first.
Console.WriteLine("ModelMaterial second renderer: " + Describe(model.GetComponentsInChildren<Renderer>()[1]));
MaterialBase plain = Model("prop", 1).AddComponent<MaterialBase>();
plain.PlayHitFlash();
plain.DoAlpha(0f, 1f);
plain.SetAlpha(0f);
plain.EnableKeyword("RIM");
plain.SetInt("_Mode", 1);
plain.Clear();
// Five frames give any tween started by the calls above 0.25 s to advance before the material is
// printed.
Frames(5);
Console.WriteLine("Plain MaterialBase: " + Describe(plain.GetComponentInChildren<Renderer>()));

// 4. A model with no renderer: every call returns quietly.
MaterialController bareController = Model("empty", 0).AddComponent<MaterialController>();
// Both bare models are named "empty". Neither has a child, so neither has a renderer.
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
// Frames are stepped after the calls, so anything they scheduled per frame also runs on a model
// with no renderer.
Frames(5);
Console.WriteLine("Models with no renderer: every call returned quietly");

// A character as a scene would load it: inactive while its Animation and MotionBlend are set up.
GameObject character = new GameObject("character");
character.SetActive(false);
Animation animation = character.AddComponent<Animation>();
string[] actions = { "idle", "run", "attack" };
for (int i = 0; i < actions.Length; i++)
{
    AnimationClip clip = new AnimationClip();
    // Clip i moves localPosition along axis "xzy"[i], from 0 at time 0 to 1 at time 2 / (i + 1).
    // That makes idle 2 s on x, run 1 s on z, and attack about 0.67 s on y.
    clip.SetCurve("", typeof(Transform), "localPosition." + "xzy"[i], AnimationCurve.Linear(0f, 0f, 2f / (i + 1), 1f));
    animation.AddClip(clip, actions[i]);
}
MotionBlend motion = character.AddComponent<MotionBlend>();
// The table maps state 1 to idle (blend 0.2), state 2 to run (0.4) and state 3 to attack (0.1).
motion.textAsset = new TextAsset("{\"list\":[{\"state\":1,\"action\":\"idle\",\"blendValue\":0.2},{\"state\":2,\"action\":\"run\",\"blendValue\":0.4},{\"state\":3,\"action\":\"attack\",\"blendValue\":0.1}]}");
character.SetActive(true);

string Playing()
{
    string playing = "";
    foreach (string action in actions)
    {
        AnimationState s = animation[action];
        // Only clips reported as playing are listed, each with weight, normalized time and speed
        // to two decimals.
        if (animation.IsPlaying(action))
            playing += string.Format(" {0} (weight {1:F2}, time {2:F2}, speed {3:F2})", action, s.weight, s.normalizedTime, s.speed);
    }
    // Each entry starts with a space, and an empty list prints " nothing", so the labels read
    // "playing: …" either way.
    return playing.Length == 0 ? " nothing" : playing;
}

// 1. Awake read the table.
foreach (var pair in motion.motionBlends)
    Console.WriteLine("MotionBlend state {0}: {1}, blend {2}", pair.Key, pair.Value.action, pair.Value.value);
// 2. Play.
Console.WriteLine("PlayNewAction(1, 0.25, 2): {0}", motion.PlayNewAction(1, 0.25f, 2f));
Frames(2);
Console.WriteLine("  0.1 s later, playing:" + Playing());
// C# evaluates arguments left to right, so Playing() runs after Play(2) and shows its effect.
Console.WriteLine("Play(2): {0}, playing:{1}", motion.Play(2), Playing());
Console.WriteLine("PlayNewAction(9), an unknown state: {0}", motion.PlayNewAction(9));
// The statue has no Animation component, so this checks how PlayNewAction answers without one.
MotionBlend still = new GameObject("statue").AddComponent<MotionBlend>();
Console.WriteLine("PlayNewAction(1) with no Animation: {0}", still.PlayNewAction(1));
// 3. CrossFade.
Console.WriteLine("CrossFade(1), the table's 0.2 s: {0}", motion.CrossFade(1));
// Two frames (0.1 s) and then four (0.2 s) sample the middle and the end of the table's blend
// time.
Frames(2);
Console.WriteLine("  0.1 s later, playing:" + Playing());
Frames(2);
Console.WriteLine("  0.2 s later, playing:" + Playing());
motion.CrossFade(2, 1f);
// Five frames are 0.25 s, a quarter of the way into the 1 s cross-fade.
Frames(5);
Console.WriteLine("CrossFade(2, 1), 0.25 s later, playing:" + Playing());
motion.CrossFadeNewAction(3, 0.5f, 0.5f);
Frames(1);
Console.WriteLine("CrossFadeNewAction(3, 0.5, 0.5), 0.05 s later, playing:" + Playing());
motion.CrossFadeNewActionWithBlend(1, 0.5f, 0.1f, 1.5f);
Frames(5);
Console.WriteLine("CrossFadeNewActionWithBlend(1, 0.5, 0.1, 1.5), 0.25 s later, playing:" + Playing());
// 4. Speed and time.
motion.SetActionSpeed(1, 0.5f);
motion.SetActionNormalizedTime(1, 0.2f);
// No frame is stepped between the two setters and the print, so the printed speed and time are the
// values just set.
Console.WriteLine("SetActionSpeed(1, 0.5), SetActionNormalizedTime(1, 0.2), playing:" + Playing());
motion.CrossFadeWithSpeed(1, 3f, false);
Console.WriteLine("CrossFadeWithSpeed(1, 3, false), no transition to itself, playing:" + Playing());
motion.CrossFadeWithSpeed(2, 2f);
motion.CrossFadeWithNormalizedTime(3, 0.4f);
Frames(2);
Console.WriteLine("CrossFadeWithSpeed(2, 2), CrossFadeWithNormalizedTime(3, 0.4), 0.1 s later, playing:" + Playing());
// 5. Queues, once and on a timer.
motion.Play(1);
// Twenty frames (1 s) follow the queue call, with idle started just before it.
motion.PlayQueued(2, QueueMode.CompleteOthers, false, 0f);
Frames(20);
Console.WriteLine("PlayQueued(2) behind idle, 1 s later, playing:" + Playing());
motion.Stop();
motion.CrossFadeQueued(3, QueueMode.PlayNow, true, 0.5f);
// Nine frames are 0.45 s, just short of the 0.5 s interval. Two more bring it to 0.55 s, just past
// the first tick.
Frames(9);
Console.WriteLine("CrossFadeQueued(3, PlayNow, checkSame, every 0.5 s), 0.45 s later, playing:" + Playing());
Frames(2);
Console.WriteLine("  0.55 s later, playing:" + Playing());
motion.StopMotionTimer(true);
// Thirty frames (1.5 s) span three 0.5 s intervals, and ten frames (0.5 s) span one.
Frames(30);
Console.WriteLine("StopMotionTimer(true), 1.5 s later, playing:" + Playing());
motion.StopMotionTimer(false);
Frames(10);
Console.WriteLine("StopMotionTimer(false), 0.5 s later, playing:" + Playing());
motion.Stop();
Frames(20);
Console.WriteLine("Stop(), 1 s later, playing:" + Playing());
// 6. Sampling.
motion.Play(3);
// The attack clip moves localPosition.y linearly from 0 to 1, so the printed position shows where
// in the clip the sample lands.
motion.SampleAnimation(3, 0.5f);
Console.WriteLine("SampleAnimation(3, 0.5): position {0}, playing:{1}", character.transform.localPosition, Playing());
motion.SampleAnimation(3, 2f);
Console.WriteLine("SampleAnimation(3, 2), clamped to 1: position {0}", character.transform.localPosition);
motion.StopMotionTimer(false);
// The object is destroyed while a motion timer is running. The second of frames that follows
// checks what the timer does after that.
UnityEngine.Object.Destroy(character);
Frames(20);
Console.WriteLine("Destroyed with its timer running, 1 s later, playing:" + Playing());

// Two Lua-bound views: a tower ScrollRect paged by ScrollPageTower, and ScrollViewsTools over two
// child ScrollRects; a Lua script drives them through their bindings.
RectTransform Rect(string name, Transform parent, params Type[] components)
{
    // The cast only holds because every caller lists typeof(RectTransform) among the components.
    RectTransform rect = (RectTransform)new GameObject(name, components).transform;
    rect.SetParent(parent);
    return rect;
}
ScrollRect Scroll(string name, Transform parent)
{
    ScrollRect scroll = Rect(name, parent, typeof(RectTransform), typeof(ScrollRect)).GetComponent<ScrollRect>();
    scroll.viewport = Rect("viewport", scroll.transform, typeof(RectTransform));
    // The viewport is 640 by 320. ScrollPageTower.GetViewSizeDelta returns this sizeDelta.
    scroll.viewport.sizeDelta = new Vector2(640f, 320f);
    scroll.content = Rect("content", scroll.viewport, typeof(RectTransform));
    // The velocity starts at (0, 40) so the final print of each list shows any change that
    // forwarded scroll input made.
    scroll.velocity = new Vector2(0f, 40f);
    return scroll;
}
ScrollRect towerScroll = Scroll("tower", null);
// ScrollPageTower reads GetComponent<ScrollRect>().content on every use, so it must sit on the
// same object as the ScrollRect built above.
ScrollPageTower tower = towerScroll.gameObject.AddComponent<ScrollPageTower>();
ScrollViewsTools tools = Rect("tools", null, typeof(RectTransform), typeof(ScrollViewsTools)).GetComponent<ScrollViewsTools>();
// ScrollViewsTools.Init collects only the ScrollRects present when it is called, so both lists
// exist before the script runs.
ScrollRect[] lists = { Scroll("list0", tools.transform), Scroll("list1", tools.transform) };
// The two lists differ only in scrollSensitivity, which lets their outputs be told apart.
lists[1].scrollSensitivity = 10f;

SLua.LuaState lua = new SLua.LuaState();
lua["tower"] = tower;
lua["tools"] = tools;
PointerEventData pointer = new PointerEventData();
// The event the script receives carries a scroll delta of (0, 2).
pointer.scrollDelta = new Vector2(0f, 2f);
lua["event"] = pointer;
// The first command-line argument names the script. Without one, main.lua next to the executable
// is used.
string script = args.Length > 0 ? args[0] : System.IO.Path.Combine(AppContext.BaseDirectory, "main.lua");
Console.WriteLine("Running " + script);
lua.doString(System.IO.File.ReadAllText(script));
Frames(3);
// Under GotoPageUpdate with n frames, the content moves an equal share of the remaining distance
// each frame. Only on the nth update does GotoPage set the page index and call the callback.
Console.WriteLine("Tower after 3 frames: page {0}, content at {1}", tower.GetCurrentPageIndex(), towerScroll.content.anchoredPosition);
Frames(1);
// PageCount's setter sets the content height to pageCount * (pageHeight + spacing), and that
// height is printed here.
Console.WriteLine("Tower after 4 frames: page {0}, content at {1}, content size {2}", tower.GetCurrentPageIndex(), towerScroll.content.anchoredPosition, towerScroll.content.sizeDelta);
foreach (ScrollRect list in lists)
    Console.WriteLine("{0}: velocity {1}, content at {2}", list.gameObject.name, list.velocity, list.content.anchoredPosition);

// The map scene: an object tagged "Map" holding the MapImageLoader, with Background/bg (the
// background) and Background/image (the tile template); a camera whose CameraCtrl a GlobalObject holds.
GameObject map = new GameObject("map", typeof(MapImageLoader));
map.tag = "Map";
Transform background = new GameObject("Background").transform;
background.SetParent(map.transform);
MapBgImage bg = new GameObject("bg", typeof(MeshRenderer), typeof(MapBgImage)).GetComponent<MapBgImage>();
bg.transform.SetParent(background);
// MapImage.SetImage uses both the Renderer and the MeshFilter, so the template needs both.
// MapBgImage needs only a renderer.
new GameObject("image", typeof(MeshRenderer), typeof(MeshFilter), typeof(MapImage)).transform.SetParent(background);
MapImageLoader loader = map.GetComponent<MapImageLoader>();
CameraCtrl cameraCtrl = new GameObject("camera", typeof(CameraCtrl)).GetComponent<CameraCtrl>();
cameraCtrl.mapImageLoader = loader;
// GlobalObject.Awake stores this object in GlobalObject.Instance, which makes the camera reachable
// through Instance.CameraCtrl.
new GameObject("global", typeof(GlobalObject)).GetComponent<GlobalObject>().CameraCtrl = cameraCtrl;

void ShowMap(string title)
{
    int tiles = 0;
    Console.WriteLine(title);
    foreach (MapImage tile in background.GetComponentsInChildren<MapImage>())
    {
        tiles++;
        // Every tile found is counted, but only active ones are printed. MapImage.UnActive leaves
        // a tile in the count without showing it.
        if (!tile.gameObject.activeSelf)
            continue;
        Material m = tile.GetComponent<Renderer>().material;
        Console.WriteLine("  tile {0} at {1}: {2}, uv {3}, colour {4}", tile.gameObject.name, tile.transform.localPosition, m.mainTexture.name,
            string.Join(" ", tile.GetComponent<MeshFilter>().mesh.uv), m.color);
    }
    Material bgMaterial = bg.GetComponent<Renderer>().material;
    // When MapBgImage.UnActive has run, the background prints as "hidden".
    Console.WriteLine("  {0} tile objects; background {1}", tiles, bg.gameObject.activeSelf ? string.Format("shown at {0}: {1}, _Speed {2}, _Rotation {3}, colour {4}",
        bg.transform.localPosition, bgMaterial.mainTexture.name, bgMaterial.GetFloat("_Speed"), bgMaterial.GetFloat("_Rotation"), bgMaterial.color) : "hidden");
}

Frames(1);
loader.SetMapImage(1, 1300, 1300, 1, 2, 45, progress => Console.WriteLine("SetMapImage(1, 1300, 1300, bg 1) progress " + progress));
Frames(1);
loader.UpdateShowPosition(new Vector3(600f, 0f, 1000f));
ShowMap("UpdateShowPosition at tile (1, 1), before the tiles' own textures come:");
Frames(1);
loader.SetMapColor(new Color(1f, 0.5f, 0.5f, 1f));
ShowMap("One frame later, tinted by SetMapColor:");

cameraCtrl.transform.localPosition = new Vector3(600f, 0f, 1000f);
loader.SetMapImage(2, 2048, 10240, 1, 3, 90, progress => Console.WriteLine("SetMapImage(2, 2048, 10240, same bg 1) progress " + progress));
// CameraCtrl passes transform.position, which equals the localPosition set here because the camera
// has no parent.
cameraCtrl.UpdateMapShowPosition();
Frames(2);
ShowMap("Map 2 (no bundles for its tiles or small map) at tile (1, 1):");
cameraCtrl.transform.localPosition = new Vector3(600f, 0f, 9000f);
cameraCtrl.UpdateMapShowPosition();
Frames(1);
ShowMap("Map 2, camera moved to row 10, the rows left behind reused from the pool:");

loader.SetMapImage(1, 1536, 1536, 0, 0, 0, progress => Console.WriteLine("SetMapImage(1, 1536, 1536, bg 0) progress " + progress));
loader.UpdateShowPosition(new Vector3(0f, 0f, 0f));
// The camera is moved without calling UpdateMapShowPosition here. The print after two frames shows
// where the map settles.
cameraCtrl.transform.localPosition = new Vector3(0f, 0f, 2000f);
Frames(2);
ShowMap("Map 1 updated at tile (0, 0) before its small map came; the camera, at row 2, updated once it came:");
// The print after DestroyMap shows which tiles and which background state are left.
loader.DestroyMap();
ShowMap("DestroyMap:");
