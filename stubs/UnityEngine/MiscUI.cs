// Stand-in for Unity's UI Image and Text (UnityEngine.UI; plain replacement; the engine is not available).
// Nothing is drawn: they keep what the game sets.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }
}
