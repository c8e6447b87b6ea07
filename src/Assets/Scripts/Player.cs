using UnityEngine;
using System.Collections.Generic;

public class Player : MonoBehaviour
{
    #region CONST
    /// <summary>
    /// Scale from stamina to pixel width of the stamina bar.
    /// </summary>
    const float STAMINA_DIVIDER = 64f;
    /// <summary>
    /// Below this stamina the run animation switches to its tired version.
    /// </summary>
    const float STAMINA_MIN = 0.5f;
    const float STAMINA_MAX = 1f;
    #endregion

    #region Audio STUFF
    // Sonidos del player
    public AudioClip skid;
    public AudioClip pass_sound;
    #endregion Audio STUFF


    /*  ESTADOS
     *  ~~~~~~~~~~
        CONTROLLING --> Control manual del player.
        OPONENT_ATTACK
        PASSING
        SHOOTING
        MOVE_AUTOMATIC --> Movimiento automático del player.
        ONE_STEP_BACK --> Unicamente es usado cuando el player ha echo el saque.
        STOLE_BALL --> Cuando un player esta robando la pelota al otro equipo.
        PICK_BALL
        CHANGE_DIRECTION
        SAQUE_BANDA
        SAQUE_CORNER
        TACKLE --> Recibido de algún player.
     
    */

    #region Variables
    public enum Player_State { 
        PREPARE_TO_KICK_OFF, // Preparado para saque inicial
        KICK_OFFER, // Aniciar partido
        RESTING,
        GO_ORIGIN, // Retrocede
        CONTROLLING, // Control manual del player.
        PASSING, // Pasando
        SHOOTING, // Gol
        MOVE_AUTOMATIC, // Movimiento automático del player
        ONE_STEP_BACK, // Unicamente es usado cuando el player ha hecho el saque.
        STOLE_BALL, // Cuando un player esta robando la pelota al otro equipo.
        OPONENT_ATTACK, // El oponente esta atacando nuestra portería!
        PICK_BALL, // Cogiendo la pelota
        CHANGE_DIRECTION, // Cambiando en carrera de dirección
        SAQUE_BANDA, // Sacando de banda
        SAQUE_CORNER, // Sacando en la esquina
        TACKLE, // Recibido de algún player
        WAITING_FOR_PASS, // Esperando un pase
        CELEBRATION, // Caso en el que ganes, este player celebrara la victoria con el resto de players.
        SAD // Caso en el que no pase una, los players se mostraran con cara triste!
    }
    public enum TypePlayer { DEFENDER, MIDDLER, ATTACKER }
    public string Name;
    public TypePlayer type;
    public float Speed;

    

    //Referencia a la pelota
    public Ball Ball;

    List<GameObject> players;
    List<GameObject> oponents;


    public float accelerationValue = 3f;

    // Distancia maxima en la que el player se movera 
    public float maxDistanceFromPosition = 20f;

    Vector3 actualVelocityPlayer = Vector3.zero;
    Vector3 resetPosition;

    
    Vector3 oldVelocityPlayer = Vector3.zero;

    public Vector3 initialPosition;
    Vector3 originalPosition;

    const float initialDisplacement = 20;
    [HideInInspector]
    public float timeToBeSelectable = 1f;

    float inputSteer;

    float timeToRemove = 3f;
    float timeToPass = 1.0f;
    public float stamina = STAMINA_MAX;
    private float periodTimeToFinishWaitForPass = 3f;
    private float timeToFinishWaitForPass = 1.5f;

    private float periodTimeToWaitStole = 3f;
    private float timeToWaitStole = 0f;


    public Transform goalPosition;

    public Transform headTransform;

    [HideInInspector]
    public bool temporallyUnselectable = false;

    private float randomDistanceToShoot;

    void SetRandomDistanceToShoot() { randomDistanceToShoot = Random.Range(7f, 10f); }

    public float originalCapsuleHeight;
    #endregion
    #region States
    Player_State state;
    Player_State prevState;
    public Player_State GetState() { return state; }

    public void SetState(Player_State _state) { prevState = state; state = _state; }
    void Awake()
    {
        coreGame = FindObjectOfType(typeof(CoreGame)) as CoreGame;
        Ball= FindObjectOfType(typeof(Ball)) as Ball;

        animation.Stop();
        temporallyUnselectable = false;
        // A ParticleSystem child is required. Every movement state starts or stops this smoke.
        smoke = GetComponentInChildren<ParticleSystem>();
        smoke.Stop();

        originalCapsuleHeight = GetComponent<CapsuleCollider>().height;
    }
    #endregion State

    #region Others References
    public Transform hand_bone;


    // Añadido modelo de dificultad DIFFICULTY LEVEL
    public CoreGame coreGame;

    public Texture barTexture;
    public Texture barStaminaTexture;
    int barPosition = 0;
    #endregion

    #region Animation
    Quaternion initialRotation;
    public float currentAcceleration = 0f;

    #endregion

    private ParticleSystem smoke;


    void OnCollisionStay(Collision coll)
    {
        if (coll.collider.transform.gameObject.tag == "Ball")
        {            
            // Ownership is only claimed once the selectable timer has run out. This stops the
            // passer or shooter from grabbing the ball back during the first frames after
            // releasing it.
            if (!temporallyUnselectable)
            {
                if (this.Ball)
                {
                    this.Ball.isPassing = false;
                    this.Ball.passingDest = null;                    
                }

                coreGame.lastTouched = gameObject;

                // During a tackle the ball is shoved one unit forward on every contact frame.
                if (state == Player_State.TACKLE) { this.Ball.transform.position += transform.forward; }
                Vector3 localPos = transform.InverseTransformPoint(Ball.gameObject.transform.position);

                // PlayerInteract -> W o Up (buscar donde se esta cambiando el state a WAITING_FOR_PASS)                
                if (GetState() != Player_State.WAITING_FOR_PASS)
                {
                    // The ball counts as controlled only when its centre is below 0.55 units in
                    // the player's local space. A ball in the air can still touch the capsule
                    // without being taken.
                    if (localPos.y < 0.55f)
                    {
                        coll.rigidbody.rotation = Quaternion.identity;
                        GameObject ballObject = coll.collider.transform.gameObject;
                        ballObject.GetComponent<Ball>().owner = gameObject;

                        if (gameObject.tag == "OponentTeam")
                        {
                            if (!animation.IsPlaying("tackle")) // Solo cambiaremos de estado si no estamos haciendo un tackle
                                state = Player_State.OPONENT_ATTACK;
                        }
                    }
                }
                else // Hemos tocado la pelota estando en estado WAITING_FOR_PASS, por lo que retornamos al estado anterior
                {
                    // prevState only changes through SetState. States assigned straight to state,
                    // as _eventPass does for the receiver, leave prevState at whatever the last
                    // SetState call stored.
                    SetState(prevState);
                }
            }
        }
    }

