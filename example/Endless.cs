// The endless scene (the last build index): ground blocks 20 units apart that InfiniteModeLevel moves
// ahead of the ball, its ten prop prefabs, the score and the top list on a canvas of the scene's own.
// The camera follows the ball's x at height CameraY; the ground's top is y = 0.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the endless scene under one root object. The Props table sets each prop's collider size
/// and height, the ground blocks span x from 0 to 80, and the UI sits on the scene's own canvas.
/// </summary>
static class Endless
{
    public const float SpawnX = 3, SpawnY = 3, CameraY = 5;

    // The props: name (InfiniteModeLevel's field is name + "Prefab"), collider size (a circle when h
    // is 0), height of its centre above the ground, trigger.
    static readonly (string name, float w, float h, float y, bool trigger)[] Props =
    {
        ("Solid", 2, 2, 1, false), ("Box", 1, 1, 0.5f, false), ("NoGravity", 3, 6, 3, true), ("FlipGravity", 3, 5, 2.5f, true),
        ("Spike", 1.5f, 0.5f, 0.25f, false), ("Bouncer", 2, 0.4f, 0.2f, false), ("Hanger", 1, 3, 5.5f, false),
        ("Cog", 1, 0, 3, false), ("NoDraw", 3, 8, 4, true), ("Swing", 3, 0.3f, 3, false),
    };

