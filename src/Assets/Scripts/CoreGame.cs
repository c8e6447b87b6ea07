/*
 * Drives the match through its states. PREPARE_KICK_OFF resets everyone and hands the ball to a
 * kicker, and KICK_OFF waits. PLAYING runs a 90 s clock that ends in the final whistle. PRE_GOAL
 * rests the players for 2 s, then GOAL sends everyone home and, 2 s later, repeats the kick-off.
 * Start finds the ball by type and the field players and keepers by tag, so all of them must be in
 * the scene before its first frame. Nothing here moves the state to PLAYING or PRE_GOAL or changes
 * the scores. Those come through SetState and the public fields, and FINISHED is final.
 */
using UnityEngine;

public class CoreGame : MonoBehaviour
{
    #region Variables
    public enum LevelOfDifficulty { EASY, MEDIUM, HARD }

    /*  ESTADOS DEL PARTIDO
        PREPARE_KICK_OFF --> Hay que colocar a todos para el saque.
        KICK_OFF --> Esperando a que el player saque.
        PLAYING --> Corre el reloj.
        PRE_GOAL --> Gol: los players se quedan mirando la pelota.
        GOAL --> Todos vuelven a su sitio antes del saque.
        FINISHED --> Partido terminado.
    */
    public enum InGameState { PREPARE_KICK_OFF, KICK_OFF, PLAYING, PRE_GOAL, GOAL, FINISHED }

    // Se elige en la escena
    public LevelOfDifficulty difficulty = LevelOfDifficulty.MEDIUM;

    // Último jugador que ha tocado la pelota
    public GameObject lastTouched;

    public int score_local;
    public int score_visiting;
    public bool scoredbylocal;
    public bool scoredbyvisiting;

    /// <summary>
    /// Shared by PRE_GOAL and GOAL. PRE_GOAL resets it on leaving, so GOAL counts its own 2 s from
    /// zero.
    /// </summary>
    public float timeToChangeState;

    // Tiempo de juego: solo corre en PLAYING
    public float timeMatch;

    /// <summary>
    /// Measured in seconds of timeMatch; at 0.02 s a frame that is about 4500 frames of PLAYING.
    /// </summary>
    const float MATCH_DURATION = 90f;
    const float TIME_TO_CHANGE_STATE = 2f;

    private InGameState state = InGameState.PREPARE_KICK_OFF;
    private Ball ball;
    private Vector3 centerSpot;
    private Player[] players;
    private GoalKeeper[] goalKeepers;
    #endregion

    public InGameState GetState() { return state; }

    // Un partido terminado ya no cambia de estado
    public void SetState(InGameState _state)
    {
        if (state != InGameState.FINISHED)
        {
            state = _state;
        }
    }

    public bool CheckIfGKisFlying(GoalKeeper goalKeeper)
    {
        GoalKeeper.GoalKeeper_State gkState = goalKeeper.GetState();
        return gkState == GoalKeeper.GoalKeeper_State.JUMP_LEFT || gkState == GoalKeeper.GoalKeeper_State.JUMP_RIGHT
            || gkState == GoalKeeper.GoalKeeper_State.JUMP_LEFT_RASO || gkState == GoalKeeper.GoalKeeper_State.JUMP_RIGHT_RASO;
    }

    void Start()
    {
        ball = FindObjectOfType(typeof(Ball)) as Ball;
        // The ball's position when Start runs becomes the centre spot that every kick-off and the
        // final whistle return it to.
        centerSpot = ball.transform.position;

        GameObject[] team = GameObject.FindGameObjectsWithTag("PlayerTeam1");
        GameObject[] oponents = GameObject.FindGameObjectsWithTag("OponentTeam");
        // The local team comes first, then the visitors. Keepers have their own tags and are kept
        // apart.
        players = new Player[team.Length + oponents.Length];
        for (int i = 0; i < players.Length; i++)
        {
            players[i] = (i < team.Length ? team[i] : oponents[i - team.Length]).GetComponent<Player>();
        }

        // The scene needs one object for each keeper tag.
        goalKeepers = new GoalKeeper[] {
            GameObject.FindGameObjectWithTag("GoalKeeper").GetComponent<GoalKeeper>(),
            GameObject.FindGameObjectWithTag("GoalKeeper_Opponent").GetComponent<GoalKeeper>()
        };
    }

