// Stand-in for the 2D Toolkit's tk2dTextMesh; plain replacement: keeps the text and sizes its Renderer (0.5 wide per character, 1 high per line).
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    const float CharWidth = 0.5f, LineHeight = 1f;

    string _text = "";
    Color _color = Color.white;
    Vector3 _scale = Vector3.one;

    public string text { get { return _text; } set { _text = value ?? ""; UpdateRenderer(); } }
    public Color color { get { return _color; } set { _color = value; } }
    public Vector3 scale { get { return _scale; } set { _scale = value; UpdateRenderer(); } }

    public void Commit()
    {
        UpdateRenderer();
    }

    // The Renderer comes with the text, wherever it is added or cloned.
    public tk2dTextMesh()
    {
        UpdateRenderer();
    }

    void UpdateRenderer()
    {
        Renderer r = GetComponent<Renderer>();
        if (r == null)
            r = gameObject.AddComponent<Renderer>();
        string[] lines = _text.Split('\n');
        int longest = 0;
        foreach (string line in lines)
            longest = Mathf.Max(longest, line.Length);
        float height = _text.Length == 0 ? 0f : lines.Length * LineHeight;
        r.size = new Vector3(Mathf.Abs(longest * CharWidth * _scale.x), Mathf.Abs(height * _scale.y), 0f);
    }
}
