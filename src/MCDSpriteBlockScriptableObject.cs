using UnityEngine;

[CreateAssetMenu(fileName = "MCDSpriteBlock", menuName = "ScriptableObjects/MCD/MCDSpriteBlock", order = 1)]
public class MCDSpriteBlockScriptableObject : ScriptableObject
{
    public Sprite Triangle;
    public Sprite Square;
    public Sprite Circumference;

    /// <summary>
    /// Builds a new array on each access, in the fixed order triangle, square, circumference.
    /// </summary>
    public Sprite[] SpriteArray { get => new Sprite[]{ Triangle, Square, Circumference }; }
}
