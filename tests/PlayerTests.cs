/*
 * Checks home players under keyboard control and the opponents' play: kick-off, dribbling,
 * passing, charged shots, tackles, the selection timer, stealing, difficulty and stamina. Most
 * cases Place a home player 0.5 m behind Match.Play's loose ball, facing +z. Within a few frames
 * that player holds the ball and, being nearest, becomes ball.inputPlayer. Keys are then held
 * through Run.
 */
using UnityEngine;
using Xunit;

public class PlayerTests : Match
{
    [Fact]
    public void KickOffWaitsForThePassKeyThenTheBallLeaves()
    {
        Build();
        Run(50);
        Player kicker = ball.owner.GetComponent<Player>();
        Assert.Equal("PlayerTeam1", kicker.tag);
        Assert.Equal(Player.Player_State.KICK_OFFER, kicker.GetState());
        Assert.Equal(CoreGame.InGameState.KICK_OFF, coreGame.GetState());

        // One frame with Z after frames without it is a press for the stub's GetKeyDown, which
        // Ball reads as the pass button; PLAYING is expected on that same frame.
        Run(1, KeyCode.Z);
        Assert.Equal(CoreGame.InGameState.PLAYING, coreGame.GetState());
        Run(30);
        Assert.Null(ball.owner);
        Assert.True(ball.transform.position.z > 2f);
    }

    [Fact]
    public void UpDribblesTowardTheVisitorsGoalAndTheTeamMovesUp()
    {
        Play(new Vector3(-10f, 0.11f, -11.5f));
        Player middler = Place(Find("PlayerTeam1", Player.TypePlayer.MIDDLER), new Vector3(-10f, 0f, -12f));
        Player attacker = Find("PlayerTeam1", Player.TypePlayer.ATTACKER);
        Run(5);
        Assert.Same(middler.gameObject, ball.owner);
        Assert.Same(middler.gameObject, ball.inputPlayer);

        // UpArrow gives a Vertical axis of 1. After 50 frames the middler must have moved more
        // than 2 m up from z = -12 and still have the ball.
        Run(50, KeyCode.UpArrow);
        Assert.True(middler.transform.position.z > -10f);
        Assert.Same(middler.gameObject, ball.owner);
        Assert.True((ball.transform.position - middler.transform.position).magnitude < 0.6f);
        Assert.True(attacker.initialPosition.z > middler.transform.position.z + 3f);

        // A teammate beside the ball runs on instead of turning on the spot
        Play(new Vector3(-10f, 0.11f, -11.5f));
        Place(Find("PlayerTeam1", Player.TypePlayer.MIDDLER), new Vector3(-10f, 0f, -12f));
        // The defender is about 1.58 m from the ball (1.5 m across, 0.5 m along z), against the
        // middler's 0.5 m. So the middler takes the ball and is the one selected, while the
        // defender is expected to move more than 1 m in 42 frames.
        Player defender = Place(Find("PlayerTeam1", Player.TypePlayer.DEFENDER), new Vector3(-11.5f, 0f, -11f));
        Run(42);
        Assert.True((defender.transform.position - new Vector3(-11.5f, 0f, -11f)).magnitude > 1f);
    }

    [Fact]
    public void PassSendsTheBallToTheTeammateInFrontWhoWaitsAndIsControlled()
    {
        Play(new Vector3(-10f, 0.11f, -11.5f));
        Player middler = Place(Find("PlayerTeam1", Player.TypePlayer.MIDDLER), new Vector3(-10f, 0f, -12f));
        // The attacker stands 8 m ahead along +z and 2 m to the side, so the pass should go
        // forward to it at more than 5 m/s along z.
        Player attacker = Place(Find("PlayerTeam1", Player.TypePlayer.ATTACKER), new Vector3(-8f, 0f, -4f));
        Run(5);

        Run(1, KeyCode.Z);
        Assert.Equal(Player.Player_State.PASSING, middler.GetState());
        Run(15);
        Assert.Null(ball.owner);
        Assert.Equal(Player.Player_State.WAITING_FOR_PASS, attacker.GetState());
        Assert.Same(attacker.gameObject, ball.inputPlayer);
        Assert.True(ball.rigidbody.velocity.z > 5f);
    }

    [Fact]
    public void HoldingShootFillsTheBarAndReleasingShootsForward()
    {
        Play(new Vector3(-10f, 0.11f, -11.5f));
        Player middler = Place(Find("PlayerTeam1", Player.TypePlayer.MIDDLER), new Vector3(-10f, 0f, -12f));
        Run(5);

        // Holding X for 20 frames keeps Ball's timeShootButtonPressed growing; the shot bar drawn
        // must then be more than 32 pixels wide.
        Run(20, KeyCode.X);
        Assert.Contains(GUI.drawn, d => d.texture == middler.barTexture && d.rect.width > 32);
        Run(1);
        Assert.Equal(Player.Player_State.SHOOTING, middler.GetState());
        Assert.True(middler.animation.IsPlaying("shoot2"));
        Run(25);
        Vector3 v = ball.rigidbody.velocity;
        float speed = new Vector3(v.x, 0f, v.z).magnitude;
        Assert.Null(ball.owner);
        Assert.InRange(speed, 10f, 25f);
        Assert.True(v.z > 0f);
    }

