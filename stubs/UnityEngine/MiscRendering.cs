// Stand-in for the Unity engine's Renderer, Material, Sprite, ParticleSystem and Animation
// (plain replacement; the engine is not available). Nothing is drawn: art is a blank placeholder with a name.
namespace UnityEngine
{
    public class Renderer : Component
    {
        // Not Unity API: local size of what this renderer draws (tk2d sprites and texts set it).
        public Vector3 size = new Vector3(1f, 1f, 0f);

        // World box: the size scaled by the transform's world scale.
        public Bounds bounds
        {
            get
            {
                Vector3 s = Vector3.Scale(size, transform.lossyScale);
                return new Bounds(new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }

        public Material material;
    }

    public class Material : Object
    {
        public Material() { }
        public Material(string name) { this.name = name; }
    }

    public class Sprite : Object
    {
        public Sprite() { }
        public Sprite(string name) { this.name = name; }
    }

    // Placeholder: the game only carries particle systems around and sets their renderer's material.
    public class ParticleSystem : Component
    {
    }

    // Legacy animation component without clips: there is nothing to play.
    public class Animation : Behaviour
    {
        public bool Play() { return true; }
    }
}
