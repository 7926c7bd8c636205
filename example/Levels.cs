using UnityEngine;

static class Levels
{
    public const int Count = 18;
    public static Vector3[] Brushes = new Vector3[Count + 2];
    public static Vector3[] CameraPositions = new Vector3[Count + 2];
    public static float[] CameraFOV = new float[Count + 2];
    public static void Build(int index) { }
}
