// Stand-in for Unity's 2D colliders (Collider2D, BoxCollider2D). There is no physics world: a collider
// is the box of its object's rect (a RectTransform's size times its scale; a unit box without one)
// around its position. On each frame a collider that comes to overlap another sends
// OnTriggerEnter2D(the other) to the behaviours on both objects, and the host's mouse click
// (Input.PressMouse) sends OnMouseUp to the behaviours on the objects of the colliders under it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        static readonly List<Collider2D> sColliders = new List<Collider2D>();
        static HashSet<(Collider2D, Collider2D)> sTouching = new HashSet<(Collider2D, Collider2D)>();

        static Collider2D() { Engine.AddFrameHook(UpdateAll); }

        public Collider2D() { sColliders.Add(this); }

        Vector3 Half
        {
            get
            {
                var size = transform is RectTransform rect ? (Vector3)rect.sizeDelta : Vector3.one;
                return Vector3.Scale(size, transform.lossyScale) * 0.5f;
            }
        }

        static bool Apart(float a, float b, float reach) { return Mathf.Abs(a - b) > reach; }

        bool Overlaps(Collider2D other)
        {
            Vector3 p = transform.position, q = other.transform.position, h = Half, k = other.Half;
            return !Apart(p.x, q.x, h.x + k.x) && !Apart(p.y, q.y, h.y + k.y);
        }

        bool Contains(Vector3 point)
        {
            Vector3 p = transform.position, h = Half;
            return !Apart(p.x, point.x, h.x) && !Apart(p.y, point.y, h.y);
        }

        static void UpdateAll()
        {
            sColliders.RemoveAll(c => c == null);
            var live = sColliders.FindAll(c => c.isActiveAndEnabled);
            var touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    var pair = (live[i], live[j]);
                    if (!live[i].Overlaps(live[j])) continue;
                    touching.Add(pair);
                    if (sTouching.Contains(pair)) continue;
                    Engine.SendToObject(live[i].gameObject, "OnTriggerEnter2D", live[j]);
                    Engine.SendToObject(live[j].gameObject, "OnTriggerEnter2D", live[i]);
                }
            sTouching = touching;
            if (Input.GetMouseButtonDown(0))
                foreach (var c in live)
                    if (c.Contains(Input.mousePosition)) Engine.SendToObject(c.gameObject, "OnMouseUp", null);
        }
    }

    public class BoxCollider2D : Collider2D { }
}
