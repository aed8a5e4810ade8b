// Stand-in for Unity's UI package (UnityEngine.UI): the components keep what the game sets; nothing is drawn.
namespace UnityEngine.UI;

public class Text : Component
{
    public string text;
}

public class Image : Component
{
    public Sprite sprite;
}

public class Button : Component { }