    void OnCollisionEnter(Collision coll)
    {
        // Paramos a la pelota si hemos chocado con la pelota
        if (coll.collider.transform.gameObject.tag == "Ball" && this.Ball.passingDest)
        {
            this.Ball.passingDest.GetComponent<Player>().SetState(Player_State.MOVE_AUTOMATIC);

            this.Ball.isPassing = false;
            this.Ball.passingDest = null;
        }
        //RUN
        if (coll.collider.tag == "Scenary" || coll.collider.tag == "PlayerTeam1" || coll.collider.tag == "OponentTeam")
        {
            ContactPoint contact = coll.contacts[0];
            Vector3 colNormalAntiTilt = new Vector3(contact.normal.x, 0, contact.normal.z);

            Vector3 fakeCenter = new Vector3(transform.position.x + capsuleCollider.center.x, contact.point.y, transform.position.z + capsuleCollider.center.z);
            float distToCenter = (contact.point - fakeCenter).magnitude;

            // The push-out along the horizontal contact normal applies only while moving. Example:
            // radius 0.5 with contact 0.3 from centre pushes 0.3 units, the overlap plus a 0.1
            // margin.
            if (currentAcceleration > 0f)
                transform.position += colNormalAntiTilt * (radiusCapsule - distToCenter + 0.1f);

            if (coll.collider.tag == "Scenary")
                currentAcceleration = 0;
            // Hitting scenery while carrying releases the ball, so it does not stay glued to a
            // player pinned against a wall.
            if (Ball.owner == gameObject && coll.collider.tag == "Scenary")
                Ball.owner = null;
        }
    }
    
    void SelectWalkOrRun(float result)
    {
        if(result > 0.5f)
        {
            animation.CrossFade(stamina < STAMINA_MIN ? "runtired" : "running");
        }
        else
        {
            animation.CrossFade("walk");
        }
    }