    void Update()
    {
        // KICK_OFF and FINISHED have no case, so Update does nothing in those states.
        switch (state)
        {
            case InGameState.PREPARE_KICK_OFF:
                KickOff();
                break;

            case InGameState.PLAYING:
                foreach (Player player in players)
                {
                    if (player.GetState() == Player.Player_State.PREPARE_TO_KICK_OFF)
                        player.SetState(Player.Player_State.MOVE_AUTOMATIC);
                }

                timeMatch += Time.deltaTime;
                if (timeMatch >= MATCH_DURATION)
                {
                    FinalWhistle();
                }
                break;

            case InGameState.PRE_GOAL:
                timeToChangeState += Time.deltaTime;
                foreach (Player player in players)
                {
                    if (player.GetState() != Player.Player_State.RESTING)
                        player.SetState(Player.Player_State.RESTING);
                }

                // The test is strictly more than 2 s, so the move to GOAL comes on the first frame
                // past that time.
                if (timeToChangeState > TIME_TO_CHANGE_STATE)
                {
                    timeToChangeState = 0f;
                    foreach (Player player in players)
                        player.SetState(Player.Player_State.GO_ORIGIN);
                    foreach (GoalKeeper goalKeeper in goalKeepers)
                        goalKeeper.SetState(GoalKeeper.GoalKeeper_State.GO_ORIGIN_GOALKEEPER);
                    SetState(InGameState.GOAL);
                }
                break;

            case InGameState.GOAL:
                timeToChangeState += Time.deltaTime;
                if (timeToChangeState > TIME_TO_CHANGE_STATE)
                {
                    KickOff();
                }
                break;
        }
    }

    // Saca el equipo que ha recibido el gol (el local al empezar)
    void KickOff()
    {
        // With scoredbylocal false, as at the start, the local team kicks off.
        string team = scoredbylocal ? "OponentTeam" : "PlayerTeam1";
        PlaceBallOnCenter();

        Player kicker = null;
        foreach (Player player in players)
        {
            player.transform.position = player.initialPosition;
            player.SetState(Player.Player_State.PREPARE_TO_KICK_OFF);
            // The kicker is the team's player nearest the centre after the reset. In the Pitch
            // scene that is the attacker at (±6, 0, ±3), about 6.7 away.
            if (player.tag == team && (kicker == null || DistanceToCenter(player) < DistanceToCenter(kicker)))
                kicker = player;
        }

        // El que saca se pone detrás de la pelota mirándola
        Vector3 dir = kicker.goalPosition.position - centerSpot;
        // The direction to the attacked goal is flattened to the ground and cut to 0.45. For the
        // local kicker, whose goal is at +z, it is (0, 0, 0.45), so the kicker stands at z = -0.45
        // facing the ball.
        dir = new Vector3(dir.x, 0f, dir.z).normalized * Ball.DISTANCE_TO_FEET;
        kicker.transform.position = new Vector3(centerSpot.x - dir.x, kicker.transform.position.y, centerSpot.z - dir.z);
        kicker.transform.LookAt(new Vector3(centerSpot.x, kicker.transform.position.y, centerSpot.z));
        kicker.SetState(Player.Player_State.KICK_OFFER);
        // With the kicker as owner, Ball.Update sets the ball 0.45 ahead of its feet, which puts
        // it back on the centre spot.
        ball.owner = kicker.gameObject;

        foreach (GoalKeeper goalKeeper in goalKeepers)
        {
            goalKeeper.transform.position = goalKeeper.initial_Position;
            goalKeeper.SetState(GoalKeeper.GoalKeeper_State.RESTING);
        }

        SetState(InGameState.KICK_OFF);
    }

    // Fin del partido: celebra el equipo que ha marcado más goles
    void FinalWhistle()
    {
        PlaceBallOnCenter();
        foreach (Player player in players)
        {
            // The comparisons are strict, so on a draw both teams get SAD.
            bool won = (player.tag == "PlayerTeam1") ? (score_local > score_visiting) : (score_visiting > score_local);
            player.SetState(won ? Player.Player_State.CELEBRATION : Player.Player_State.SAD);
        }
        foreach (GoalKeeper goalKeeper in goalKeepers)
        {
            goalKeeper.SetState(GoalKeeper.GoalKeeper_State.RESTING);
        }
        SetState(InGameState.FINISHED);
    }

    // Pelota suelta y parada en el centro del campo
    void PlaceBallOnCenter()
    {
        ball.owner = null;
        ball.isPassing = false;
        ball.passingDest = null;
        // The ball is made non-kinematic and stopped, so physics moves it from rest once play
        // resumes.
        ball.rigidbody.isKinematic = false;
        ball.rigidbody.velocity = Vector3.zero;
        ball.transform.position = centerSpot;
    }

    float DistanceToCenter(Player player)
    {
        // This is the full 3D distance, height included.
        return (player.transform.position - centerSpot).magnitude;
    }
}
