// Stand-in for the 2D Toolkit's sprites (tk2dBaseSprite, tk2dSprite, tk2dSlicedSprite); plain replacement, there is no sprite data.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    string _spriteName = "";
    Color _color = Color.white;
    Vector3 _scale = Vector3.one;
    Vector2 _spriteSize = Vector2.one;

    public string spriteName { get { return _spriteName; } set { _spriteName = value; UpdateRenderer(); } }
    public Color color { get { return _color; } set { _color = value; } }
    public Vector3 scale { get { return _scale; } set { _scale = value; UpdateRenderer(); } }

    // Not tk2d API: world size of the sprite image at scale 1 (stands in for the sprite collection's data).
    public Vector2 SpriteSize { get { return _spriteSize; } set { _spriteSize = value; UpdateRenderer(); } }

    public bool SetSprite(string newSpriteName)
    {
        spriteName = newSpriteName;
        return true;
    }

    // The Renderer comes with the sprite, wherever it is added or cloned.
    public tk2dBaseSprite()
    {
        UpdateRenderer();
    }

    protected virtual Vector2 LocalSize { get { return _spriteSize; } }

    // Keeps the Renderer the game reads bounds from sized like the drawn sprite.
    protected void UpdateRenderer()
    {
        Renderer r = GetComponent<Renderer>();
        if (r == null)
            r = gameObject.AddComponent<Renderer>();
        Vector2 s = LocalSize;
        r.size = new Vector3(Mathf.Abs(s.x * _scale.x), Mathf.Abs(s.y * _scale.y), 0f);
    }
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
    const float PixelsPerMeter = 100f;
    Vector2 _dimensions = new Vector2(50f, 50f);

    // Size in pixels (tk2d: one world unit is 100 pixels).
    public Vector2 dimensions { get { return _dimensions; } set { _dimensions = value; UpdateRenderer(); } }

    protected override Vector2 LocalSize { get { return _dimensions / PixelsPerMeter; } }
}
