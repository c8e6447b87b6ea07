/*
 * Drives whole match situations and checks the outcome: the home keeper catching and throwing a
 * rolled ball, the visitors' keeper diving or not at shots, goals that count only going in, the
 * shields taken from saved settings, and the end of the match on the clock. Each case starts from
 * a scene built by Play or Build and advances only through Run.
 */
using UnityEngine;
using Xunit;

public class MatchTests : Match
{
    [Fact]
    public void KeeperCatchesARolledBallThrowsItToAWaitingTeammateAndGoesBack()
    {
        Play(new Vector3(0f, 0.11f, -19f));
        GoalKeeper keeper = Keeper("GoalKeeper");
        Vector3 spot = keeper.initial_Position;
        // The local goal lies toward -z, so 5 m/s along -z from z = -19 rolls the ownerless ball
        // straight at the home keeper.
        ball.rigidbody.velocity = new Vector3(0f, 0f, -5f);

        bool caught = false, thrown = false, waiting = false;
        for (int i = 0; i < 800 && !(thrown && keeper.GetState() == GoalKeeper.GoalKeeper_State.RESTING); i++)
        {
            Run(1);
            caught |= keeper.GetState() == GoalKeeper.GoalKeeper_State.GET_BALL_DOWN;
            // The throw is the first PASS_HAND frame after a catch in which the ball's rigidbody
            // is no longer kinematic, and the waiting teammate is checked on that single frame.
            if (!thrown && caught && keeper.GetState() == GoalKeeper.GoalKeeper_State.PASS_HAND && !ball.rigidbody.isKinematic)
            {
                thrown = true;
                waiting = System.Array.Exists(GameObject.FindGameObjectsWithTag("PlayerTeam1"), p => p.GetComponent<Player>().GetState() == Player.Player_State.WAITING_FOR_PASS);
            }
        }
        Assert.True(caught);
        Assert.True(thrown);
        Assert.True(waiting);
        Assert.Equal(GoalKeeper.GoalKeeper_State.RESTING, keeper.GetState());
        Assert.True((keeper.transform.position - spot).magnitude < 0.6f);
    }

    [Fact]
    public void FastShotBesideTheKeeperMakesItDiveButASlowOneDoesNot()
    {
        // Shot puts the ball 2.5 m to one side at z = 14. At 20 m/s, a ground ball and a ball at
        // 1.8 m rising at 3 m/s should draw different dives. At 6 m/s, no dive is expected within
        // the 80 frames.
        Assert.Equal(GoalKeeper.GoalKeeper_State.JUMP_LEFT_RASO, Shot(20f, 0.11f, 0f));
        Assert.Equal(GoalKeeper.GoalKeeper_State.JUMP_LEFT, Shot(20f, 1.8f, 3f));
        Assert.Null(Shot(6f, 0.11f, 0f));
    }

    // The first dive of the visitors' keeper at a shot toward its goal, 2.5 m to its left
    GoalKeeper.GoalKeeper_State? Shot(float speed, float height, float rise)
    {
        Play(new Vector3(2.5f, height, 14f));
        GoalKeeper keeper = Keeper("GoalKeeper_Opponent");
        ball.rigidbody.velocity = new Vector3(0f, rise, speed);
        for (int i = 0; i < 80; i++)
        {
            Run(1);
            if (coreGame.CheckIfGKisFlying(keeper)) return keeper.GetState();
        }
        return null;
    }

    [Fact]
    public void BallInTheVisitorsGoalScoresThenTheVisitorsKickOff()
    {
        Play(new Vector3(3f, 0.5f, 24.2f));
        // From z = 24.2 at 8 m/s the ball goes into the visitors' goal; the point and PRE_GOAL are
        // expected within ten frames, and GOAL after 100 more.
        ball.rigidbody.velocity = new Vector3(0f, 0f, 8f);
        Run(10);
        Assert.Equal(1, coreGame.score_local);
        Assert.Equal(CoreGame.InGameState.PRE_GOAL, coreGame.GetState());
        Run(100);
        Assert.Equal(CoreGame.InGameState.GOAL, coreGame.GetState());
        while (coreGame.GetState() == CoreGame.InGameState.GOAL) Run(1);
        Assert.Equal(CoreGame.InGameState.PLAYING, coreGame.GetState());
        Assert.Equal("OponentTeam", ball.owner.tag);
    }

    [Fact]
    public void BallLeavingTheGoalOutwardScoresNothing()
    {
        // The ball moves along -z at 5 m/s, out of the goal toward the pitch. Twenty frames of
        // that must leave the score at 0 and play running.
        Play(new Vector3(3f, 0.5f, 26.3f));
        ball.rigidbody.velocity = new Vector3(0f, 0f, -5f);
        Run(20);
        Assert.Equal(0, coreGame.score_local);
        Assert.Equal(CoreGame.InGameState.PLAYING, coreGame.GetState());
    }

    [Fact]
    public void ShieldsShowTheTeamsChosenInTheMenuOrStayDefault()
    {
        Build();
        // The settings are written after Build but before the first frame runs, and that first
        // frame is expected to show them on the shields.
        PlayerPrefs.SetString("Local", "Spain");
        PlayerPrefs.SetString("Visit", "Italy");
        Run(1);
        Assert.Equal("Spain", Shield(typeof(AskLocalShield)));
        Assert.Equal("Italy", Shield(typeof(AskVisitShield)));

        Build();
        Run(1);
        Assert.Equal("Shield", Shield(typeof(AskLocalShield)));
        Assert.Equal("Shield", Shield(typeof(AskVisitShield)));
    }

    static string Shield(System.Type asker)
    {
        return ((Component)Object.FindObjectOfType(asker)).GetComponent<SpriteRenderer>().sprite.name;
    }

    [Fact]
    public void AfterNinetySecondsTheWinnersCelebrateAndTheOthersAreSad()
    {
        Play(new Vector3(0f, 0.11f, 0f));
        coreGame.score_visiting = 1;
        // With the visitors one goal up, 90 * 50 frames stand for ninety seconds at fifty frames a
        // second. The losing local team must end SAD and the visitors CELEBRATION.
        Run(90 * 50);
        Assert.Equal(CoreGame.InGameState.FINISHED, coreGame.GetState());
        Assert.All(GameObject.FindGameObjectsWithTag("PlayerTeam1"), p => Assert.Equal(Player.Player_State.SAD, p.GetComponent<Player>().GetState()));
        Assert.All(GameObject.FindGameObjectsWithTag("OponentTeam"), p => Assert.Equal(Player.Player_State.CELEBRATION, p.GetComponent<Player>().GetState()));
    }
}
