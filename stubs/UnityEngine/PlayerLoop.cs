// Stand-in for the engine's frame loop and UnityEngine.Time: the host's part, run by the start or a
// test one frame at a time; it is not Unity.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class PlayerLoop
    {
        /// <summary>Runs one frame: Start once before the first Update, then Update, on each active, enabled behaviour.</summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            foreach (GameObject go in GameObject.all.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (!go.activeInHierarchy || c.destroyed || !(c is Behaviour b) || !b.enabled)
                        continue;
                    if (!b.started)
                    {
                        b.started = true;
                        Component.Send(b, "Start");
                    }
                    Component.Send(b, "Update");
                }
            }
        }
    }
}
