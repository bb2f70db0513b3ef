/*
 * Base for per-type bubble behavior: subclasses supply sprite names, scale and drop or destroy
 * handling, and GetSprite clamps an index into those names.
 */
using UnityEngine;
using PriveLio;

public class BubbleDefinition : MonoBehaviour
{
    public int destroyScore;
    public int dropScore;
    
	public virtual string []	GetSpriteNames ()
	{
        return new string[0];
	}
	
	public virtual Vector3		GetScale ()
    {
        return Vector3.one;
    }

    public virtual void Destroy(BUBBLE_TYPE hitType, Vector3 pos, int strength, int colorIndex)
    {
    }
    
    public virtual void Drop(Vector3 pos, int strength, int colorIndex)
    {
    }

    public virtual void ShowDestroyEffect(BUBBLE_TYPE hitType, Vector3 pos, int strength, int colorIndex)
    {
    }

	public string GetSprite(int index)
	{
        string[] sprites = GetSpriteNames();
		// Example: with 3 names, index 7 gives the third name and -1 the first. With no names the
		// index stays 0 and throws, so subclasses must return at least one.
		index = Mathf.Min(sprites.Length - 1, index);
		index = Mathf.Max(0, index);
		return sprites[index];
	}
}
