using System.Linq;
using UnityEngine;
using Xunit;

// The scene is shared engine state: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Builds the example's scene and drives it as the engine would, frame by frame
public abstract class Match
{
    protected CoreGame coreGame;
    protected Ball ball;

    protected void Build(CoreGame.LevelOfDifficulty difficulty = CoreGame.LevelOfDifficulty.MEDIUM)
    {
        coreGame = Pitch.Build(difficulty);
        // Seeded after the scene is built, so random draws during the frames repeat on every run.
        Random.InitState(7);
        ball = (Ball)Object.FindObjectOfType(typeof(Ball));
    }

    // Kick-off by the local team, then the ball put loose at a spot
    protected void Play(Vector3 spot, CoreGame.LevelOfDifficulty difficulty = CoreGame.LevelOfDifficulty.MEDIUM)
    {
        Build(difficulty);
        // After 60 frames the kick-off waits for the pass key, one frame of Z starts play, and 50
        // more let the ball leave the kicker.
        Run(60);
        Run(1, KeyCode.Z);
        Run(50);
        // Freed and stilled before being moved, so each test starts from a loose, resting ball.
        ball.owner = null;
        ball.rigidbody.velocity = Vector3.zero;
        ball.transform.position = spot;
    }

    protected static void Run(int frames, params KeyCode[] keys)
    {
        for (int i = 0; i < frames; i++)
        {
            // Keys are replaced every frame, so keys are held for exactly these frames and the
            // next Run releases them.
            Input.held.Clear();
            Input.held.UnionWith(keys);
            Engine.Step();
        }
    }

    protected static Player Find(string tag, Player.TypePlayer type)
    {
        // Throws if the tag has no player of that type.
        return GameObject.FindGameObjectsWithTag(tag).Select(o => o.GetComponent<Player>()).First(p => p.type == type);
    }

    protected static GoalKeeper Keeper(string tag)
    {
        return GameObject.FindGameObjectWithTag(tag).GetComponent<GoalKeeper>();
    }

    // The player stands at a spot facing the visitors' goal (+z)
    protected static Player Place(Player player, Vector3 spot)
    {
        player.transform.position = spot;
        player.transform.rotation = Quaternion.identity;
        return player;
    }
}
