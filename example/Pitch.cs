// The match scene, built in code as the Unity inspector would have wired it (engine scenes are not written as files).
// The pitch runs along z: the local team defends the goal at -z, the visitors the goal at +z. Art is blank placeholders.
using UnityEngine;

public static class Pitch
{
    /// <summary>
    /// Half sizes of a pitch centred on the origin, 50 long along z by 34 wide along x. Goals,
    /// walls and keepers are all placed from these two values.
    /// </summary>
    public const float HALF_LENGTH = 25f;
    public const float HALF_WIDTH = 17f;
    /// <summary>
    /// Order matters: Shields builds one sprite per name at the same index, so a team's place here
    /// is its shield's index.
    /// </summary>
    public static readonly string[] TEAMS = { "Argentina", "Brazil", "Spain", "Italy", "France", "Germany", "England", "Uruguay", "Mexico", "Portugal" };

    /// <summary>
    /// Engine.Clear runs first, so each call throws away the previous scene and the PlayerPrefs
    /// too. Team choices must therefore be stored after Build. The returned CoreGame is the one on
    /// the camera.
    /// </summary>
    public static CoreGame Build(CoreGame.LevelOfDifficulty difficulty)
    {
        Engine.Clear();

        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        // With HALF_LENGTH 25 the camera sits at z = -40, 18 up, behind the local goal, tilted 30
        // degrees down toward the pitch.
        camera.transform.position = new Vector3(0f, 18f, -HALF_LENGTH - 15f);
        camera.transform.rotation = Quaternion.Euler(30f, 0f, 0f);
        camera.AddComponent<Camera>();
        CoreGame coreGame = camera.AddComponent<CoreGame>();
        coreGame.difficulty = difficulty;

        GameObject ballObject = new GameObject("Ball") { tag = "Ball" };
        // The height equals the collider radius, so the ball rests on the ground. CoreGame takes
        // this position as the centre spot, and Ball keeps its y as the dribbling height.
        ballObject.transform.position = new Vector3(0f, 0.11f, 0f);
        Ball ball = ballObject.AddComponent<Ball>();
        ballObject.AddComponent<Rigidbody>().mass = 10f;
        ballObject.AddComponent<SphereCollider>().radius = 0.11f;

        Transform centre = new GameObject("Centro campo").transform;

        // Goals are built before the teams because each team is given the transform of the goal it
        // attacks.
        Goal localGoal = AddGoal("Local goal", -1f, coreGame);
        Goal visitGoal = AddGoal("Visit goal", 1f, coreGame);

        AddTeam("PlayerTeam1", -1f, visitGoal.transform);
        AddTeam("OponentTeam", 1f, localGoal.transform);

        localGoal.goalKeeper = AddGoalKeeper("GoalKeeper", -1f, ball, coreGame, centre);
        visitGoal.goalKeeper = AddGoalKeeper("GoalKeeper_Opponent", 1f, ball, coreGame, centre);

        // Side walls at x = ±17.5 are 56 long (2 × 25 + 6) and reach past the end walls at z =
        // ±27.5, which span the 34 width, so the corners close. Both lie beyond the goal triggers,
        // which end at z = ±26.
        AddWall(new Vector3(-HALF_WIDTH - 0.5f, 1.5f, 0f), new Vector3(1f, 3f, 2f * HALF_LENGTH + 6f));
        AddWall(new Vector3(HALF_WIDTH + 0.5f, 1.5f, 0f), new Vector3(1f, 3f, 2f * HALF_LENGTH + 6f));
        AddWall(new Vector3(0f, 1.5f, -HALF_LENGTH - 2.5f), new Vector3(2f * HALF_WIDTH, 3f, 1f));
        AddWall(new Vector3(0f, 1.5f, HALF_LENGTH + 2.5f), new Vector3(2f * HALF_WIDTH, 3f, 1f));

        // Each shield object gets its own array from Shields and starts on the sprite named
        // Shield.
        AddShield("Local shield").AddComponent<AskLocalShield>().shields = Shields();
        AddShield("Visit shield").AddComponent<AskVisitShield>().shields = Shields();
        return coreGame;
    }

    // A trigger box just behind the goal line (side -1: the local goal), facing the pitch
    static Goal AddGoal(string name, float side, CoreGame coreGame)
    {
        GameObject net = new GameObject(name);
        // z = side × 25.5 puts the 1-deep box between 25 and 26 at either end, just past the line.
        // y = 1.22 is half the 2.44 height, so the box stands on the ground.
        net.transform.position = new Vector3(0f, 1.22f, side * (HALF_LENGTH + 0.5f));
        net.transform.rotation = Quaternion.Euler(0f, side < 0f ? 0f : 180f, 0f);
        BoxCollider box = net.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(7.3f, 2.44f, 1f);
        AudioSource audio = net.AddComponent<AudioSource>();
        Goal goal = net.AddComponent<Goal>();
        // One clip object is shared by the audio source and the Goal component.
        goal.goal_sound = audio.clip = new AudioClip("goal");
        goal.ingame = coreGame;
        return goal;
    }

