using UnityEngine;

public class Ball : MonoBehaviour
{
    #region Variables
    // Jugador (o portero) que lleva la pelota
    public GameObject owner;
    // Jugador controlado por el usuario
    public GameObject inputPlayer;
    // Jugador controlado cuando se pulsó el botón de tiro
    public GameObject playerPressing;

    // Pase en curso y jugador que lo espera
    public bool isPassing;
    public Transform passingDest;

    // Entrada del usuario en este frame
    public float fHorizontal;
    public float fVertical;
    public bool bPassButton;
    public float timeShootButtonPressed;

    // Botones en pantalla: los activa el control táctil y el player los limpia al usarlos
    public bool pressiPhonePassButton;
    public bool pressiPhoneShootButton;
    public bool pressiPhoneShootButtonEnded;

    // Distancia de la pelota a los pies del jugador que la conduce
    public const float DISTANCE_TO_FEET = 0.45f;

    private bool shootButtonWasPressed;
    private float altura;
    private CoreGame coreGame;
    private GameObject[] players;
    private GameObject[] oponents;
    #endregion

    void Start()
    {
        altura = transform.position.y;
        coreGame = FindObjectOfType(typeof(CoreGame)) as CoreGame;
        players = GameObject.FindGameObjectsWithTag("PlayerTeam1");
        oponents = GameObject.FindGameObjectsWithTag("OponentTeam");
    }

    void Update()
    {
        ReadInput();

        // Conducción: la pelota va a los pies del jugador de campo que la lleva (el portero la coloca él mismo)
        if (owner && owner.GetComponent<Player>() != null)
        {
            Vector3 feet = owner.transform.position + owner.transform.forward * DISTANCE_TO_FEET;
            transform.position = new Vector3(feet.x, altura, feet.z);
            rigidbody.velocity = Vector3.zero;
        }

        if (coreGame.GetState() == CoreGame.InGameState.PLAYING)
        {
            // Durante un pase el controlado es el que lo espera
            if (!isPassing)
            {
                SelectInputPlayer();
            }

            if (!owner || owner.tag == "PlayerTeam1")
            {
                SelectOponentToSteal();
            }
        }
    }

    // Z pasa, X tira: el tiempo pulsado carga la barra de tiro
    void ReadInput()
    {
        fHorizontal = Input.GetAxis("Horizontal");
        fVertical = Input.GetAxis("Vertical");
        bPassButton = Input.GetKeyDown(KeyCode.Z) || pressiPhonePassButton;

        bool shootButton = Input.GetKey(KeyCode.X) || pressiPhoneShootButton;
        if (shootButton && !shootButtonWasPressed)
        {
            timeShootButtonPressed = 0f;
            pressiPhoneShootButtonEnded = false;
            playerPressing = inputPlayer;
        }
        else if (shootButton)
        {
            timeShootButtonPressed += Time.deltaTime;
        }
        else if (shootButtonWasPressed)
        {
            pressiPhoneShootButtonEnded = true;
        }
        shootButtonWasPressed = shootButton;
    }

    // El jugador del Team1 más cercano a la pelota pasa a ser el controlado
    void SelectInputPlayer()
    {
        GameObject nearest = NearestSelectable(players, false);
        if (!nearest)
        {
            return;
        }

        inputPlayer = nearest;
        Player player = nearest.GetComponent<Player>();
        Player.Player_State state = player.GetState();
        if (!IsBusy(player) && state != Player.Player_State.WAITING_FOR_PASS && state != Player.Player_State.CONTROLLING)
        {
            player.SetState(Player.Player_State.CONTROLLING);
        }
    }

    // El oponente libre más cercano va a robar la pelota; los demás vuelven a su sitio
    void SelectOponentToSteal()
    {
        GameObject stealer = NearestSelectable(oponents, true);
        foreach (GameObject oponent in oponents)
        {
            Player player = oponent.GetComponent<Player>();
            Player.Player_State state = player.GetState();
            if (oponent == stealer)
            {
                if (state != Player.Player_State.STOLE_BALL)
                {
                    player.SetState(Player.Player_State.STOLE_BALL);
                }
            }
            else if (state == Player.Player_State.STOLE_BALL || state == Player.Player_State.OPONENT_ATTACK)
            {
                player.SetState(Player.Player_State.MOVE_AUTOMATIC);
            }
        }
    }

    GameObject NearestSelectable(GameObject[] team, bool onlyFree)
    {
        GameObject nearest = null;
        float distance = float.MaxValue;
        foreach (GameObject candidate in team)
        {
            Player player = candidate.GetComponent<Player>();
            if (player.temporallyUnselectable || (onlyFree && IsBusy(player)))
            {
                continue;
            }

            float dist = (candidate.transform.position - transform.position).magnitude;
            if (dist < distance)
            {
                distance = dist;
                nearest = candidate;
            }
        }
        return nearest;
    }

    // Pasando, tirando o haciendo una entrada
    static bool IsBusy(Player player)
    {
        Player.Player_State state = player.GetState();
        return state == Player.Player_State.PASSING || state == Player.Player_State.SHOOTING || state == Player.Player_State.TACKLE;
    }
}
