// Stand-in for the Unity engine's screen, GUI, sound, particles and input: they keep the values the game sets and
// reads; nothing is drawn or heard. The host sets the input axes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Texture : Object
{
    public int width, height;
}

public class Sprite : Object { }

public class Material : Object
{
    readonly Dictionary<string, Color> colors = new();
    public Color color;
    public void SetColor(string name, Color value) => colors[name] = value;
    public Color GetColor(string name) => colors.GetValueOrDefault(name);
}

// The vertices are copied in and out, as the engine's mesh does; nothing is drawn, so no bounds are kept.
public class Mesh : Object
{
    Vector3[] points = new Vector3[0];
    public Vector3[] vertices { get => (Vector3[])points.Clone(); set => points = (Vector3[])value.Clone(); }
    public void RecalculateBounds() { }
}

public class MeshFilter : Component
{
    public Mesh mesh;
}

public class MeshRenderer : Component
{
    public Material[] materials;
}

public class Camera : Component
{
    public static Camera main => Host.objects.Where(g => g.activeInHierarchy && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c);
    // Perspective with a 60 degree field of view over the screen; z is the depth in front of the camera.
    public Vector3 WorldToScreenPoint(Vector3 position)
    {
        var v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
        float f = Screen.height / 2f / MathF.Tan(30 * Mathf.Deg2Rad) / v.z;
        return new(Screen.width / 2f + v.x * f, Screen.height / 2f + v.y * f, v.z);
    }
}

public static class Screen
{
    public static int width = 1280, height = 720;
}

public static class GUI
{
    public static List<(Rect position, Texture image)> drawn = new();
    public static void DrawTexture(Rect position, Texture image) => drawn.Add((position, image));
}

public class AudioSource : Component
{
    public float volume = 1, pitch = 1;
    public bool isPlaying { get; private set; }
    public void Play() => isPlaying = true;
    public void Stop() => isPlaying = false;
}

public class ParticleSystem : Component
{
    public bool isPlaying { get; private set; }
    public void Play() => isPlaying = true;
    public void Stop() => isPlaying = false;
}

public static class Input
{
    public static Dictionary<string, float> axes = new();
    public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
}