    // A defender, a middler and an attacker in the own half (side -1: the local half)
    static void AddTeam(string tag, float side, Transform attackedGoal)
    {
        // For side -1 this gives defender (0, 0, -15), middler (-6, 0, -8) and attacker (6, 0,
        // -3). Side 1 mirrors all three through the centre, so each team's attacker starts nearest
        // the centre spot.
        AddPlayer(tag, Player.TypePlayer.DEFENDER, new Vector3(0f, 0f, side * 15f), attackedGoal);
        AddPlayer(tag, Player.TypePlayer.MIDDLER, new Vector3(side * 6f, 0f, side * 8f), attackedGoal);
        AddPlayer(tag, Player.TypePlayer.ATTACKER, new Vector3(-side * 6f, 0f, side * 3f), attackedGoal);
    }

    static void AddPlayer(string tag, Player.TypePlayer type, Vector3 position, Transform attackedGoal)
    {
        GameObject body = AddBody(tag + " " + type, tag, position);
        Player player = body.AddComponent<Player>();
        player.Name = body.name;
        player.type = type;
        player.Speed = 1f;
        player.goalPosition = attackedGoal;
        player.skid = new AudioClip("skid");
        player.pass_sound = new AudioClip("pass");
        player.barTexture = new Texture("bar");
        player.barStaminaTexture = new Texture("stamina bar");
    }

    static GameObject AddGoalKeeper(string tag, float side, Ball ball, CoreGame coreGame, Transform centre)
    {
        // Keepers stand 1.5 inside their goal line, at z = ±23.5.
        GameObject body = AddBody(tag, tag, new Vector3(0f, 0f, side * (HALF_LENGTH - 1.5f)));
        GoalKeeper goalKeeper = body.AddComponent<GoalKeeper>();
        goalKeeper.Name = tag;
        goalKeeper.Ball = ball;
        goalKeeper.coreGame = coreGame;
        goalKeeper.centro_campo = centre;
        goalKeeper.kick = new AudioClip("kick");
        goalKeeper.hitGround = new AudioClip("hit ground");

        // The trigger sits 3 ahead of the keeper along its facing. For the local keeper, facing
        // +z, the 4-deep box spans z -22.5 to -18.5 and is 9 wide.
        GameObject jumper = AddChild(body.transform, "Jumper", new Vector3(0f, 1.2f, 3f)).gameObject;
        BoxCollider area = jumper.AddComponent<BoxCollider>();
        area.isTrigger = true;
        area.size = new Vector3(9f, 2.4f, 4f);
        jumper.AddComponent<GoalKeeperJumper>();
        return body;
    }

    // Body shared by players and keepers: capsule, kinematic body, animation, audio, dust and bones
    static GameObject AddBody(string name, string tag, Vector3 position)
    {
        GameObject body = new GameObject(name) { tag = tag };
        body.transform.position = position;
        // Every body starts facing the origin, and that facing is what AddChild offsets turn with.
        body.transform.LookAt(new Vector3(0f, 0f, 0f));
        CapsuleCollider capsule = body.AddComponent<CapsuleCollider>();
        capsule.center = new Vector3(0f, 0.9f, 0f);
        capsule.radius = 0.4f;
        capsule.height = 1.8f;
        // The body is kinematic, so physics does not push it and only scripts move it.
        body.AddComponent<Rigidbody>().isKinematic = true;
        body.AddComponent<Animation>();
        body.AddComponent<AudioSource>();
        AddChild(body.transform, "Dust", Vector3.zero).gameObject.AddComponent<ParticleSystem>();
        Transform hips = AddChild(body.transform, "Bip001", new Vector3(0f, 1f, 0f));
        AddChild(hips, "Bip001 Head", new Vector3(0f, 0.7f, 0f));
        AddChild(hips, "Bip001 R Hand", new Vector3(0.3f, 0.3f, 0.3f));
        return body;
    }

    static Transform AddChild(Transform parent, string name, Vector3 localPosition)
    {
        Transform child = new GameObject(name).transform;
        child.parent = parent;
        // The offset is taken in the parent's frame, so it turns with the parent's rotation, and
        // the child then copies that rotation.
        child.position = parent.TransformPoint(localPosition);
        child.rotation = parent.rotation;
        return child;
    }

    static void AddWall(Vector3 position, Vector3 size)
    {
        GameObject wall = new GameObject("Wall") { tag = "Scenary" };
        wall.transform.position = position;
        wall.AddComponent<BoxCollider>().size = size;
    }

    static GameObject AddShield(string name)
    {
        GameObject shield = new GameObject(name);
        shield.AddComponent<SpriteRenderer>().sprite = new Sprite("Shield");
        return shield;
    }

    static Sprite[] Shields()
    {
        // A fresh array is built on each call, so the two shield components never share one.
        Sprite[] shields = new Sprite[TEAMS.Length];
        for (int i = 0; i < TEAMS.Length; i++)
            shields[i] = new Sprite(TEAMS[i]);
        return shields;
    }
}
