using UnityEngine;

// The number label of a shape, and the ball count by the launch point.
public class ShapeText : Node
{
    public void SetText(string text)
    {
        GetComponent<TextMesh>().text = text;
    }
}
