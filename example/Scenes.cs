/*
 * Builds each scene and network prefab in code. Register maps scene names to builder delegates and
 * prefab names to factories that return a fresh object. The Store builder wires a Store_Script to
 * a canvas of two panels, and the Match builder assembles a camera carrying CoreGame and the HUD
 * scripts, plus the ball, keepers, goals, walls and eight players. Small helpers create plain
 * objects and named placeholder assets. Animation clips are cached in static fields that Match
 * clears first, so the players of one match share the clips built for it.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scenes and prefabs, built in code as the editor would hold them: objects, components, tags and
/// the inspector values that the game's scripts read. Art is blank: textures, sprites and clips are
/// named placeholders.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // The splash scene holds a single object carrying Splash_Script.
        Engine.RegisterScene("Splash", () => Obj("Splash").AddComponent<Splash_Script>());
        // The main menu scene is built empty.
        Engine.RegisterScene("MainMenu", () => { });
        Engine.RegisterScene("Store", Store);
        Engine.RegisterScene("Match", Match);
        // An online player is an away-tagged player at the origin, not mine, with no goal to
        // attack.
        PhotonNetwork.RegisterPrefab("Player_Online", () => Player("Player_Online", "OponentTeam", Vector3.zero, 0, false, null).gameObject);
        // The PhotonView is what Ball.Start checks before making this ball the match ball for
        // CoreGame, every Player and every Goal.
        PhotonNetwork.RegisterPrefab("Ball_Online", () => { GameObject b = Ball("Ball_Online"); b.AddComponent<PhotonView>(); return b; });
    }

    /// <summary>
    /// The parent is set before activation, and passing active false builds an object that stays
    /// hidden until a script turns it on.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent;
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Yaw turns about the vertical axis only; scripts find these objects by tag, such as "Ball",
    /// "PlayerTeam1" and "OponentTeam".
    /// </summary>
    static GameObject At(string name, Vector3 position, float yaw = 0, string tag = "Untagged")
    {
        GameObject go = Obj(name);
        go.transform.position = position;
        go.transform.rotation = Quaternion.Euler(0, yaw, 0);
        go.tag = tag;
        return go;
    }

    static Image Img(string name, Transform parent, Sprite sprite = null) { Image i = Obj(name, parent).AddComponent<Image>(); i.sprite = sprite; return i; }
    static Text Txt(string name, Transform parent, string text = "") { Text t = Obj(name, parent).AddComponent<Text>(); t.text = text; return t; }
    /// <summary>
    /// Placeholder assets carry only a name, which Program.Show prints.
    /// </summary>
    static Sprite Sp(string name) => new Sprite { name = name };
    static Texture Tx(string name) => new Texture { name = name };
    static Material Mat(string name) => new Material(Shader.Find("Standard")) { name = name };
    /// <summary>
    /// Each call adds a new root object with its own MeshRenderer.
    /// </summary>
    static Renderer Rend(string name, Material material) { Renderer r = Obj(name).AddComponent<MeshRenderer>(); r.sharedMaterial = material; return r; }
    /// <summary>
    /// A property, so each read builds five new textures, Ball_0 to Ball_4; Store and Match each
    /// get their own list.
    /// </summary>
    static Texture[] BallTextures => Enumerable.Range(0, 5).Select(i => Tx("Ball_" + i)).ToArray();
    /// <summary>
    /// Store_Script and Set_All_Settings both receive these values, so each environment lights the
    /// store and the match alike.
    /// </summary>
    static readonly Color SunDay = new Color(1, 0.96f, 0.84f), SunShine = new Color(1, 0.6f, 0.3f), SunNight = new Color(0.3f, 0.35f, 0.6f);
    static readonly Color AmbDay = new Color(0.6f, 0.7f, 0.8f), AmbShine = new Color(0.8f, 0.5f, 0.3f), AmbNight = new Color(0.1f, 0.1f, 0.2f);

    /// <summary>
    /// Panel_1 carries the team and ball controls, Panel_2 the player type, environment and stadium
    /// controls.
    /// </summary>
    static void Store()
    {
        Canvas(out Transform canvas);
        GameObject panel1 = Obj("Panel_1", canvas), panel2 = Obj("Panel_2", canvas);
        Transform p1 = panel1.transform, p2 = panel2.transform;

        GameObject stmGo = Obj("SelectTeamManager", p1);
        SelectTeamManager stm = stmGo.AddComponent<SelectTeamManager>();
        stm.T_Team_Name = Txt("Team_Name", p1);
        Obj("IAP").AddComponent<OpenIABTest>();

        Store_Script s = Obj("Store").AddComponent<Store_Script>();
        s.Ball = Rend("Store_Ball", Mat("Ball")).gameObject;
        s.Tex_Balls = BallTextures.ToList();
        // Prices line up with Tex_Balls by index, so ball 0 is free and ball 4 costs 400.
        s.Price_Balls = new[] { 0, 100, 200, 300, 400 }.ToList();
        // One price sprite per ball, named after its price: Price_0 to Price_400.
        s.S_Price_Balls = s.Price_Balls.Select(p => Sp("Price_" + p)).ToList();
        s.Lock_Ball = Obj("Lock_Ball", p1);
        s.Button_Purchase_Ball = Obj("Button_Purchase_Ball", p1);
        s.Button_Select_Ball = Obj("Button_Select_Ball", p1);
        s.Text_Price_Ball = Img("Price_Ball", p1);

        s.Text_Price_Team = Img("Price_Team", p1);
        s.Button_Purchase_Team = Obj("Button_Purchase_Team", p1);
        s.Button_Select_Team = Obj("Button_Select_Team", p1);
        s.Price_Team = 150;
        s.Lock_Team = Obj("Lock_Team", p1);
        s.S_Price_Team = Sp("Price_150");
        // The store reaches the team browser through this field.
        s.STM = stm;

        s.S_Players_Basic = Sp("Players_Basic");
        s.S_Players_Upgrade = Sp("Players_Upgrade");
        s.S_Price_Upgraded = Sp("Price_500");
        s.Im_Player_Type = Img("Player_Type", p2);
        s.Lock_Player_Type = Obj("Lock_Player_Type", p2);
        // The upgrade price and its sprite both carry 500.
        s.Upgrade_Player_Price = 500;
        s.Button_Purchase_Player_Type = Obj("Button_Purchase_Player_Type", p2);
        s.Button_Select_Player_Type = Obj("Button_Select_Player_Type", p2);
        s.Text_Price_Player_Type = Img("Price_Player_Type", p2);

        s.Text_Price_Environment = Img("Price_Environment", p2);
        s.Button_Purchase_Environment = Obj("Button_Purchase_Environment", p2);
        s.Button_Select_Environment = Obj("Button_Select_Environment", p2);
        s.Price_Environment_Sunshine = 200;
        s.Price_Environment_Night = 300;
        s.S_Price_Environment_Sunshine = Sp("Price_200");
        s.S_Price_Environment_Night = Sp("Price_300");
        s.Lock_Environment = Obj("Lock_Environment", p2);
        s.Im_Environment = Img("Environment", p2);
        s.S_Env_Day = Sp("Env_Day"); s.S_Env_Sunshine = Sp("Env_SunShine"); s.S_Env_Night = Sp("Env_Night");
        // The same three sun and ambient colours reach Set_All_Settings in the Match scene.
        s.Sun_Day = SunDay; s.Sun_SunShine = SunShine; s.Sun_Night = SunNight;
        s.Ambient_Day = AmbDay; s.Ambient_SunShine = AmbShine; s.Ambient_Night = AmbNight;
        s.Skybox_Day = Mat("Skybox_Day"); s.Skybox_SunShine = Mat("Skybox_SunShine"); s.Skybox_Night = Mat("Skybox_Night");

        s.Im_Stadium = Img("Stadium_Image", p2);
        s.S_Stadium = Enumerable.Range(0, 5).Select(i => Sp("Stadium_" + i)).ToList();
        s.Lock_Stadium = Obj("Lock_Stadium", p2);
        // The first two stadiums cost nothing; the other three cost 250, 350 and 450.
        s.Stadium_Price = new[] { 0, 0, 250, 350, 450 }.ToList();
        s.Button_Purchase_Stadium = Obj("Button_Purchase_Stadium", p2);
        s.Button_Select_Stadium = Obj("Button_Select_Stadium", p2);
        s.Text_Price_Stadium = Img("Price_Stadium", p2);
        // Built from the prices, so two sprites share the name Price_0.
        s.S_Price_Stadium = s.Stadium_Price.Select(p => Sp("Price_" + p)).ToList();
        s.R_Ground = Rend("Ground", Mat("Ground"));
        s.R_Stadium = Rend("Stadium", Mat("Stadium"));
        // Five stadium textures, aligned by index with the sprites and prices above.
        s.Tex_Stadium = Enumerable.Range(0, 5).Select(i => Tx("Stadium_" + i)).ToList();
        s.Sun = Obj("Sun").AddComponent<Light>();

        s.Im_Panel = Img("Panel_Toggle", canvas);
        s.S_Panel_1 = Sp("Panel_1"); s.S_Panel_2 = Sp("Panel_2");
        s.Panel_1 = panel1; s.Panel_2 = panel2;
        s.S_Selected = Sp("Selected");
        s.S_Blank = Sp("Blank");
        s.T_Money = Txt("Money", canvas);
        s.Button_Purchase_All = Obj("Button_Purchase_All", canvas);
        Obj("Button_Remove_Ads", canvas);
        // The loading screen starts hidden.
        s.Loading_Screen = Obj("Loading_Screen", canvas, false);
    }

    /// <summary>
    /// A plain root object named Canvas that the UI objects hang under.
    /// </summary>
    static void Canvas(out Transform canvas) => canvas = Obj("Canvas").transform;

    /// <summary>
    /// Each entry holds a clip name, its length in seconds and whether it loops.
    /// </summary>
    static readonly (string name, float length, bool loop)[] PlayerClips = {
        ("rest", 1, true), ("walk", 1, true), ("running", 0.8f, true), ("runtired", 0.8f, true), ("tired", 1, true),
        ("start-run", 1, false), ("arranque_balon", 1, false), ("retroceder_bucle", 1, true), ("pass", 1, false),
        ("change-direction", 1, false), ("tackle", 1, false), ("shoot", 1, false), ("shoot2", 1.5f, false),
        ("win", 2, true), ("lose", 2, true), ("entrada", 1, false), ("alert", 1, true) };
    static readonly (string name, float length, bool loop)[] KeeperClips = {
        ("gk_rest", 1, true), ("gk_throw_up", 1.5f, false), ("gk_clear_left_up", 1.2f, false),
        ("gk_clear_left_down", 1.2f, false), ("gk_clear_right_up", 1.2f, false), ("gk_clear_right_down", 1.2f, false) };

    // Clips are assets: every player of a scene shares the same ones.
    static AnimationClip[] playerClips, keeperClips;
    /// <summary>
    /// A looping entry gets WrapMode.Loop; every other entry plays once.
    /// </summary>
    static AnimationClip[] Clips((string name, float length, bool loop)[] set) =>
        set.Select(c => new AnimationClip { name = c.name, length = c.length, wrapMode = c.loop ? WrapMode.Loop : WrapMode.Once }).ToArray();
    /// <summary>
    /// Each clip is added under its own name, which Play and CrossFade calls use to find it.
    /// </summary>
    static void Animate(GameObject go, AnimationClip[] clips)
    {
        Animation a = go.AddComponent<Animation>();
        foreach (AnimationClip c in clips) a.AddClip(c, c.name);
    }

    static GameObject Ball(string name)
    {
        // Starting 0.2 up, its own radius, rests the ball on the ground at the centre spot.
        GameObject b = At(name, new Vector3(0, 0.2f, 0), 0, "Ball");
        b.AddComponent<SphereCollider>().radius = 0.2f;
        Rigidbody body = b.AddComponent<Rigidbody>();
        body.drag = 0.6f; body.mass = 5;
        b.AddComponent<MeshRenderer>().sharedMaterial = Mat("Ball");
        // The method here is also named Ball, so the component type needs global:: to be reached.
        b.AddComponent<global::Ball>();
        return b;
    }

    static Player Player(string name, string tag, Vector3 position, float yaw, bool mine, Transform goal)
    {
        // Clips are built on the first player of a scene and reused by every later one.
        if (playerClips == null) playerClips = Clips(PlayerClips);
        GameObject go = At(name, position, yaw, tag);
        CapsuleCollider capsule = go.AddComponent<CapsuleCollider>();
        capsule.radius = 0.4f; capsule.height = 1.8f; capsule.center = new Vector3(0, 0.9f, 0);
        Animate(go, playerClips);
        go.AddComponent<AudioSource>();
        // Child points at head height and right-hand height.
        Obj("Bip001 Head", go.transform).transform.localPosition = new Vector3(0, 1.7f, 0);
        Obj("Bip001 R Hand", go.transform).transform.localPosition = new Vector3(0.3f, 1.0f, 0);
        // Index 1, the Shirt material, is the one Program.Show prints as the kit colour.
        Obj("Mesh", go.transform).AddComponent<SkinnedMeshRenderer>().materials = new[] { Mat("Body"), Mat("Shirt") };
        Obj("Smoke", go.transform).AddComponent<ParticleSystem>();
        Player p = go.AddComponent<Player>();
        // goal is the goal this player attacks.
        p.Speed = 1; p.IsMyPlayer = mine; p.goalPosition = goal;
        p.barTexture = Tx("Bar"); p.barStaminaTexture = Tx("Stamina_Bar");
        return p;
    }

    /// <summary>
    /// The keeper's name and tag are the same string; GoalKeeper.ThrowToNearestMate throws to
    /// PlayerTeam1 when that tag is "GoalKeeper" and to OponentTeam otherwise.
    /// </summary>
    static GameObject Keeper(string tag, float z, float yaw)
    {
        if (keeperClips == null) keeperClips = Clips(KeeperClips);
        GameObject go = At(tag, new Vector3(0, 0, z), yaw, tag);
        CapsuleCollider capsule = go.AddComponent<CapsuleCollider>();
        capsule.radius = 0.4f; capsule.height = 1.9f; capsule.center = new Vector3(0, 0.95f, 0);
        Animate(go, keeperClips);
        go.AddComponent<GoalKeeper>();
        return go;
    }

    static Goal Goal(string tag, float z, float yaw, GameObject keeper, CoreGame core, AudioSource whistle)
    {
        // Centred 1.25 up, so the 2.5-high box reaches from the ground to the crossbar height.
        GameObject go = At(tag, new Vector3(0, 1.25f, z), yaw, tag);
        BoxCollider box = go.AddComponent<BoxCollider>();
        // A trigger box 6.5 wide and 2 deep, so the ball passes into it instead of bouncing off.
        box.isTrigger = true; box.size = new Vector3(6.5f, 2.5f, 2);
        go.AddComponent<AudioSource>();
        Goal g = go.AddComponent<global::Goal>();
        // Both whistle fields share one AudioSource.
        g.goalKeeper = keeper; g.ingame = core; g.Whistle_Goal = whistle; g.Whilstle_Start = whistle;
        return g;
    }

    static void Wall(string name, Vector3 position, Vector3 size)
    {
        // Walls are tagged Scenary and carry only a collider.
        GameObject go = At(name, position, 0, "Scenary");
        go.AddComponent<BoxCollider>().size = size;
    }

    static void Match()
    {
        // Clearing the caches makes this load build new clips instead of reusing those of an
        // earlier match.
        playerClips = keeperClips = null;
        GameObject cam = At("Main Camera", new Vector3(0, 20, 38), 0, "MainCamera");
        // Pitched 30 degrees down and turned to face towards negative z from behind the home goal.
        cam.transform.rotation = Quaternion.Euler(30, 180, 0);
        cam.AddComponent<Camera>();
        AudioSource finalAudio = cam.AddComponent<AudioSource>();
        Canvas(out Transform canvas);

        GameObject ball = Ball("Ball");
        // The home keeper stands at z 24.5 facing back down the field; the opponent keeper mirrors
        // him at -24.5.
        GameObject gk = Keeper("GoalKeeper", 24.5f, 180), gkOpp = Keeper("GoalKeeper_Opponent", -24.5f, 0);
        CoreGame core = cam.AddComponent<CoreGame>();
        AudioSource whistle = cam.AddComponent<AudioSource>();
        // Each goal sits 1.5 behind its keeper, and both share the camera's whistle.
        Goal local = Goal("GoalLocal", 26, 180, gk, core, whistle), visit = Goal("GoalVisit", -26, 0, gkOpp, core, whistle);
        // The four walls enclose x from -17 to 17 and z from -28.5 to 28.5, just behind both goals
        // at plus and minus 26.
        Wall("Wall_Left", new Vector3(-17, 1, 0), new Vector3(1, 40, 60));
        Wall("Wall_Right", new Vector3(17, 1, 0), new Vector3(1, 40, 60));
        Wall("Wall_Home", new Vector3(0, 1, -28.5f), new Vector3(34, 40, 1));
        Wall("Wall_Away", new Vector3(0, 1, 28.5f), new Vector3(34, 40, 1));

        // Striker, defender, left and right middler spots, matched by index with the roles below.
        Vector3[] spots = { new Vector3(0, 0, 3), new Vector3(0, 0, 18), new Vector3(6, 0, 10), new Vector3(-6, 0, 10) };
        string[] roles = { "Striker", "Defender", "Middler_L", "Middler_R" };
        core.playersLocal = spots.Select((p, i) => Player("Home_" + roles[i], "PlayerTeam1", p, 180, true, visit.transform)).ToArray();
        // Away players mirror the home spots through the centre: Middler_L at (6, 0, 10) becomes
        // (-6, 0, -10), and they face the other way and attack the local goal.
        core.playersVisit = spots.Select((p, i) => Player("Away_" + roles[i], "OponentTeam", new Vector3(-p.x, 0, -p.z), 0, false, local.transform)).ToArray();
        // Online placement reuses the home spots.
        core.onlinePostionPlayers = spots;
        core.Ball = ball.GetComponent<global::Ball>();
        core.center = Obj("Center").transform;
        // The same goal that every home player attacks.
        core.target_oponent_goal = visit.transform;
        core.localTeam = Mat("Local_Team"); core.visitTeam = Mat("Visit_Team");
        core.finalSound = new AudioClip { name = "Final_Whistle" };
        core.T_Score_Home = Txt("Score_Home", canvas, "0");
        core.T_Score_Away = Txt("Score_Away", canvas, "0");
        core.spriteShieldLocal = Img("Shield_Local", canvas, Sp("Shield"));
        core.spriteShieldVisit = Img("Shield_Visit", canvas, Sp("Shield"));

        ScorerTimeHUD clock = cam.AddComponent<ScorerTimeHUD>();
        // The clock text starts at 60, matching ScorerTimeHUD's default Minutes.
        clock.T_Time = Txt("Time", canvas, "60");
        core.scorerTime = clock;
        Blink_Script blink = cam.AddComponent<Blink_Script>();
        // Blinking toggles the clock text.
        blink.Target = clock.T_Time.gameObject;
        core.BS = blink;
        In_Game_UI ui = cam.AddComponent<In_Game_UI>();
        ui.Game_Controls = Obj("Game_Controls", canvas);
        // The result panels start hidden until In_Game_UI shows one.
        ui.Win_Panel = Obj("Win_Panel", canvas, false);
        ui.Draw_Panel = Obj("Draw_Panel", canvas, false);
        ui.Lose_Panel = Obj("Lose_Panel", canvas, false);
        core.IGU = ui;
        Ad_Test ads = cam.AddComponent<Ad_Test>();
        ads.Video_Prompt = Obj("Video_Prompt", canvas, false);
        core.AT = ads;

        Show_Ad cover = Obj("Show_Ad").AddComponent<Show_Ad>();
        cover.black_panel = Obj("Black_Panel", canvas, false);
        Video_Ad_Button_Blink videoButton = Obj("Video_Ad_Button_Blink").AddComponent<Video_Ad_Button_Blink>();
        videoButton.AT = ads;
        videoButton.Button_Ad = Obj("Button_Video_Ad", canvas).transform;
        // These values drive the video ad button's pulse: maximum scale 1.2, interval 0.5, speed
        // 4.
        videoButton.Max_Scale = 1.2f; videoButton.Interval = 0.5f; videoButton.Speed = 4;

        // The match applies the environment the store sold, so it receives its own copies of the
        // same colours, skyboxes, renderers and light.
        Set_All_Settings settings = Obj("Set_All_Settings").AddComponent<Set_All_Settings>();
        settings.Ball = ball;
        settings.Tex_Balls = BallTextures.ToList();
        settings.Sun_Day = SunDay; settings.Sun_SunShine = SunShine; settings.Sun_Night = SunNight;
        settings.Ambient_Day = AmbDay; settings.Ambient_SunShine = AmbShine; settings.Ambient_Night = AmbNight;
        settings.Skybox_Day = Mat("Skybox_Day"); settings.Skybox_SunShine = Mat("Skybox_SunShine"); settings.Skybox_Night = Mat("Skybox_Night");
        settings.R_Ground = Rend("Ground", Mat("Ground"));
        settings.R_Stadium = Rend("Stadium", Mat("Stadium"));
        // Four stadium textures, Stadium_1 to Stadium_4, in separate fields.
        settings.Tex_Stadium_1 = Tx("Stadium_1"); settings.Tex_Stadium_2 = Tx("Stadium_2");
        settings.Tex_Stadium_3 = Tx("Stadium_3"); settings.Tex_Stadium_4 = Tx("Stadium_4");
        settings.Sun = Obj("Sun").AddComponent<Light>();
    }
}
