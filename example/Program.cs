// The start: does the engine's part of a match. Builds the scene, runs frames of 0.02 s, holds the keys read from
// standard input ("FRAMES [KEY ...]" a line) and prints what happens until the final whistle.
using System;
using UnityEngine;

public static class Match
{
    /// <summary>
    /// This matches Engine.FIXED_FRAME of 0.02 s. It turns the frame count into printed seconds and
    /// sets the once-a-second status line.
    /// </summary>
    const int FRAMES_PER_SECOND = 50;
    static int frame;
    static CoreGame coreGame;
    static CoreGame.InGameState lastState;

    public static int Main(string[] args)
    {
        // Up to three arguments are allowed. The first, if given, must match a difficulty name
        // exactly, case included, or the program exits with 2.
        if (args.Length > 3 || (args.Length > 0 && Array.IndexOf(Enum.GetNames(typeof(CoreGame.LevelOfDifficulty)), args[0]) < 0))
        {
            Console.Error.WriteLine("usage: Match [EASY|MEDIUM|HARD] [local team] [visit team] < keys");
            return 2;
        }

        // Build clears PlayerPrefs along with the scene, so the team names are stored only after
        // it.
        coreGame = Pitch.Build(args.Length > 0 ? Enum.Parse<CoreGame.LevelOfDifficulty>(args[0]) : CoreGame.LevelOfDifficulty.MEDIUM);
        // Como los dejaría el menú del juego
        if (args.Length > 1) PlayerPrefs.SetString("Local", args[1]);
        if (args.Length > 2) PlayerPrefs.SetString("Visit", args[2]);

        lastState = coreGame.GetState();
        // One frame runs first, so every script's Awake and Start have run before the shields are
        // read.
        Step();
        Console.WriteLine("shields: local {0}, visit {1}", Shield(typeof(AskLocalShield)), Shield(typeof(AskVisitShield)));

        string line;
        for (int number = 1; (line = Console.ReadLine()) != null; number++)
        {
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            KeyCode[] keys = new KeyCode[words.Length - 1];
            // A line such as "100 Z UpArrow" holds both keys for 100 frames, and "50" alone runs
            // 50 frames with no key. A negative count or any unknown key name skips the whole
            // line. IsDefined also turns away numbers that TryParse would accept as keys.
            bool read = int.TryParse(words[0], out int frames) && frames >= 0;
            for (int i = 1; read && i < words.Length; i++)
                read = Enum.TryParse(words[i], out keys[i - 1]) && Enum.IsDefined(keys[i - 1]);
            if (!read)
            {
                Console.Error.WriteLine("line {0}: cannot read '{1}', skipped", number, line);
                continue;
            }
            // After the final whistle the remaining lines are still read and checked, but they run
            // no frames.
            for (int i = 0; i < frames && coreGame.GetState() != CoreGame.InGameState.FINISHED; i++)
                Step(keys);
        }

        // Sin más teclas: el partido sigue hasta el final; un saque local se hace con la tecla de pase
        while (coreGame.GetState() != CoreGame.InGameState.FINISHED)
            Step(coreGame.GetState() == CoreGame.InGameState.KICK_OFF && !Input.GetKey(KeyCode.Z) ? new[] { KeyCode.Z } : new KeyCode[0]);

        Console.WriteLine("final score: local {0} - {1} visit", coreGame.score_local, coreGame.score_visiting);
        foreach (string team in new[] { "PlayerTeam1", "OponentTeam" })
        {
            Console.Write(team + ":");
            foreach (GameObject player in GameObject.FindGameObjectsWithTag(team))
                Console.Write(" " + player.GetComponent<Player>().GetState());
            Console.WriteLine();
        }
        return 0;
    }

    static void Step(params KeyCode[] keys)
    {
        // Keys last exactly one Step, because the held set is replaced each frame rather than
        // added to.
        Input.held.Clear();
        Input.held.UnionWith(keys);
        Engine.Step();
        frame++;
        float time = frame / (float)FRAMES_PER_SECOND;

        // A line is printed only when the match state changes, and it shows the match clock as
        // well as the frame time.
        if (coreGame.GetState() != lastState)
        {
            lastState = coreGame.GetState();
            Console.WriteLine("{0,6:F2}s {1} local {2} - {3} visit (clock {4:F1}s)", time, lastState, coreGame.score_local, coreGame.score_visiting, coreGame.timeMatch);
        }

        // Every 50th frame, one simulated second, prints the ball and the bars drawn by the last
        // OnGUI.
        if (frame % FRAMES_PER_SECOND == 0)
        {
            Ball ball = UnityEngine.Object.FindObjectOfType(typeof(Ball)) as Ball;
            string bars = "";
            foreach (var drawn in GUI.drawn)
                bars += string.Format(" {0}:{1} {2}", drawn.texture.name, drawn.rect.width, drawn.color);
            Console.WriteLine("{0,6:F2}s ball {1} owner {2} control {3} bars{4}", time, ball.transform.position, Describe(ball.owner), Describe(ball.inputPlayer), bars);
        }
    }

    static string Describe(GameObject who)
    {
        if (!who) return "none";
        Player player = who.GetComponent<Player>();
        // Anything without a Player is taken to be a keeper.
        return who.name + " (" + (player ? player.GetState().ToString() : who.GetComponent<GoalKeeper>().GetState().ToString()) + ")";
    }

    static string Shield(Type asker)
    {
        return ((Component)UnityEngine.Object.FindObjectOfType(asker)).GetComponent<SpriteRenderer>().sprite.name;
    }
}
