// The prefabs that the Unity editor would hold: the 14 balls, the three brush lines and the coin, as
// blank placeholders (no art). Make() builds them once, as assets (in no scene), inside the menu
// scene's builder; it also registers the resource "Balls/GravitonInner".
using UnityEngine;
using static Build;

static class Prefabs
{
    /// <summary>Ball 1 (superBall) at index 0, in GameStateController.LoadBall's order.</summary>
    public static GameObject[] Balls = new GameObject[14];
    public static GameObject CyanBrush, MagentaBrush, GreenBrush, Coin;

    public static void Make()
    {
        if (Balls[0] != null) return;
        Balls[0] = Ball("superBall", 0.4f, new Color(1f, 0.3f, 0.3f), bounciness: 0.8f, eyes: true);
        Balls[1] = Ball("bowlingBall", 0.45f, Color.gray, mass: 3f);
        Balls[2] = Ball("pingPongBall", 0.3f, Color.white, bounciness: 0.6f, mass: 0.3f);
        Balls[3] = Ball("iceCube", 0.4f, new Color(0.7f, 0.9f, 1f));
        Balls[4] = Ball("footBall", 0.4f, Color.white, bounciness: 0.3f, eyes: true);
        Balls[5] = Ball("trinity", 0.4f, Color.yellow);
        Balls[6] = Graviton();
        Balls[7] = Ball("hexa", 0.4f, Color.green);
        Balls[8] = Ball("reverse", 0.4f, Color.magenta, eyes: true);
        Add<UpsideDownGravity>(Balls[8]);
        Balls[9] = ChainReaction();
        Balls[10] = Rocket("rocket", Color.white);
        Balls[11] = Rocket("pinkRocket", new Color(1f, 0.5f, 0.8f));
        Balls[12] = Rocket("greenRocket", Color.green);
        Balls[13] = AIRocket();

        CyanBrush = Brush("CyanBrush", Color.cyan, 0f);
        MagentaBrush = Brush("MagentaBrush", Color.magenta, 0f);
        GreenBrush = Brush("GreenBrush", Color.green, 0.9f);

        Coin = Prefab("Coin");
        GameObject coinBody = Obj("CoinBody", Coin.transform);
        Add<SpriteRenderer>(coinBody, s => { s.sprite = Blank("coin"); s.color = Color.yellow; });
        Add<CircleCollider2D>(coinBody, c => { c.isTrigger = true; c.radius = 0.3f; });
        Add<CoinBehaviour>(coinBody);
    }

    /// <summary>The parts every ball has: tag Player, body, circle, sprite, trail, sounds, speed limit.</summary>
    static void BallParts(GameObject go, float radius, Color color, float bounciness = 0f, float mass = 1f)
    {
        go.tag = "Player";
        Add<Rigidbody2D>(go, b => b.mass = mass);
        Add<CircleCollider2D>(go, c =>
        {
            c.radius = radius;
            if (bounciness > 0) c.sharedMaterial = new PhysicsMaterial2D(go.name + "Material") { bounciness = bounciness };
        });
        Add<SpriteRenderer>(go, s => { s.sprite = Blank(go.name); s.color = color; });
        Add<TrailRenderer>(go, t => { t.startColor = color; t.endColor = Color.clear; t.time = 0.3f; });
        Add<BallAudio>(go, a => { a.bounceVolumeMax = 0.8f; a.rollVolumeMax = 0.6f; });
        Add<LimitSpeed>(go);
    }

    static GameObject Ball(string name, float radius, Color color, float bounciness = 0f, float mass = 1f, bool eyes = false)
    {
        GameObject go = Prefab(name);
        BallParts(go, radius, color, bounciness, mass);
        if (eyes) { Eye(go.transform, -0.12f); Eye(go.transform, 0.12f); }
        return go;
    }

    /// <summary>An eye on the ball with a pupil held near its centre by PupilBehaviour (a body of its own, without collider).</summary>
    static void Eye(Transform ball, float x)
    {
        GameObject eye = Obj(x < 0 ? "EyeLeft" : "EyeRight", ball, x, 0.1f);
        Add<SpriteRenderer>(eye, s => s.sprite = Blank("eye"));
        GameObject pupil = Obj("Pupil", eye.transform);
        Add<SpriteRenderer>(pupil, s => { s.sprite = Blank("pupil"); s.color = Color.black; });
        Add<Rigidbody2D>(pupil);
        Add<PupilBehaviour>(pupil, p => p.parentTransform = eye.transform);
    }

