// The level scenes (build indices 1 to 18): blank placeholders holding what the game's code looks up.
// World units: with the camera at (0, 0, -10) and fieldOfView 90 the 1080 x 1920 screen shows x from
// -5.625 to 5.625 and y from -10 to 10, 96 pixels a unit (screen x = (x + 5.625) * 96, y = (y + 10) * 96).
using UnityEngine;

static class Levels
{
    public const int Count = 18;

    /// <summary>Ink (cyan, magenta, green), camera position and field of view by build index (0 menu, 19 endless).</summary>
    public static Vector3[] Brushes = new Vector3[Count + 2];
    public static Vector3[] CameraPositions = new Vector3[Count + 2];
    public static float[] CameraFOV = new float[Count + 2];

    // Each level: the ball's spawn (the hazard lies under it on the ground), the portal, and the
    // level piece it shows. Level 1: the ball drops onto the hazard unless a line under it slopes
    // down to the portal on the right.
    static readonly (float sx, float sy, float px, float py, string piece)[] Layouts =
    {
        (-3, 5, 4, -3, ""), (3, 5, -4, -3, "float"), (-3, 6, 4, -2, "prop"), (3, 6, -4, -2, "booster"),
        (-3, 4, 4, -4, "flip"), (3, 4, -4, -4, "nogravity"), (-3, 5, 4, -3, "gates"), (3, 5, -4, -2, "prop"),
        (-2.5f, 6, 4, -4, "flip"), (2.5f, 6, -4, -3, "float"), (-3, 3, 4, -5, "booster"), (3, 3, -4, -5, "gates"),
        (-3.5f, 5, 3.5f, -2, "nogravity"), (3.5f, 5, -3.5f, -2, "prop"), (-3, 6, 4, -5, "flip"), (3, 6, -4, -3, "float"),
        (-2, 5, 4, -4, "gates"), (2, 5, -4, -4, "booster"),
    };

    static Levels()
    {
        for (int i = 0; i < Count + 2; i++)
        {
            Brushes[i] = i == 1 ? new Vector3(20, 10, 8) : i == Count + 1 ? new Vector3(60, 20, 15) : new Vector3(15, 8, 6);
            CameraPositions[i] = new Vector3(0, 0, -10);
            CameraFOV[i] = 90;
        }
        CameraPositions[Count + 1] = new Vector3(Endless.SpawnX, Endless.CameraY, -10);
    }

    public static void Build(int index)
    {
        var (sx, sy, px, py, piece) = Layouts[index - 1];
        float m = Mathf.Sign(px);
        Transform root = global::Build.Obj("Level" + index).transform;
        Add<SpawnPointBehaviour>(Piece("SpawnPoint", "spawn", root, sx, sy));
        Box(Piece("Ground", "Untagged", root, 0, -9.5f), 13, 1);
        Box(Piece("WallLeft", "Untagged", root, -6.2f, 0), 1, 22);
        Box(Piece("WallRight", "Untagged", root, 6.2f, 0), 1, 22);
        GameObject hazard = Piece("Hazard", "Hazard", root, sx, -8.5f);
        Box(hazard, 4, 1);
        Add<HazardBehaviour>(hazard);
        Portal(Add<PortalBehaviour>(Piece("Portal", "portal", root, px, py)).gameObject, 1f);
        Add<CoinDropPosition>(Piece("CoinDropPosition", "Untagged", root, m * 0.5f, -7.5f));

        if (piece == "float" || piece == "prop" || piece == "booster")
        {
            // A body: the floating one and the crate rest on the ground beside the hazard; the
            // booster hangs without gravity across from the portal and flies into it once play starts.
            bool booster = piece == "booster";
            GameObject prop = Piece(booster ? "BoosterProp" : piece == "float" ? "FloatingProp" : "Crate", "Prop", root, booster ? -m * 4.5f : m, booster ? py : -8.6f);
            prop.transform.rotation = Quaternion.Euler(0, 0, m > 0 ? 0 : 180);
            Circle(prop, 0.4f);
            Add<Rigidbody2D>(prop).gravityScale = booster ? 0 : 1;
            Add<PropAudio>(prop);
            if (piece == "float") Add<NoGravity>(prop);
            if (booster) Add<BoosterBehaviour>(prop);
        }
        else if (piece == "flip") Add<GravityFlipZone>(Box(Piece("GravityFlipZone", "Untagged", root, sx, -2), 3, 6, true));
        else if (piece == "nogravity") Add<NoGravityZone>(Box(Piece("NoGravityZone", "Untagged", root, m * 0.5f, 8), 3, 2, true));
        else if (piece == "gates")
        {
            PortalGateBehaviour a = Add<PortalGateBehaviour>(Portal(Piece("GateA", "Untagged", root, 0, 8), 0.6f));
            PortalGateBehaviour b = Add<PortalGateBehaviour>(Portal(Piece("GateB", "Untagged", root, px, py + 4), 0.6f));
            a.portalPair = b;
            b.portalPair = a;
        }
    }

    /// <summary>A world object with a blank sprite, so it shows on the screen print.</summary>
    public static GameObject Piece(string name, string tag, Transform parent, float x, float y)
    {
        GameObject go = global::Build.Obj(name, parent, x, y);
        go.tag = tag;
        go.AddComponent<SpriteRenderer>().sprite = global::Build.Blank(name);
        return go;
    }

    public static BoxCollider2D Box(GameObject go, float w, float h, bool trigger = false, float offsetY = 0)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        box.offset = new Vector2(0, offsetY);
        box.isTrigger = trigger;
        return box;
    }

    public static CircleCollider2D Circle(GameObject go, float r, bool trigger = false, float offsetY = 0)
    {
        CircleCollider2D c = go.AddComponent<CircleCollider2D>();
        c.radius = r;
        c.offset = new Vector2(0, offsetY);
        c.isTrigger = trigger;
        return c;
    }

    public static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }
    public static T Add<T>(Component c) where T : Component { return c.gameObject.AddComponent<T>(); }

    /// <summary>A round trigger with two particle children (the portal and the gates burst them).</summary>
    static GameObject Portal(GameObject go, float r)
    {
        Circle(go, r, true);
        for (int i = 1; i <= 2; i++) global::Build.Obj("Particles" + i, go.transform).AddComponent<ParticleSystem>();
        return go;
    }
}
