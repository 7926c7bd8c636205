using UnityEngine;

static class Prefabs
{
    public static GameObject[] Balls = new GameObject[14];
    public static GameObject CyanBrush, MagentaBrush, GreenBrush, Coin;
    public static void Make() { }
}