    [Fact]
    public void PassKeyWithoutTheBallTacklesAndKnocksTheOpponentsBallAway()
    {
        Play(new Vector3(0f, 0.11f, -7.55f));
        Player defender = Place(Find("PlayerTeam1", Player.TypePlayer.DEFENDER), new Vector3(0f, 0f, -10f));
        Player oponent = Find("OponentTeam", Player.TypePlayer.ATTACKER);
        // Facing 180° at z = -7.1, the opponent's feet point is -7.1 - 0.45 = -7.55, exactly where
        // the ball lies, so it should own the ball within two frames.
        oponent.transform.position = new Vector3(0f, 0f, -7.1f);
        oponent.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        Run(2);
        Assert.Same(oponent.gameObject, ball.owner);

        // Z pressed while the opponent has the ball should put the controlled defender, 2.45 m
        // behind the ball, into TACKLE at once.
        Run(1, KeyCode.Z);
        Assert.Equal(Player.Player_State.TACKLE, defender.GetState());
        bool knocked = false;
        for (int i = 0; i < 40 && !knocked; i++)
        {
            Run(1);
            knocked = ball.owner == null && ball.rigidbody.velocity.z > 2f && ball.rigidbody.velocity.y > 1f;
        }
        Assert.True(knocked);
    }

    [Fact]
    public void UnselectablePlayerCannotTakeTheBall()
    {
        Play(new Vector3(-10f, 0.11f, -11.5f));
        Player middler = Find("PlayerTeam1", Player.TypePlayer.MIDDLER);
        // Ball.NearestSelectable skips players flagged temporallyUnselectable. On a 2 s timer and
        // then placed at the ball, the middler must leave it loose for 5 frames.
        middler.timeToBeSelectable = 2f;
        Run(1);
        Place(middler, new Vector3(-10f, 0f, -12f));
        Run(5);
        Assert.Null(ball.owner);
    }

    [Fact]
    public void NearestOponentStealsThenAttacksTheLocalGoalAndPassesOrShoots()
    {
        // Ball.SelectOponentToSteal sends the nearest free opponent for the ball; from (4, 6) that
        // should be the visitors' middler within two frames.
        Play(new Vector3(4f, 0.11f, 6f));
        Player attacker = Find("OponentTeam", Player.TypePlayer.MIDDLER);
        Run(2);
        Assert.Equal(Player.Player_State.STOLE_BALL, attacker.GetState());

        bool attacked = false, released = false;
        float startZ = 0f;
        // startZ is taken on the first OPONENT_ATTACK frame. By the time the middler passes or
        // shoots, it must have run along -z toward the local goal.
        for (int i = 0; i < 800 && !released; i++)
        {
            Run(1);
            if (!attacked && attacker.GetState() == Player.Player_State.OPONENT_ATTACK)
            {
                attacked = true;
                startZ = attacker.transform.position.z;
            }
            released = attacked && (attacker.GetState() == Player.Player_State.PASSING || attacker.GetState() == Player.Player_State.SHOOTING);
        }
        Assert.True(released);
        Assert.True(attacker.transform.position.z < startZ);
    }

    [Fact]
    public void HardOponentsChaseFasterThanEasyOnes()
    {
        Assert.True(Chase(CoreGame.LevelOfDifficulty.HARD) > Chase(CoreGame.LevelOfDifficulty.EASY) + 0.5f);
    }

    float Chase(CoreGame.LevelOfDifficulty difficulty)
    {
        // Build reseeds Random with 7 on every call, so both difficulties run on the same random
        // sequence; the result is how far the chasing attacker gets in 50 frames.
        Play(new Vector3(-10f, 0.11f, 2f), difficulty);
        Player chaser = Find("OponentTeam", Player.TypePlayer.ATTACKER);
        Vector3 start = chaser.transform.position;
        Run(50);
        Assert.Equal(Player.Player_State.STOLE_BALL, chaser.GetState());
        return (chaser.transform.position - start).magnitude;
    }

    [Fact]
    public void RunningTiresAndRestingRecoversWithTheStaminaBarColours()
    {
        Play(new Vector3(-10f, 0.11f, -11.5f));
        Player middler = Place(Find("PlayerTeam1", Player.TypePlayer.MIDDLER), new Vector3(-10f, 0f, -12f));
        Run(5);
        float fresh = middler.stamina;
        Run(50, KeyCode.UpArrow);
        float tired = middler.stamina;
        Assert.True(tired < fresh);
        Run(100);
        Assert.True(middler.stamina > tired);

        // Worked widths: 0.9 * 64 = 57.6 gives 57, 0.5 gives 32, and 0.35 * 64 = 22.4 gives 22
        // pixels, drawn green, yellow and red.
        foreach (var (stamina, colour) in new[] { (0.9f, Color.green), (0.5f, Color.yellow), (0.35f, Color.red) })
        {
            middler.stamina = stamina;
            Run(1);
            // The width is checked against the stamina read after the frame, not the value set,
            // because that frame may already have changed it.
            Assert.Contains(GUI.drawn, d => d.texture == middler.barStaminaTexture && d.rect.width == (int)(middler.stamina * 64) && d.color.Equals(colour));
        }
    }
}