    //Busca huesos en los nodos del players
    Transform SearchHierarchyForBone(Transform current, string name)
    {
        //Si el hueso actual coincide con el buscado devuelve la posición
        if (current.name == name)
        {
            return current;
        }
        //Si no mira en cada uno de los hijos si coincide, en caso de no éxito continua la busqueda
        for (int i = 0; i < current.childCount; ++i)
        {
            Transform found = SearchHierarchyForBone(current.GetChild(i), name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    private float radiusCapsule;
    private CapsuleCollider capsuleCollider;
    private float altura;
    private float speedOfOponentAttack;
    private float speedOfOponent;
    private Vector3 dirGeneral;
    private GoalKeeper goalKeeperOponent;

    void Start()
    {
        if (GameObject.FindGameObjectWithTag("GoalKeeper_Opponent"))
            goalKeeperOponent = GameObject.FindGameObjectWithTag("GoalKeeper_Opponent").GetComponent<GoalKeeper>();

        //Difficulty LEVEL
        if (coreGame.difficulty == CoreGame.LevelOfDifficulty.EASY)
        {
            speedOfOponentAttack = 2;
            speedOfOponent = 2;
        }       
        else if (coreGame.difficulty == CoreGame.LevelOfDifficulty.MEDIUM)
        {
            speedOfOponentAttack = 5;
            speedOfOponent = 4.5f;
        }
        else if (coreGame.difficulty == CoreGame.LevelOfDifficulty.HARD)
        {
            speedOfOponentAttack = 6;
            speedOfOponent = 5.5f;
        }
        SetRandomDistanceToShoot();

        // Obtener altura del player (referente al nivel del terreno)
        altura = transform.position.y;
        // Busca los huesos de la mano derecha y cabeza en la estructura del player, usando 
        // la función que intenta encontrar los huesos en cada nodo de la estructura de jugador
        hand_bone = SearchHierarchyForBone(transform, "Bip001 R Hand");
        headTransform = SearchHierarchyForBone(transform, "Bip001 Head");
        //Buscamos el collider y obtenemos el radio
        radiusCapsule = GetComponent<CapsuleCollider>().radius;
        capsuleCollider = GetComponent<CapsuleCollider>();

        //Creamos el array de players existentes al inicio
        players = new List<GameObject>(GameObject.FindGameObjectsWithTag("PlayerTeam1"));
        oponents = new List<GameObject>(GameObject.FindGameObjectsWithTag("OponentTeam"));
        resetPosition = transform.position;

        // Both teams record spawn as the support point. Objects with any other tag keep the
        // inspector's initialPosition but get no originalPosition.
        if (gameObject.tag == "PlayerTeam1")
        {
            initialPosition = transform.position;
            originalPosition = transform.position;

        }

        if (gameObject.tag == "OponentTeam")
        {
            initialPosition = transform.position;
            originalPosition = transform.position;

        }

        // Controlará la velocidad de sus animaciones
        animation["retroceder_bucle"].speed = 1.5f;
        animation["start-run"].speed = 1f;
        animation["arranque_balon"].speed = 1f;
        animation["running"].speed = 1.2f;
        animation["pass"].speed = 2.8f;
        animation["rest"].speed = 1;
        animation["change-direction"].speed = 1.3f;
        animation["tackle"].speed = 2;

        AnimationEvent evento = new AnimationEvent();
        evento.time = 0.5f;
        evento.functionName = "_eventTackle";
        // These events call methods by name, so renaming _eventTackle, _eventShoot or _eventPass
        // stops them firing without any error. Event times are in clip seconds, before the speed
        // multipliers are applied.
        animation["tackle"].clip.AddEvent(evento);

        animation["shoot"].speed = 1.5f;
        AnimationEvent evento2 = new AnimationEvent();
        evento2.time = 0.4f;
        evento2.functionName = "_eventShoot";
        animation["shoot"].clip.AddEvent(evento2);

        animation["shoot2"].speed = 3f;
        AnimationEvent evento3 = new AnimationEvent();
        evento3.time = 1.3f;
        evento3.functionName = "_eventShoot";
        animation["shoot2"].clip.AddEvent(evento3);

        AnimationEvent evento4 = new AnimationEvent();
        // This overrides the 2.8 set above, so the pass plays at speed 2. Its event at 0.5 s fires
        // after about 0.25 s of real time.
        animation["pass"].speed = 2f;
        evento4.time = 0.5f;
        evento4.functionName = "_eventPass";
        animation["pass"].clip.AddEvent(evento4);

        animation.Play("rest");

        // Establece la rotación inicial del player a la hora de mirar a la pelota (al menos la orientación previa)
        initialRotation = transform.rotation * headTransform.rotation;
    }
    
    void _eventPass()
    {
        if (Ball.owner == this.gameObject)
        {
            gameObject.audio.clip = pass_sound;
            gameObject.audio.Play();

            Ball.owner = null;

            GameObject mejorJugador = null;
            // 1000 is a sentinel above any possible Vector3.Angle result (at most 180). If it is
            // still 1000 after the loop, nobody was in front.
            float bestAngle = 1000;

            if (this.gameObject.tag == "PlayerTeam1")
            {
                
                foreach (var player in players)
                {
                    if (player != gameObject)
                    {
                        Vector3 posicionRelativa = transform.InverseTransformPoint(player.transform.position);
                        // Angle between toPlayer and forward, get the angle.
                        float angleBetween = Vector3.Angle(transform.forward, player.transform.position - transform.position);

                        //Si el jugador esta delante y es el de menor ángulo lo asigna
                        if (posicionRelativa.z > 0 && angleBetween < bestAngle)
                        {
                            // PASA LA PELOTA AL JUGADOR (ángulo menor)
                            bestAngle = angleBetween;
                            mejorJugador = player;
                        }
                    }

                }


            }
            else
            {
                foreach (var player in oponents)
                {
                    if (player != gameObject)
                    {
                        Vector3 posicionRelativa = transform.InverseTransformPoint(player.transform.position);

                        // Get angle between the two vectors
                        float angleBetween = Vector3.Angle(transform.forward, player.transform.position - transform.position);

                        // If in front and angle
                        if (posicionRelativa.z > 0 && angleBetween < bestAngle)
                        {
                            bestAngle = angleBetween;
                            mejorJugador = player;
                        }
                    }

                }

            }


            // Si hay un jugador delante lo mira y le pasa la pelota
            if (bestAngle != 1000)
            {
                transform.LookAt(mejorJugador.transform.position);

                // pasa la pelota al jugador
                Player p = mejorJugador.GetComponent<Player>();
                // The receiver stops chasing and waits, turning toward the ball, until it touches
                // it or the wait timer expires.
                p.state = Player_State.WAITING_FOR_PASS;

                this.Ball.inputPlayer = mejorJugador;

                Vector3 vel = (mejorJugador.transform.position - Ball.transform.position).normalized;
                // Pass speed is 2.5 times the distance, clamped to 10..20. Example: 6 units gives
                // 15, so horizontal speed 10 and upward 3.75. Any distance under 4 gets the
                // minimum of 10, and anything past 8 gets 20.
                float s = (mejorJugador.transform.position - Ball.transform.position).magnitude * 2.5f;
                s = Mathf.Clamp(s, 10, 20);
                Ball.gameObject.GetComponent<Rigidbody>().velocity = new Vector3(vel.x * s / 1.5f, s / 4f, vel.z * s / 1.5f);
                Ball.rigidbody.AddTorque(new Vector3(Random.Range(-1000f, 1000f), Random.Range(-1000f, 1000f), Random.Range(-1000f, 1000f)));
                this.Ball.isPassing = true;
                this.Ball.passingDest = mejorJugador.transform;
            }
            else
            {
                // With nobody in front, the ball is kicked straight ahead at speed 10 with a small
                // lift. No receiver is marked.
                Ball.gameObject.GetComponent<Rigidbody>().velocity = new Vector3(transform.forward.x, 0.3f, transform.forward.z) * 10.0f;
                Ball.rigidbody.AddTorque(new Vector3(Random.Range(-1000f, 1000f), Random.Range(-1000f, 1000f), Random.Range(-1000f, 1000f)));
                this.Ball.isPassing = false;
                this.Ball.passingDest = null;

            }

        }
    }

    void _eventShoot()
    {
        if (Ball && Ball.owner == this.gameObject)
        {
            gameObject.audio.clip = pass_sound;
            gameObject.audio.Play();
            Ball.owner = null;

            if (gameObject.tag == "PlayerTeam1")    // Shot (Player1)
            {
                // barPosition is capped at 63 in OnGUI, so force ranges from 10 to 21 here.
                // Example: a bar of 45 gives 15. Any bar below 30 clamps to the minimum of 10.
                float force = barPosition / 3f;
                force = Mathf.Clamp(force, 10, 25);

                // Height is random between 4 and force/2, so weak shots (force 10) always rise 4
                // to 5 units.
                float height = Random.Range(4f, force / 2f);
                transform.Rotate(new Vector3(0, Random.Range(-5f, 5f), 0));
                Ball.gameObject.GetComponent<Rigidbody>().velocity = new Vector3(transform.forward.x * force, height, transform.forward.z * force);
                Ball.rigidbody.AddTorque(new Vector3(Random.Range(-1000f, 1000f), Random.Range(-1000f, 1000f), Random.Range(-1000f, 1000f)));
                // The bar is cleared after every shot, and also when the event fires without
                // possession, so charge never carries over.
                barPosition = 0;
            }// Shoot (Oponent)
            else
            {
                float force = Random.Range(10f, 25f);

                float height = Random.Range(4f, force / 2f);
                transform.Rotate(new Vector3(0, Random.Range(-5f, 5f), 0));
                Ball.gameObject.GetComponent<Rigidbody>().velocity = new Vector3(transform.forward.x * force, height, transform.forward.z * force);
                Ball.rigidbody.AddTorque(new Vector3(Random.Range(-1000f, 1000f), Random.Range(-1000f, 1000f), Random.Range(-1000f, 1000f)));
            }


        }
        else {
            if (Ball)
                barPosition = 0;
        }
    }

    void _eventTackle()
    {
        if (Ball.owner == this.gameObject)
        {

            Ball.owner = null;
            Ball.gameObject.rigidbody.AddForce(transform.forward * 25 + new Vector3(0, initialDisplacement, 0), ForceMode.Impulse);
        }
    }

    private Ray ray;

    //Realiza las teclas del player 1 y asigna los estados
    #region State Methods

    //Control del jugador en modo manual (player 1)
    void TurnControlPlayer(Vector3 target)
    {
        // The angle is quartered, so at most 45. The slowdown factor therefore never goes past
        // 0.25, and the 0.5 clamp is not reached. Example: a target straight behind cuts
        // acceleration by 25% each frame.
        float characterAngle = Vector3.Angle(target - transform.position, transform.forward) / 4f;
        //Cuando gira reduce el aceleramiento en función del angulo
        currentAcceleration *= 1f - Mathf.Clamp(characterAngle / 180f, 0f, 0.5f);

        // The turn direction comes from the target's local x sign. The turn rate is 15 times the
        // quartered angle: a target 90 degrees off turns at about 337 degrees per second.
        if (transform.InverseTransformPoint(target).x > 0)
            transform.Rotate(0, characterAngle * Time.deltaTime * 15, 0);
        else
            transform.Rotate(0, -characterAngle * Time.deltaTime * 15, 0);
    }

    //Animación de reposo

    void Reposo()
    {
        animation.CrossFade(stamina < 0.6f ? "tired" : "rest");
    }

    //Cuando el juegador movido manualmente posee el control (CASE_CONTROLLING)
    void Case_Controlling()
    {

        // IF Player Controlling! (only if he's inputPlayer)
        if (Ball.inputPlayer == gameObject)
        {
            // Si alguna tecla esta pulsada
            if (Ball.fVertical != 0 || Ball.fHorizontal != 0)
            {
                // Activa partículas 
                if (smoke.isPlaying == false)
                    smoke.Play();

                
                float result = Mathf.Sqrt(Ball.fHorizontal * Ball.fHorizontal + Ball.fVertical * Ball.fVertical);
                currentAcceleration += result * accelerationValue * Time.deltaTime;

                // Guarda la velocidad previa
                oldVelocityPlayer = actualVelocityPlayer;

                // Input is mapped onto the CoreGame transform's axes, so stick directions follow
                // that object's orientation rather than the player's.
                Vector3 cameraRight = coreGame.transform.right;
                Vector3 cameraForward = coreGame.transform.forward;

                cameraRight *= Ball.fHorizontal;
                cameraForward *= Ball.fVertical;

                // The steering target is one unit-scaled step from the player at the same height,
                // so only its direction matters.
                Vector3 newPosition = transform.position + cameraRight + cameraForward;
                newPosition.y = transform.position.y;

                TurnControlPlayer(newPosition);

                if (Ball.owner == gameObject)
                {
                    SelectWalkOrRun(currentAcceleration);
                }
                else
                {
                    SelectWalkOrRun(currentAcceleration);
                }

                // The ball carrier moves at 70% of Speed. Everyone else uses full Speed.
                if (Ball.owner && Ball.owner == gameObject)
                {
                    actualVelocityPlayer = transform.forward * 6 * Time.deltaTime * stamina * (Speed * 0.7f) * currentAcceleration;
                }
                else
                {
                    actualVelocityPlayer = transform.forward * 6 * Time.deltaTime * stamina * (Speed * 1) * currentAcceleration;
                }


                // Aplica la velocidad directamente
                transform.position += actualVelocityPlayer;

            }
            else if (currentAcceleration > 0)
            {
                // With no input the player coasts on leftover acceleration at 2 times Speed, with
                // no stamina factor, until the decay in Update reaches zero.
                actualVelocityPlayer = transform.forward * Time.deltaTime * 2 * Speed * currentAcceleration;

                transform.position += actualVelocityPlayer;
                SelectWalkOrRun(currentAcceleration);
            }
            else
            {
                Reposo();
                smoke.Stop();
            }

            // Si presionamos la tecla de pasar balón y somos los owner
            if (Ball.bPassButton && Ball.owner == gameObject)
            {
                Ball.timeShootButtonPressed = 0;
                animation.Play("pass");
                timeToBeSelectable = 2.0f;

                state = Player_State.PASSING;
                Ball.pressiPhonePassButton = false;
            }

            // Si hemos pulsado o mantenido pulsado el botón de tirar desde android y dejado de pulsar (Nos permite acumular tiempo de press)
            if (Ball.pressiPhoneShootButtonEnded && Ball.owner == gameObject && Ball.playerPressing == gameObject)
            { //Animacion de Tirar
                // The stronger shot animation is chosen once the bar passes 32, about half of its
                // 63 cap.
                animation.Play((barPosition > 32) ? ("shoot2") : ("shoot"));
                timeToBeSelectable = 2.0f;

                state = Player_State.SHOOTING;
                Ball.pressiPhoneShootButtonEnded = false;
            }

            // Tackle si no tenemos la pelota
            if (Ball.bPassButton && Ball.owner != gameObject)
            {
                gameObject.audio.clip = skid;
                gameObject.audio.Play();

                animation.Play("tackle");
                state = Player_State.TACKLE;

                Ball.pressiPhonePassButton = false;
            }
        }
        else
        {
            // Si ya no es el jugador controlado pasa a movimiento automático
            state = Player_State.MOVE_AUTOMATIC;

        }


    }

    //Comprueba alguna posición de los jugadores en el equipo esta delante
    private bool SomeoneInFront(List<GameObject> team_players)
    {
        foreach (GameObject player in team_players)
        {
            Vector3 posicionRelativa = transform.InverseTransformPoint(player.transform.position);

            if (posicionRelativa.z > 0)
            {
                return true;
            }
        }

        return false;
    }

    //Comportamiento ataque jugador oponent (CASE_OPONENT_ATTACK)
    void Case_Oponent_Attack()
    {

        if (smoke.isPlaying == false)
            smoke.Play();

        currentAcceleration += accelerationValue * Time.deltaTime;

        SelectWalkOrRun(currentAcceleration);

        TurnControlPlayer(goalPosition.position);

        if (Ball.owner && Ball.owner == gameObject)
        {
            transform.position += transform.forward * speedOfOponentAttack * Time.deltaTime * stamina * (Speed * 0.7f) * currentAcceleration;
        }
        else
        {
            transform.position += transform.forward * speedOfOponentAttack * Time.deltaTime * stamina * (Speed * 1) * currentAcceleration;
        }
        timeToPass -= Time.deltaTime;

        //Si el tiempo ha concluido, el jugador se planta y pasa el balón
        if (timeToPass < 0)
        {
            // The timer only leads to a pass when a teammate is ahead. Otherwise it is rearmed for
            // another 1 to 3 seconds and the run continues.
            if (SomeoneInFront(oponents))
            {
                timeToPass = Random.Range(1f, 3f);
                state = Player_State.PASSING;
                animation.Play("pass");
                timeToBeSelectable = 2.0f;
            }
            else
            {
                timeToPass = Random.Range(1f, 3f);
            }
        }

        //Calculamos la distancia al objetivo
        float distGoal = (goalPosition.position - transform.position).magnitude;
        Vector3 goalLocalized = transform.InverseTransformPoint(goalPosition.position);
        float angleBetween = Vector3.Angle(transform.forward, goalPosition.position - transform.position);


        // Once the player is less than 1 unit in front of the goal transform's local z, a pass is
        // forced.
        if (goalPosition.InverseTransformPoint(transform.position).z < 1f)
        {
            timeToPass = Random.Range(1f, 3f);
            animation.Play("pass");
            timeToBeSelectable = 1f;
            SetState(Player_State.PASSING);
        }//Hemos entrado dentro de los límites del area de la portería y por lo tanto pasamos el balón para que no nos peguen

        //Si la distancia al objetivo es menor que la aleatoria y esta en su campo pasamos a estado disparar
        if (distGoal < randomDistanceToShoot && goalLocalized.z > 0 && angleBetween < 20)
        {
            //Si no estamos a menos de cuatro metros porque nos pueden pegar un balonazo, pasamos a disparar
            if (goalPosition.InverseTransformPoint(transform.position).z > 4)
            {
                // The distance is re-rolled before the animation is chosen, so the choice between
                // shoot and shoot2 depends on the new value, not the one that triggered the shot.
                SetRandomDistanceToShoot();
                state = Player_State.SHOOTING;
                animation.Play((randomDistanceToShoot > 8) ? ("shoot2") : ("shoot"));
                timeToBeSelectable = 1.0f;
                temporallyUnselectable = true;
            }

        }

    }

    #endregion

    //Actualiza el movimiento después de que hayan sido ejecutadas las animaciones

    void LateUpdate()
    {
        if (Ball)
        {
            if (!Ball.owner || Ball.owner != gameObject)
            {
                GetComponent<CapsuleCollider>().height = originalCapsuleHeight;
            }

            // While a teammate has the ball, the support point follows the carrier along z only:
            // attackers 5 units ahead, middlers 2 ahead, defenders 2 behind. Tired players (0.6 or
            // less) keep their last point.
            if (Ball.owner && Ball.owner.tag == gameObject.tag)
            {
                if (stamina > 0.6f)
                {
                    if (type == TypePlayer.ATTACKER)
                    {
                        initialPosition.z = Ball.owner.transform.position.z + Ball.owner.transform.forward.z * 5;
                    }
                    if (type == TypePlayer.MIDDLER)
                    {
                        initialPosition.z = Ball.owner.transform.position.z + Ball.owner.transform.forward.z * 2;
                    }
                    if (type == TypePlayer.DEFENDER)
                    {
                        initialPosition.z = Ball.owner.transform.position.z + Ball.owner.transform.forward.z * -2;
                    }
                }
            }
            else
            {
                // When nobody on this team has the ball, the support point snaps back to the spawn
                // position.
                initialPosition = originalPosition;
            }

        }



        //Movemos la cabeza mirando hacia el objeto con la normal inicial
        if (Ball)
        {
            Vector3 localPos = transform.InverseTransformPoint(this.Ball.gameObject.transform.position);

            // Si la pelota se encuentra por delante la seguira con la mirada
            if (localPos.z > 1f && GetState() != Player_State.STOLE_BALL)
            {
                Quaternion quat = Quaternion.LookRotation((this.Ball.transform.position + new Vector3(0, 1f, 0)) - headTransform.position);
                headTransform.rotation = quat * initialRotation;
                headTransform.eulerAngles = new Vector3(headTransform.eulerAngles.x, headTransform.eulerAngles.y, -90);
            }
        }

        // Evita que el player se pueda mover en el eje Y
        transform.position = new Vector3(transform.position.x, altura, transform.position.z);

        // Asegura que el player no se movera en los otros planos!
        transform.rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);
    }

    //Vuelve a su posicion (CASE_COME_BACK - MOVE_AUTOMATIC - STOLESBALL)

    #region Logica funciones movimiento automático

    void MoveInsideLimits(float distBall)
    {


        Vector3 positionBall = Ball.transform.position;

        Vector3 dir = (positionBall - transform.position).normalized;

        // The goal point is the spawn position pushed maxDistanceFromPosition toward the ball. A
        // player therefore leans toward play but never targets more than 20 units out by default.
        Vector3 targetPosition = initialPosition + dir * maxDistanceFromPosition;
        Vector3 newPosLocalSpace = transform.InverseTransformPoint(targetPosition);

        //Si esta alejado seguimos al balón
        if (distBall > 5)
        {
            newPosLocalSpace = transform.InverseTransformPoint(targetPosition);
        }//Si al jugador le llega el balón y esta cerca, se queda parado
        else if (distBall > 2 && distBall < 5)
        {
            newPosLocalSpace = transform.InverseTransformPoint(transform.position);
            //Rebotamos
        }
        else if (distBall < 2)
        {

        }

        //Si la posición es menor que quedemos ocioso
        if (newPosLocalSpace.magnitude < 1.5f)
        {
            timeToRemove = 0;
            //Si seguimos con inercia la continuamos hasta pararnos, en caso de no llevar inercia nos relajaremos
            if (currentAcceleration > 0)
            {
                actualVelocityPlayer = transform.forward * Time.deltaTime * 2 * Speed * currentAcceleration;

                transform.position += actualVelocityPlayer;
                SelectWalkOrRun(currentAcceleration);
            }
            else
            {
                Reposo();
                smoke.Stop();
            }
        }
        else
        {
            TurnControlPlayer(transform.TransformPoint(newPosLocalSpace));
            // then move this toward where it should be (local space multiplied by a speed rather then using the normalized local vector, more realistic that way) 
            if (smoke.isPlaying == false)
                smoke.Play();

            currentAcceleration += accelerationValue * Time.deltaTime;

            SelectWalkOrRun(currentAcceleration);

            transform.position += transform.forward * 5.5f * Time.deltaTime * stamina * Speed * currentAcceleration;
        }

    }

    // Vuelve a la posición inicial
    void PlayerComeBack()
    {
        currentAcceleration += accelerationValue * Time.deltaTime;

        TurnControlPlayer(initialPosition);

        animation.Play("running");

        transform.position += transform.forward * 5.5f * Time.deltaTime * stamina * Speed * currentAcceleration;
    }

    #endregion

    //Comprueba si existen colisiones con la escenografía en un rayo determinado len
    void CheckRayCollision(float distance)
    {
        // The ray starts 0.3 units beyond the capsule's front, half a unit above its centre. Only
        // objects on the Default layer stop it.
        ray = new Ray(transform.position + capsuleCollider.center + new Vector3(0, 0.5f, 0) + transform.forward * (radiusCapsule + 0.3f), transform.forward);

        RaycastHit hitInfo;
        int layerScenary = 1 << LayerMask.NameToLayer("Default");


        // Retorna true si el Rayo ha colisionado sobre algún objeto marcado con una capa que este en esta máscara,
        // que en nuestro caso es la máscara de las interacciones de las texturas con la tierra & elementos de la escenografía   

        if (Physics.Raycast(ray, out hitInfo, distance, layerScenary))
        {

            if (currentAcceleration > 0)
            {
                // The player is pushed back by whatever part of the probe distance the hit cut
                // short. Example: distance 1 with a hit at 0.4 moves it 0.6 units along the
                // surface normal.
                transform.position += hitInfo.normal * (distance - hitInfo.distance);
            }

            currentAcceleration = 0f;

        }


    }

    void Update()
    {
        // Acceleration decays by 1 per second and stays within 0..1. Movement code adds to it each
        // frame, so it only grows while something keeps pushing.
        currentAcceleration -= 1 * Time.deltaTime;
        currentAcceleration = Mathf.Clamp(currentAcceleration, 0, 1);

        // The running animation speeds up with acceleration, from 0.7 when stopped to 1.7 at full
        // speed.
        animation["running"].speed = 0.7f + currentAcceleration;

        if (currentAcceleration < 0.1f)
        {
            // Stamina recovers at 0.09 per second when nearly stopped. Running at full
            // acceleration drains it at 0.02 per second.
            stamina += 0.09f * Time.deltaTime;
        }
        else
        {
            stamina -= (currentAcceleration / 50f) * Time.deltaTime;
        }

        // The floor of 0.3 is below STAMINA_MIN (0.5), so a tired player keeps moving at 30% or
        // more instead of stopping.
        stamina = Mathf.Clamp(stamina, 0.3f, STAMINA_MAX);

        // CONDICIONAL QUE LLEVA CABO UNA LÓGICA O OTRA SEGUN EL ESTADO EN EL QUE SE ENCUENTRE EL PLAYER ACTUAL
        switch (state)
        {

            case Player_State.CELEBRATION:
                smoke.Stop();
                animation.Play("win");
                break;

            case Player_State.SAD:
                smoke.Stop();
                animation.Play("lose");
                break;

            case Player_State.PREPARE_TO_KICK_OFF:
                if (Ball)
                {
                    transform.LookAt(new Vector3(Ball.transform.position.x, transform.position.y, Ball.transform.position.z));
                }

                break;

            case Player_State.KICK_OFFER:

                // Opponents kick off at once. The human side waits for the pass button, and both
                // start the match in PLAYING.
                if (this.Ball.bPassButton || gameObject.tag == "OponentTeam")
                {
                    animation.Play("pass");
                    timeToBeSelectable = 2.0f;
                    state = Player_State.PASSING;

                    // Partido activo a estado PLAYING!
                    coreGame.SetState(CoreGame.InGameState.PLAYING);


                }


                break;


            case Player_State.SAQUE_BANDA:

                break;


            case Player_State.SAQUE_CORNER:

                break;



            case Player_State.CHANGE_DIRECTION:
                break;

            case Player_State.CONTROLLING:

                // Caso que se controle este player y es del Team1 nuestro jugador lleva a cabo su función de movimiento
                if (gameObject.tag == "PlayerTeam1")
                    Case_Controlling();

                break;

            case Player_State.OPONENT_ATTACK:
                Case_Oponent_Attack();
                break;




            case Player_State.PICK_BALL:


                transform.position += transform.forward * Time.deltaTime * 5;

                if (!animation.IsPlaying("entrada"))
                {
                    state = (gameObject.tag == "OponentTeam") ? (Player_State.OPONENT_ATTACK) : (Player_State.MOVE_AUTOMATIC);
                }


                break;


            case Player_State.SHOOTING:
                smoke.Stop();
                //Si termino de realizar la animación
                if (!animation.IsPlaying("shoot") && !animation.IsPlaying("shoot2"))
                {
                    Ball.timeShootButtonPressed = 0;
                    state = Player_State.MOVE_AUTOMATIC;
                    GetComponent<CapsuleCollider>().height = originalCapsuleHeight;
                }

                break;

            //Mientras pasa pelota paramos
            case Player_State.PASSING:
                smoke.Stop();
                if (!animation.IsPlaying("pass"))
                {
                    // Ownership is cleared here as well as in _eventPass, so a pass animation that
                    // ends without firing the event still frees the ball.
                    Ball.owner = null;
                    state = Player_State.MOVE_AUTOMATIC;
                }

                break;

            case Player_State.GO_ORIGIN:
                currentAcceleration += accelerationValue * Time.deltaTime;

                SelectWalkOrRun(currentAcceleration);

                Vector3 initialLocalPosition = transform.InverseTransformPoint(initialPosition);

                TurnControlPlayer(initialPosition);

                transform.position += transform.forward * 3 * Time.deltaTime * stamina * Speed * currentAcceleration;

                if (initialLocalPosition.magnitude < 1f)
                {
                    state = Player_State.MOVE_AUTOMATIC;
                }

                break;


            case Player_State.MOVE_AUTOMATIC:

                timeToWaitStole = 0f;



                timeToRemove += Time.deltaTime;

                //Calculamos la distancia entre nuestra posición inicial y actual
                float distFromInitial = (transform.position - initialPosition).magnitude;

                //Calculamos la distancia entre mi posición actual y la pelota
                float distBallPos = (transform.position - Ball.transform.position).magnitude;

                //Si mi posición actual respecto a la inicial supera la distancia máxima de desplazamento vuelvo a mi posición inicial
                if (distFromInitial > maxDistanceFromPosition)
                {
                    PlayerComeBack();
                }
                else
                {
                    MoveInsideLimits(distBallPos);
                }

                break;

            case Player_State.RESTING:
                smoke.Stop();
                transform.LookAt(new Vector3(Ball.transform.position.x, transform.position.y, Ball.transform.position.z));
                Reposo();

                break;

            //En este caso pasamos para atrás
            case Player_State.ONE_STEP_BACK:

                if (!animation.IsPlaying("retroceder_bucle"))
                {
                    state = Player_State.MOVE_AUTOMATIC;
                }
                transform.position -= transform.forward * Time.deltaTime * 4;

                break;

            case Player_State.STOLE_BALL:
                // Position is rounded to whole units before the 1-unit arrival test, so arrival is
                // judged on a one-unit grid.
                Vector3 roundedPosition = new Vector3(Mathf.Round(transform.position.x), transform.position.y, Mathf.Round(transform.position.z));
                dirGeneral = (goalKeeperOponent.initial_Position - transform.position).normalized;
                currentAcceleration += accelerationValue * Time.deltaTime;

                GetComponent<CapsuleCollider>().height = originalCapsuleHeight;

                Vector3 ballPosInterpolate;
                if (Ball.owner && Ball.owner.tag == "PlayerTeam1")
                {
                    // When a PlayerTeam1 player has the ball, the chaser aims 4 units past the
                    // carrier along its own line to the opponent keeper's start position, instead
                    // of at the ball.
                    ballPosInterpolate = Ball.owner.transform.position + dirGeneral * 4;
                }
                else
                {
                    ballPosInterpolate = Ball.transform.position;
                }

                //Posicion relativa de la pelota
                Vector3 localPosBall = transform.InverseTransformPoint(Ball.transform.position);
                // After waiting more than periodTimeToWaitStole (3 s) at that spot, the chaser
                // goes for the ball directly.
                if (timeToWaitStole > periodTimeToWaitStole)
                {
                    ballPosInterpolate = Ball.transform.position;
                }
                //Cuando estoy todavía alejado de mi objetivo
                if ((ballPosInterpolate - roundedPosition).magnitude > 1f)
                {
                    if (smoke.isStopped)
                    {
                        smoke.Play();
                    }
                    //Miro hacia mi objetivo
                    TurnControlPlayer(ballPosInterpolate);

                    //Activo la animación en la
                    SelectWalkOrRun(currentAcceleration);

                    //Me muevo hacia delante
                    transform.position += transform.forward * speedOfOponent * Time.deltaTime * stamina * Speed * currentAcceleration;
                }// Cuando he llegado a mi objetivo me relajo un poco y paso a una animación un poco curiosa
                else
                {

                    smoke.Stop();

                    timeToWaitStole += Time.deltaTime;
                    if (Ball.owner && Ball.owner.tag == "PlayerTeam1")
                    {
                        currentAcceleration = 0;
                        stamina += Time.deltaTime;
                        animation.Play("alert");
                        iTween.LookTo(gameObject, Ball.owner.transform.position, 0.5f);

                    }
                    else if (!Ball.owner)
                    {
                        TurnControlPlayer(ballPosInterpolate);

                        //Activo la animación en la
                        SelectWalkOrRun(currentAcceleration);

                        //Me muevo hacia delante
                        transform.position += transform.forward * speedOfOponent * Time.deltaTime * stamina * Speed * currentAcceleration;
                    }
                }


                //Si el owner de la bola es del equipo contrario esta cerca

                if (Ball.owner && Ball.owner != gameObject && Ball.owner.tag == "PlayerTeam1" &&
                    localPosBall.z > 0 && localPosBall.z < 1 && localPosBall.x > -2 && localPosBall.x < 2 && localPosBall.magnitude < 1)
                {

                    // This roll is repeated every frame while the carrier is within one unit in
                    // front, so at 60 frames per second a tackle starts after about three frames
                    // on average.
                    int randomTackle = Random.Range(0, 3);
                    //Si el random corresponde al tiro 3, se hará el tackle automático
                    if (randomTackle == 2)
                    {
                        timeToWaitStole = 0;
                        animation.Play("tackle");
                        gameObject.audio.clip = skid;
                        gameObject.audio.Play();
                        state = Player_State.TACKLE;
                    }


                }

                break;

            case Player_State.TACKLE:

                //Solo si hemos lanzado la animación de TACKLE

                if (smoke.isPlaying == false)
                    smoke.Play();

                if (animation.IsPlaying("tackle"))
                {
                    // Tackle speed falls linearly over the clip: 10 units per second at the start
                    // with full acceleration, 5 at the halfway point. Acceleration is clamped to
                    // at least 0.5, so even a standing tackle lunges.
                    transform.position += transform.forward *
                        (Time.deltaTime * (1f - animation["tackle"].normalizedTime) * 10 *
                        Mathf.Clamp(currentAcceleration, 0.5f, 1f));

                    stamina -= (Time.deltaTime * 0.2f);
                }
                else
                {
                    Ball.owner = null;
                    GetComponent<CapsuleCollider>().height = originalCapsuleHeight;
                    Reposo();
                    temporallyUnselectable = false;
                    // After a tackle the human side returns to automatic movement, while opponents
                    // resume chasing the ball.
                    state = (gameObject.tag == "PlayerTeam1") ? (Player_State.MOVE_AUTOMATIC) : (Player_State.STOLE_BALL);

                }

                break;

            // Queda relajado 3 segundo para la recepción del pase y si el balón no llega, volvemos al estado de moverse hacia la posición inicial
            case Player_State.WAITING_FOR_PASS:
                smoke.Stop();

                // The first wait lasts 1.5 s and later waits last periodTimeToFinishWaitForPass (3
                // s), because the timer is only refilled on timeout.
                timeToFinishWaitForPass -= Time.deltaTime;
                if (timeToFinishWaitForPass < 0)
                {
                    timeToFinishWaitForPass = periodTimeToFinishWaitForPass;
                    state = Player_State.MOVE_AUTOMATIC;
                }

                Vector3 localP = transform.InverseTransformPoint(Ball.transform.position);

                // The receiver turns toward the ball at 180 degrees per second, based on which
                // side of it the ball is on.
                if (localP.x > 0)
                    transform.Rotate(new Vector3(0, 180 * Time.deltaTime, 0));
                else
                    transform.Rotate(new Vector3(0, -180 * Time.deltaTime, 0));

                animation.Play("rest");
                break;

        }

        // This countdown rewrites temporallyUnselectable every frame, so setting the flag anywhere
        // else lasts one frame at most. To block ball pickup for a while, set timeToBeSelectable
        // instead; 2 means roughly two seconds.
        timeToBeSelectable -= Time.deltaTime;

        if (timeToBeSelectable < 0)
        {
            temporallyUnselectable = false;
        }
        else
        {
            temporallyUnselectable = true;
        }
    }

    #region OnGUI
    void OnGUI()
    {
        //SHOOT BAR (when we are pressing shooting button)
        if (Ball)
        {
            if (Ball.timeShootButtonPressed > 0 && Ball.owner == gameObject && Ball.inputPlayer == gameObject)
            {
                if (Ball.pressiPhoneShootButton || Input.GetKey(KeyCode.X))
                {
                    Vector3 screenPos = Camera.main.WorldToScreenPoint(headTransform.position + new Vector3(0, 0.8f, 0));
                    GUI.DrawTexture(new Rect(screenPos.x - 30, Screen.height - screenPos.y, barPosition, 10), barTexture);
                    // The bar fills at 128 pixels per second of holding and stops at 63, so it is
                    // full after about half a second.
                    barPosition = (int)(Ball.timeShootButtonPressed * 128);

                    if (barPosition >= 63)
                    {
                        barPosition = 63;
                    }

                }

            }
        }

        if (Ball.owner == gameObject || Ball.inputPlayer == gameObject)
        {
            Vector3 screenPos = Camera.main.WorldToScreenPoint(headTransform.position + new Vector3(0, 1, 0));
            // At exactly 0.7 or 0.4 none of these branches runs, and GUI.color keeps whatever
            // value it already had.
            if (stamina > 0.7f)
            {
                GUI.color = Color.green; // Cuando esten descansados serán verdes
            }
            else if (stamina < 0.7f && stamina > 0.4f)
            {
                GUI.color = Color.yellow; // Cuando esten algo cansados serán amarillos
            }
            else if (stamina < 0.4f)
            {
                GUI.color = Color.red; // Cuando esten muy cansadillos serán rojos
            }


            // The bar width is stamina times 64 pixels. The stamina floor of 0.3 still leaves
            // about 19 pixels.
            GUI.DrawTexture(new Rect(screenPos.x - 30, Screen.height - screenPos.y, (int)(stamina * STAMINA_DIVIDER), 4), barStaminaTexture);
        }
    }

    #endregion


}