    /// <summary>
    /// The objects are made in this order. Ground and props come first, then the edge hazards, then
    /// the score texts, the pop-up and the top list. The row prefab and the character sprites come
    /// last.
    /// </summary>
    public static void Build()
    {
        Transform root = global::Build.Obj("Endless").transform;
        // The ball's spawn, at (3, 3), stands 3 units above the ground's top.
        Levels.Add<SpawnPointBehaviour>(Levels.Piece("SpawnPoint", "spawn", root, SpawnX, SpawnY));

        InfiniteModeLevel level = Levels.Add<InfiniteModeLevel>(global::Build.Obj("InfiniteModeLevel", root));
        // The blocks go into the list left to right, at x = 0, 20, 40 and 60.
        level.levelBlocks = new List<GameObject>();
        for (int i = 0; i < 4; i++)
        {
            GameObject block = Levels.Piece("Block" + i, "Untagged", root, i * 20, 0);
            // The offset shifts the 20 x 1 box right and down by half its size. Each block then
            // covers x from its origin to 20 past it, with its top at y = 0.
            Levels.Box(block, 20, 1).offset = new Vector2(10, -0.5f);
            // Prop spawns sit at local x = 4, 9, 14 and 19. In block 0, only those past SpawnX + 8
            // = 11 are kept (14 and 19), so no prop lands near the ball's start. That gives 2 + 3
            // × 4 = 14 in all.
            for (int x = 4; x < 20; x += 5)
                if (i > 0 || x > SpawnX + 8) Levels.Add<SpawnPointBehaviour>(Levels.Piece("PropSpawn", "propspawn", block.transform, x, 0));
            level.levelBlocks.Add(block);
        }
        // With its 1 x 30 box raised by 5, this wall covers x from -1 to 0 and y from -10 to 20,
        // left of block 0.
        level.leftBlock = Levels.Piece("LeftBlock", "Untagged", root, -0.5f, 0);
        Levels.Box(level.leftBlock, 1, 30, false, 5);
        // Each prop goes into the public field named name + "Prefab", found by reflection. A name
        // with no such field makes GetField return null, and SetValue then throws.
        foreach (var p in Props) typeof(InfiniteModeLevel).GetField(p.name + "Prefab").SetValue(level, Prop(p.name, p.w, p.h, p.y, p.trigger));

        // Hazards below and above the view follow the ball: a ball that falls off or flies away dies.
        foreach (float y in new[] { -6f, CameraY + 11 })
        {
            // The two edges sit at y = -6 and at CameraY + 11 = 16. Each is 60 wide, centred on
            // the spawn's x.
            GameObject edge = Levels.Piece(y < 0 ? "FloorHazard" : "CeilingHazard", "Hazard", root, SpawnX, y);
            Levels.Box(edge, 60, 1);
            Levels.Add<HazardBehaviour>(edge);
            Levels.Add<FollowBall>(edge);
        }

        // The UI: score, first-visit hint, new-best pop-up, top list.
        Transform canvas = global::Build.Canvas("EndlessCanvas", root, true).transform;
        // The score component lives on the canvas object itself.
        InifiniteModeScore score = Levels.Add<InifiniteModeScore>(canvas.gameObject);
        Text[] texts = new Text[3];
        string[] names = { "Score", "HighScore", "AllTimeBest" }, captions = { "Score", "Best", "All time best" };
        for (int i = 0; i < 3; i++)
        {
            // The three columns sit at x = -380, 0 and 380 from the canvas centre, with captions
            // 50 units above their values.
            float x = i == 0 ? 0 : i == 1 ? -380 : 380;
            global::Build.Label(names[i] + "Caption", canvas, captions[i], x, 760);
            texts[i] = global::Build.Label(names[i] + "Text", canvas, "0", x, 710);
        }
        (score.scoreText, score.highScoreText, score.allTimeBestText) = (texts[0], texts[1], texts[2]);
        // The hint starts hidden.
        level.OnBoarding = global::Build.Label("OnBoarding", canvas, "Draw a slope under the ball to roll it to the right. Keep it moving!", 0, 300, 900, 100).gameObject;
        level.OnBoarding.SetActive(false);

        GameObject highScore = global::Build.Obj("HighScore", root);
        HighScoreController hc = Levels.Add<HighScoreController>(highScore);
        Levels.Add<HighScoreComms>(highScore).serverUrl = Environment.GetEnvironmentVariable("HIGHSCORE_URL") is string url && url != "" ? url : "http://127.0.0.1:5080";

        GameObject popUp = global::Build.Image("NewGlobalHighScorePopUp", canvas, 0, 300, 900, 500).gameObject;
        global::Build.Label("Title", popUp.transform, "New global high score! Your name:", 0, 170, 800, 60);
        RectTransform field = global::Build.Image("NameField", popUp.transform, 0, 40, 500, 80).rectTransform;
        hc.nameField = field.gameObject.AddComponent<InputField>();
        // The listeners run in order: the score is sent, then the pop-up hides. The button starts
        // disabled.
        hc.submitButton = global::Build.Button("SubmitButton", popUp.transform, "Submit", 0, -120, hc.SendScore, () => popUp.SetActive(false));
        hc.submitButton.interactable = false;
        score.NewGlobalHighScorePopUp = popUp;
        popUp.SetActive(false);

        hc.topListButton = global::Build.Button("TopListButton", canvas, "Top list", -380, 600, hc.ToggleHighScores).gameObject;
        hc.topListButton.SetActive(false);
        hc.ScoresBG = global::Build.Image("ScoresBG", canvas, 0, 0, 900, 1200).gameObject;
        global::Build.Label("Title", hc.ScoresBG.transform, "Top list", 0, 550, 800, 60);
        hc.TopParent = global::Build.UI("TopParent", hc.ScoresBG.transform, 0, 0, 800, 1000).gameObject;
        hc.ScoresBG.SetActive(false);

        // The top-list row is an 800 × 80 asset, so it is in no scene. Its labels sit at x = -330,
        // -100 and 200, and the 60-wide character icon at 340 stays inside the row's ±400 edge.
        RectTransform top = global::Build.UI("TopPlayer", null, 0, 0, 800, 80);
        Engine.MakeAsset(top.gameObject);
        foreach (var (name, x) in new[] { ("Position", -330f), ("Name", -100f), ("Score", 200f) }) global::Build.Label(name, top, "", x, 0);
        global::Build.Image("Character", top, 340, 0, 60, 60).raycastTarget = false;
        hc.TopPlayerPrefab = top.gameObject;
        // Fourteen blank sprites, so index i holds "Character" + (i + 1), e.g. 0 → Character1.
        hc.characterImages = new Sprite[14];
        for (int i = 0; i < 14; i++) hc.characterImages[i] = global::Build.Blank("Character" + (i + 1));
    }

    /// <summary>A prop prefab: one collider (its name holds "Gravity" for the zones) standing on its origin.</summary>
    static GameObject Prop(string name, float w, float h, float y, bool trigger)
    {
        GameObject prop = global::Build.Prefab(name + "Prop");
        prop.AddComponent<SpriteRenderer>().sprite = global::Build.Blank(name);
        // When h is 0, w is the circle's radius. The offset raises the collider's centre by y, so
        // a box with h = 2y stands on the origin: Solid (2 high, centre 1) spans 0 to 2. Hanger
        // spans 4 to 7 and floats above the ground.
        if (h == 0) Levels.Circle(prop, w, trigger, y); else Levels.Box(prop, w, h, trigger, y);
        if (name == "NoGravity") prop.AddComponent<NoGravityZone>();
        if (name == "FlipGravity") prop.AddComponent<GravityFlipZone>();
        if (name == "Spike") { prop.tag = "Hazard"; prop.AddComponent<HazardBehaviour>(); }
        // Bounciness 1 makes a ball leave the bouncer at the speed it hit it.
        if (name == "Bouncer") prop.GetComponent<Collider2D>().sharedMaterial = new PhysicsMaterial2D { name = "Bouncy", bounciness = 1 };
        return prop;
    }
}