    static ParticleSystem Particles(string name, Transform parent, float x, float y)
    {
        return Obj(name, parent, x, y).AddComponent<ParticleSystem>();
    }

    static GameObject Rocket(string name, Color color)
    {
        GameObject go = RocketParts(name, color);
        Add<RocketBehaviour>(go).boosterParticles = Particles("Booster", go.transform, 0, -0.4f);
        return go;
    }

    /// <summary>A ball with a looping silent booster clip on its AudioSource (the rocket behaviours require one).</summary>
    static GameObject RocketParts(string name, Color color)
    {
        GameObject go = Prefab(name);
        BallParts(go, 0.35f, color);
        go.GetComponent<LimitSpeed>().limitAngularSpeed = true;
        AudioSource audio = go.AddComponent<AudioSource>();
        audio.clip = Silence(name == "aiRocket" ? "aiRocketBooster" : "rocketBooster", 2f);
        audio.loop = true;
        audio.playOnAwake = false;
        return go;
    }

    /// <summary>The AI rocket: side boosters above its centre, so a push from the lower side turns it upright.</summary>
    static GameObject AIRocket()
    {
        GameObject go = RocketParts("aiRocket", new Color(0.5f, 0.5f, 1f));
        AIRocketBehaviour ai = Add<AIRocketBehaviour>(go);
        ai.boosterParticles = Particles("Booster", go.transform, 0, -0.4f);
        ai.leftBooster = Obj("LeftBooster", go.transform, -0.3f, 0.3f);
        Particles("Flame", ai.leftBooster.transform, 0, 0);
        ai.rightBooster = Obj("RightBooster", go.transform, 0.3f, 0.3f);
        Particles("Flame", ai.rightBooster.transform, 0, 0);
        return go;
    }

    /// <summary>
    /// The graviton and its inner body (the resource it instantiates and ties with the spring); the
    /// inner has no gravity of its own, so it doesn't pull the waiting ball down.
    /// </summary>
    static GameObject Graviton()
    {
        GameObject go = Prefab("graviton");
        BallParts(go, 0.4f, new Color(0.6f, 0.2f, 1f));
        Add<SpringJoint2D>(go, j => { j.distance = 0.05f; j.frequency = 3f; });
        Add<GravitonBehaviour>(go);

        GameObject inner = Prefab("GravitonInner");
        Add<Rigidbody2D>(inner, b => { b.mass = 0.3f; b.gravityScale = 0; });
        Add<CircleCollider2D>(inner, c => c.radius = 0.15f);
        Add<SpriteRenderer>(inner, s => s.sprite = Blank("gravitonInner"));
        Add<TrailRenderer>(inner, t => t.time = 0.3f);
        Resources.Register("Balls/GravitonInner", inner);
        return go;
    }

    /// <summary>
    /// A group root (tagged Player, no body) placed at the spawn, with three pieces as children, each
    /// a Player-tagged ball of its own; a piece that meets a hazard or the portal removes the group.
    /// </summary>
    static GameObject ChainReaction()
    {
        GameObject root = Prefab("chainReaction");
        root.tag = "Player";
        float[,] at = { { -0.3f, 0f }, { 0.3f, 0f }, { 0f, 0.5f } };
        for (int i = 0; i < 3; i++)
        {
            GameObject piece = Obj("ChainPiece" + (i + 1), root.transform, at[i, 0], at[i, 1]);
            BallParts(piece, 0.25f, new Color(1f, 0.6f, 0.1f));
            Add<ChainReactionBehaviour>(piece);
        }
        return root;
    }

    /// <summary>A drawn line: its points (world points, the object stays at the origin) go to the renderer and the edge.</summary>
    static GameObject Brush(string name, Color color, float bounciness)
    {
        GameObject go = Prefab(name);
        Add<LineRenderer>(go, l => { l.startColor = l.endColor = color; l.startWidth = l.endWidth = 0.2f; l.positionCount = 0; l.useWorldSpace = false; });
        Add<EdgeCollider2D>(go, e =>
        {
            if (bounciness > 0) e.sharedMaterial = new PhysicsMaterial2D(name + "Material") { bounciness = bounciness };
        });
        return go;
    }
}
