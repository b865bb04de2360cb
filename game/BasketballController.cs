/*
 * Spawns one throwable ball, lets the player throw it with a swipe, and tracks what the ball hits
 * afterwards. Awake picks the spawn spot and point value from the game mode and active powers,
 * places the ball, and stores the camera position in pos. Start then moves the camera to pos.
 * Update runs a state machine in the field state (-1, 0, 1, 2) that turns a press, drag and
 * release into a rigidbody velocity through calculateSpeed, and then calls basket.newBall once.
 * Collision and trigger callbacks play sounds, reset streak flags in Globals on a miss, and
 * destroy the ball after its second floor contact.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class BasketballController : MonoBehaviour
{
    /// <summary>
    /// Input phase: -1 waits for the button to be released, 0 waits for a press on the ball, 1
    /// tracks the drag, 2 means thrown. OnGUI shows the points only while the value is below 2.
    /// </summary>
    private int state;

    /// <summary>
    /// Press point. It is stored with y flipped to GUI coordinates for the hit test against
    /// ball_rect, then flipped back to screen coordinates once the press is accepted, so it matches
    /// fin.
    /// </summary>
    private Vector2 ini;

    /// <summary>
    /// Current or release point in screen coordinates. On release its x is pulled toward or pushed
    /// away from the screen centre by the precision factors.
    /// </summary>
    private Vector2 fin;

    private Camera cam;

    private Rect ball_rect;

    private GameObject canasta;

    private Vector3 canasta_pos;

    private float time_ini;

    private float time_fin;

    /// <summary>
    /// Floor contacts: the first one requests the next ball, the second destroys this one.
    /// </summary>
    private int botes;

    /// <summary>
    /// Stays -1 until either the backboard collision sets 0 or the TaulerCheck trigger sets 1,
    /// whichever comes first; later events leave it unchanged.
    /// </summary>
    public int tauler;

    private GameObject shadow;

    /// <summary>
    /// Set once basket.newBall has been called, from Update or from the first bounce, so it is
    /// called at most once per ball. It also stops the fake shadow from following the ball.
    /// </summary>
    private bool replicated;

    /// <summary>
    /// Base value of the ball: 1 or 2 in THREE_POINTER, 2 or 3 otherwise. It is shown in OnGUI and
    /// widens or narrows the aim factor on release.
    /// </summary>
    public int points;

    public bool is_basket;

    public bool is_clean;

    public Texture bg_tex;

    public AudioClip audio_bounce;

    public AudioClip audio_backboard;

    public ParticleSystem fuego;

    private Material defaultMaterial;

    public Material fuegoMaterial;

    private bool b_onFire;

    private bool b_readyToShoot;

    private DefaultGUI game_gui;

    private DefaultGUI.GUIObject base_points_gui;

    private DefaultGUI.GUIObject powerbar;

    /// <summary>
    /// Full bar height in pixels, i.e. the GUI element height scaled by DefaultGUI.yp.
    /// </summary>
    private float powerbar_height;

    private Color plus_color;

    /// <summary>
    /// Default radius range for random spawns. The same range maps throw distance to a flight time
    /// in Update.
    /// </summary>
    private float minimum_dist;

    private float maximum_dist;

    private float start_time;

    private DefaultGUI.GUIObject help_cursor;

    private bool help_cursor_moving;

    /// <summary>
    /// Last swipe speed factor after clamping, which the miss hints compare against 0.98 and 1.04.
    /// </summary>
    private float speed_shoot;

    /// <summary>
    /// Limits the miss hint to one per ball.
    /// </summary>
    private bool help_speed;

    /// <summary>
    /// Horizontal aim offset: 0 at the screen centre, 1 at the edge.
    /// </summary>
    private float direction_percent;

    public Texture tricolor_tex;

    public Texture regularball_tex;

    public bool firstBall;

    /// <summary>
    /// Camera position computed in Awake and read by Start.
    /// </summary>
    private Vector3 pos;

    private GameObject fingerTrail;

    private TrailRenderer fingerTrailRenderer;

    /// <summary>
    /// Swipe length as a fraction of screen height. Below 0.1 both the power bar and the launch
    /// velocity are damped by 0.7.
    /// </summary>
    private float distscreen;

    private float f_quietSeconds;

    private bool b_quiet;

    /// <summary>
    /// Defaults; Awake sets is_clean again and may change points.
    /// </summary>
    public BasketballController()
    {
        this.state = -1;
        this.tauler = -1;
        this.points = 2;
        this.is_clean = true;
        this.minimum_dist = 90;
        this.maximum_dist = 290;
    }

    public virtual void Awake()
    {
        // Kept so setFuego can rebuild the material array with it as the first entry.
        this.defaultMaterial = this.renderer.material;
        this.f_quietSeconds = 0;
        this.b_quiet = false;
        this.b_readyToShoot = false;
        this.is_basket = false;
        this.is_clean = true;
        this.canasta = GameObject.Find("basket_court_01/InteractiveCloth/Canasta");
        this.shadow = GameObject.Find("ball_shadow");
        this.game_gui = GameObject.Find("GUIGame").GetComponent<DefaultGUI>();
        this.base_points_gui = this.game_gui.FindElement("base_points");
        this.powerbar = this.game_gui.FindElement("powerbarins");
        this.plus_color = new Color(1, 0.788f, 0, 1);
        this.fingerTrail = GameObject.Find("Main Camera/FingerTrail");
        this.fingerTrailRenderer = this.fingerTrail.GetComponent<TrailRenderer>();
        this.fingerTrailRenderer.enabled = false;
        // Converted once here because calculateSpeed scales the bar against it on every drag
        // frame.
        this.powerbar_height = this.powerbar.height * DefaultGUI.yp;
        this.canasta_pos = this.canasta.transform.position;
        this.cam = Camera.main;
        // Cleared by the RAMPAGE or FREE_THROW branch, so a random spot is drawn only when neither
        // power is active.
        bool isSpawnPosRandom = true;
        this.GetComponentInChildren<TrailRenderer>().time = 0.2f;
        if (Globals.isPowerActive(Globals.BULLET_TIME))
            this.GetComponentInChildren<TrailRenderer>().time = 0.6f;
        if (Globals.isPowerActive(Globals.RAMPAGE))
        {
            // RAMPAGE reuses the exact spot saved by the previous ball.
            pos = Globals.lastBallSpawnPos;
            isSpawnPosRandom = false;
        }
        else if (Globals.isPowerActive(Globals.FREE_THROW))
        {
            float deltaDistance = (Globals.getPower(Globals.FREE_THROW) as PowerUpFreeThrow).getDeltaDistance();

            // FREE_THROW uses a fixed spot on the z = 0 line, shifted along x by the power's
            // delta.
            pos = new Vector3(-254 + deltaDistance, 45, 0);
            isSpawnPosRandom = false;
        }
        // Stays zero unless the random branch runs. A zero vector then classifies as 2 points
        // below: magnitude 0 is not over 210, and |x| < 200 holds.
        Vector2 randomPos = default(Vector2);
        // THREE_POINTER ignores the power spots. The fifth ball of each group of five (intentos %
        // 5 == 4) uses the tricolor texture and is worth 2; the others are worth 1. Example:
        // intentos 7 gives round 1, spot (-196, 45, 140), a 1-point ball. From intentos 25 upward
        // no case matches, so pos keeps whatever it already held.
        if (Globals.game_mode == GAMEMODE.THREE_POINTER)
        {
            if (Globals.intentos % 5 == 4)
            {
                this.renderer.material.SetTexture("_MainTex", this.tricolor_tex);
                this.points = 2;
            }
            else
            {
                this.renderer.material.SetTexture("_MainTex", this.regularball_tex);
                this.points = 1;
            }
            int round_num = Globals.intentos / 5;

            switch (round_num)
            {
                case 0:
                    pos = new Vector3(-370, 45, 210);
                    break;
                case 1:
                    pos = new Vector3(-196, 45, 140);
                    break;
                case 2:
                    pos = new Vector3(-150, 45, 0);
                    break;
                case 3:
                    pos = new Vector3(-196, 45, -140);
                    break;
                case 4:
                    pos = new Vector3(-370, 45, -210);
                    break;
            }
        }
        else
        {
            if (isSpawnPosRandom)
            {
                float max_dist = this.maximum_dist;
                float min_dist = this.minimum_dist;

                if (Globals.game_mode == GAMEMODE.LEVELS)
                {
                    max_dist = Levels.levels[Levels.current_level].random_positions_max_radius;
                    min_dist = Levels.levels[Levels.current_level].random_positions_min_radius;
                }
                float max_radius = max_dist;
                // Samples a point inside the max radius disc; a point nearer than the min radius
                // is pushed out to it. Example with min 90: the sample (30, 40), length 50,
                // becomes (54, 72).
                randomPos = UnityEngine.Random.insideUnitCircle * max_radius;

                if ((randomPos.magnitude >= min_dist) == false)
                {
                    randomPos.Normalize();
                    randomPos *= min_dist;
                }
                // The absolute y keeps the spot on one side of x = -370, so pos.x is never below
                // -370.
                randomPos.y = Mathf.Abs(randomPos.y);
                pos = new Vector3(-370 + randomPos.y, 45, randomPos.x);
            }

            // Three points when the spot is beyond radius 210, or when it is low (y ≤ 70) and wide
            // (|x| ≥ 200). Example: (200, 60) has length about 208.8, yet it scores 3 through the
            // second test.
            if (randomPos.magnitude > 210 || ((randomPos.y > 70 || Mathf.Abs(randomPos.x) < 200) == false))
            {
                this.points = 3;
            }
            else
            {
                this.points = 2;
            }
        }
        // Saved before the height and pull-back changes, so RAMPAGE reuses the raw spot.
        Globals.lastBallSpawnPos = pos;

        // The camera spot is raised to 60 and moved 30 units further from the hoop horizontally,
        // since y is zeroed before normalizing.
        pos.y = 60;
        Vector3 vecaux = (pos - this.canasta.transform.position);
        vecaux.y = 0;
        pos += vecaux.normalized * 30;
        // Kinematic so the ball stays in place until the release sets a velocity.
        this.rigidbody.isKinematic = true;

        // Temporarily puts the camera at its final pose so ScreenToWorldPoint can place the ball
        // at the bottom centre of that view, above the banner, 40 units past the near plane. The
        // old pose is then restored for the Start transition.
        Vector3 aux_old = this.cam.gameObject.transform.position;
        this.cam.transform.position = pos;
        Quaternion aux_rotation_old = this.cam.gameObject.transform.rotation;
        this.cam.transform.LookAt(this.canasta.transform.position);
        transform.position = cam.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height * 0.12f + mobileIntegration.bannerHeight, cam.nearClipPlane + 40));
        this.cam.transform.position = aux_old;
        this.cam.transform.rotation = aux_rotation_old;

        if ((Globals.b_fakeShadow == false) && shadow != null)
            shadow.SetActive(false);
        this.start_time = Time.realtimeSinceStartup;

        this.help_cursor = this.game_gui.FindElement("help_cursor");
        this.help_cursor.visible = false;
        // PRECISION shrinks the ball with level L by 0.5 * (5 - L) / 5 + 0.5: level 0 gives 1.0,
        // level 2 gives 0.8, level 5 gives 0.5.
        if (Globals.isPowerActive(Globals.PRECISION))
            transform.localScale = (0.5f * (5f - Globals.getPower(Globals.PRECISION).getLevel()) / 5f + 0.5f) * Vector3.one;
    }

    /// <summary>
    /// camara en la posicion inicial
    /// </summary>
	public virtual void Start()
    {
        // On the first attempt of a game the power bar starts empty.
        if (Globals.intentos == 0)
            powerbar.setRectHeightBottom(0);
        // The first ball snaps the camera into place. Later balls tween it over 1.1 s, ignoring
        // timeScale, and call cameraMove each step to keep it aimed at the hoop.
        if (firstBall)
        {
            cam.gameObject.transform.position = pos;
            cam.transform.LookAt(canasta.transform.position);
        }
        else
            iTween.MoveTo(cam.gameObject, iTween.Hash("position", pos, "time", 1.1f, "easetype", "easeOutCubic", "ignoretimescale", true, "onupdate", "cameraMove"));
    }

    /// <summary>
    /// Re-aims the camera at the hoop on each tween update; the tween passes its value in, but only
    /// the look direction is changed.
    /// </summary>
    public virtual void cameraMove(float pos)
    {
        this.cam.transform.LookAt(this.canasta.transform.position);
    }

    /// <summary>
    /// Fire adds fuegoMaterial as a second material over the default one; turning it off restores
    /// the single default material. During the first game the explanation appears once and sets
    /// timeScale to 0.
    /// </summary>
    public virtual void setFuego(bool _on)
    {
        this.b_onFire = _on;
        Material[] mats = null;
        if (_on)
        {
            fuego.Play();
            mats = new Material[2];
            mats[0] = this.defaultMaterial;
            mats[1] = this.fuegoMaterial;
            if (Globals.games_played == 0 && !Globals.help_fire_shown)
            {
                Globals.help_fire_shown = true;
                Time.timeScale = 0;

                MainMenu.createInformation("POWERUPS", "Scoring FIRE BALLS will enable a random powerup for a short time. Get lucky with that throw!",
                    "OK", -10);
            }
        }
        else
        {
            fuego.Stop();
            mats = new Material[1];
            mats[0] = this.defaultMaterial;
        }
        this.renderer.materials = mats;
    }

    public virtual bool isOnFire()
    {
        return b_onFire;
    }

    /// <summary>
    /// Hides the points label once basket.time is not positive. While the ball is not yet thrown,
    /// shows its value, which BONUS replaces for 2- and 3-point balls in the highlight colour; a
    /// 1-point ball keeps 1.
    /// </summary>
    public virtual void OnGUI()
    {
        if (basket.time > 0 == false)
        {
            base_points_gui.visible = false;
            return;
        }
        if (state < 2)
        {
            int pp = points;
            if (Globals.isPowerActive(Globals.BONUS))
            {
                if (pp == 2)
                    pp = (Globals.getPower(Globals.BONUS) as PowerUpBonusScore).getScoreBaseIn();
                else if (pp == 3)
                    pp = (Globals.getPower(Globals.BONUS) as PowerUpBonusScore).getScoreBaseOut();

                this.base_points_gui.setTextColor(this.plus_color);
                this.base_points_gui.featured = true;
            }
            else
            {
                this.base_points_gui.featured = false;
                this.base_points_gui.setTextColor(Color.white);
            }
            base_points_gui.visible = true;
            base_points_gui.text = RuntimeServices.op_Addition(pp, "p");
        }
    }

    /// <summary>
    /// Swipe rate (screen heights per second) is mapped linearly, clamped to [0.95, 1.1], then
    /// pulled toward 1 by mult. Example: 0.5 heights in 0.25 s gives rate 2, then 1.0783, then
    /// 1.0548 with mult 0.7. The bar fills (1.0548 - 0.95) / 0.15 = 70% of its height, percent
    /// becomes 1 - 0.0548 / 0.1 = 0.452, and the colour is r 1, g 0.81. A zero elapsed time with
    /// any movement gives an infinite rate, which clamps to 1.1.
    /// </summary>
    public virtual float calculateSpeed()
    {
        distscreen = Vector2.Distance(this.ini, this.fin) / Screen.height;
        float dif_time = Time.realtimeSinceStartup - this.time_ini;
        float speed_shoot = distscreen / dif_time;
        speed_shoot = 0.072222225f * (speed_shoot - 0.5f) + 0.97f;
        if (speed_shoot <= 1.1f) { } else speed_shoot = 1.1f;
        if (speed_shoot >= 0.95f) { } else speed_shoot = 0.95f;

        float mult = 0.7f;
        if (Globals.isPowerActive(Globals.PRECISION))
            mult = (Globals.getPower(Globals.PRECISION) as PowerUpPrecision).getPrecisionForce(mult);
        // Either flag forces mult to 0, so the factor is exactly 1 and the bar shows full
        // accuracy.
        if (Globals.debug_jordan || Globals.b_rampage)
            mult = 0;
        speed_shoot = 1 + (speed_shoot - 1) * mult;


        this.speed_shoot = speed_shoot;
        float ph = (this.speed_shoot - 0.95f) * powerbar_height / 0.15f;
        this.powerbar.setRectHeightBottom(ph);
        // Accuracy peaks at factor 1: it falls to 0 at 1.1 above that, and at 0.95 below it.
        float percent = 1;
        if (this.speed_shoot >= 1)
            percent = 1 - (this.speed_shoot - 1) / 0.1f;
        else
            percent = (this.speed_shoot - 0.95f) / 0.05f;
        if (percent >= 0) { } else percent = 0;
        if (percent <= 1) { } else percent = 1;

        if (distscreen >= 0.1f || Globals.b_rampage || Globals.debug_jordan)
        {
        }
        else
            percent *= 0.7f;
        float r_p = 0;
        float g_p = 0;
        // Red-to-yellow for percent up to 0.5, with green only starting above 0.25;
        // yellow-to-green above 0.5.
        if (percent <= 0.5f)
        {
            r_p = 1;
            g_p = (percent - 0.25f) * 4;
            if (g_p >= 0) { } else g_p = 0;
        }
        else
        {
            r_p = 1 - (percent - 0.5f) * 2;
            g_p = 1;
        }
        this.powerbar.setColor(new Color(r_p, g_p, 0));
        return speed_shoot;
    }

    public virtual void Update()
    {
        Vector3 ballPosOnScreen = default(Vector3);
        Vector3 basketPosOnScreen = default(Vector3);
        // During the first game, 1.1 s after spawning, the cursor animation from ball to hoop is
        // shown once per run of the game.
        if (Globals.games_played == 0 && Globals.tutorial_shown == false && (Time.realtimeSinceStartup - this.start_time <= 1.1f) == false)
        {
            Globals.tutorial_shown = true;
            this.help_cursor = game_gui.FindElement("help_cursor");
            ballPosOnScreen = cam.WorldToScreenPoint(transform.position);
            this.help_cursor.setPosition(ballPosOnScreen.x, Screen.height - ballPosOnScreen.y + 30 * DefaultGUI.yp);
            basketPosOnScreen = cam.WorldToScreenPoint(canasta.transform.position);
            this.help_cursor.moveTo(basketPosOnScreen.x, Screen.height - basketPosOnScreen.y + 30 * DefaultGUI.yp, 0.9f);
            this.help_cursor.visible = true;
            this.help_cursor_moving = true;
        }
        // Restarts the cursor animation each time a move finishes, so it loops until the player
        // presses.
        if (this.help_cursor_moving && this.help_cursor.moving == false)
        {
            ballPosOnScreen = cam.WorldToScreenPoint(transform.position);
            this.help_cursor.setPosition(ballPosOnScreen.x, Screen.height - ballPosOnScreen.y + 30 * DefaultGUI.yp);
            basketPosOnScreen = cam.WorldToScreenPoint(canasta.transform.position);
            this.help_cursor.moveTo(basketPosOnScreen.x, Screen.height - basketPosOnScreen.y + 30 * DefaultGUI.yp, 0.9f);
            this.help_cursor.visible = true;
        }

        // The fake shadow tracks the ball on the ground until the next ball has been requested.
        if (!replicated && Globals.b_fakeShadow)
            shadow.transform.position = new Vector3(transform.position.x, 0.2f, transform.position.z);
        // Input stops once basket.time is not positive.
        if (basket.time > 0 == false) return;
        if (this.state == -1)
        {
            // Requiring a release first keeps a button still held from earlier from starting a
            // drag.
            if (!Input.GetMouseButton(0))
                this.state = 0;
        }
        else if (this.state == 0)
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (help_cursor_moving)
                {
                    this.help_cursor.visible = false;
                    this.help_cursor_moving = false;
                }
                Vector3 aux = cam.WorldToScreenPoint(transform.position);
                // Square hit box with side 24% of screen width, centred on the ball in GUI
                // coordinates. A press outside it leaves the state at 0 but still shows the finger
                // trail.
                float ball_x = Screen.width * 0.12f;
                this.ball_rect = new Rect(aux.x - ball_x, Screen.height - aux.y - ball_x, ball_x * 2, ball_x * 2);
                this.ini = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
                if (this.ball_rect.Contains(this.ini))
                {
                    this.state = 1;
                    this.time_ini = Time.realtimeSinceStartup;
                    this.ini.y = Screen.height - this.ini.y;
                }
                this.fingerTrail.transform.position = cam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 40));
                this.fingerTrailRenderer.enabled = true;
            }
        }
        else if (this.state == 1)
        {
            //move on fingerTrail object
            this.fingerTrail.transform.position = cam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 40));
            if (Input.GetMouseButtonUp(0))
            {
                this.fin = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                // Releases within 20 pixels of the press are dropped back to state -1, unless
                // rampage is on.
                if (Vector2.Distance(this.ini, this.fin) > 20 || Globals.b_rampage)
                {
                    //fin bueno
                    float precision_multiplier = 0.7f;
                    float precision_multiplier2 = 0.7f;
                    if (Globals.isPowerActive(Globals.PRECISION))
                    {
                        precision_multiplier = (Globals.getPower(Globals.PRECISION) as PowerUpPrecision).getPrecision(precision_multiplier);
                        precision_multiplier2 = (Globals.getPower(Globals.PRECISION) as PowerUpPrecision).getPrecision2(precision_multiplier2);
                    }
                    if (Globals.debug_jordan || Globals.b_rampage)
                    {
                        precision_multiplier = 0;
                        precision_multiplier2 = 0;
                    }
                    // Scales the release's horizontal offset by m1 + (points - 2) * m2. With the
                    // defaults, a 2-pointer uses 0.7, a 3-pointer 1.4, and a 1-point ball 0.
                    // Example: 200 px right of centre on a 3-pointer becomes 280 px.
                    this.fin.x = Screen.width / 2 + (this.fin.x - Screen.width / 2) * (precision_multiplier + (this.points - 2) * precision_multiplier2);
                    this.direction_percent = Mathf.Abs(this.fin.x - Screen.width / 2) / (Screen.width / 2);
                    // Press and release are projected at the ball and hoop depths. Only their
                    // horizontal difference sets the throw heading, since aux2.y is forced to hoop
                    // height.
                    Vector3 drop_pos = cam.ScreenToWorldPoint(new Vector3(ini.x, ini.y, getDistanceToCam(transform.position)));
                    Vector3 aux2 = cam.ScreenToWorldPoint(new Vector3(fin.x, fin.y, getDistanceToCam(canasta.transform.position)));

                    aux2.y = canasta.transform.position.y;
                    this.time_fin = Time.realtimeSinceStartup;
                    float dist = Vector2.Distance(new Vector2(transform.position.x, transform.position.z), new Vector2(canasta.transform.position.x, canasta.transform.position.z));
                    float speed = calculateSpeed();
                    this.rigidbody.isKinematic = false;
                    // min_high is used as the flight time: 1.1 s at min_dist rising to 1.5 s at
                    // max_dist, with Lerp clamping outside. The horizontal speed covers dist in
                    // that time. The vertical speed solves y0 + v·t + g·t²/2 = hoop + 10. Example:
                    // dist 190 gives 1.3 s and 146.15 units/s horizontally. Only the vertical part
                    // is scaled by the swipe factor.
                    float ball_percent = (dist - this.minimum_dist) / (this.maximum_dist - this.minimum_dist);
                    float min_high = Mathf.Lerp(1.1f, 1.5f, ball_percent);
                    float time_air = dist / min_high;
                    float high_of_basket = canasta.transform.position.y + 10; //10 de diferencia
                    float gravity = Physics.gravity.y;
                    float start_high = transform.position.y;
                    float speed_high = (-(gravity / 2) * min_high * min_high + high_of_basket - start_high) / min_high;
                    speed_high *= speed;
                    float dir_hor = Mathf.Atan2(aux2.x - drop_pos.x, aux2.z - drop_pos.z);
                    this.rigidbody.velocity = new Vector3(time_air * Mathf.Sin(dir_hor), speed_high, time_air * Mathf.Cos(dir_hor));
                    // Swipes shorter than 0.1 screen heights launch at 70% speed.
                    if (distscreen >= 0.1f || Globals.b_rampage || Globals.debug_jordan)
                    {
                    }
                    else
                        this.rigidbody.velocity = this.rigidbody.velocity * 0.7f;
                    this.rigidbody.angularVelocity = new Vector3(0, 0, 10);
                    this.state = 2;
                    Globals.intentos++;
                    // Remaining balls drop only while positive; -1 and 0 are left as they are.
                    if (Globals.game_mode == GAMEMODE.LEVELS && Levels.remaining_balls != -1 && Levels.remaining_balls > 0)
                    {
                        Levels.remaining_balls--;
                    }
                }
                else
                    this.state = -1;
            }
            else
            {
                this.fin = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                calculateSpeed();
            }
        }
        else if (this.state == 2)
        {
            // After the throw, holding the button or waiting 1 s (0.1 s with RAMPAGE) since
            // release requests the next ball once.
            float time_to_replicate = default(float);
            if (Globals.isPowerActive(Globals.RAMPAGE))
                time_to_replicate = 0.1f;
            else
                time_to_replicate = 1f;
            if (Input.GetMouseButton(0) || (Time.realtimeSinceStartup - this.time_fin <= time_to_replicate) == false)
                if (!replicated)
                {
                    replicated = true;
                    basket.newBall();
                }
        }
    }

    /// <summary>
    /// Screen-space z is the depth along the camera view, which ScreenToWorldPoint needs to land at
    /// that object's distance.
    /// </summary>
    public virtual float getDistanceToCam(Vector3 pos)
    {
        return cam.WorldToScreenPoint(pos).z;
    }

    /// <summary>
    /// Volume is speed / 500, capped at 1, and plays only above speed 10 on the floor or 50 on the
    /// backboard. Example: speed 250 gives volume 0.5.
    /// </summary>
    public virtual void OnCollisionEnter(Collision other)
    {
        if (basket.time > 0 == false) return;
        float volume = 0;

        if (other.gameObject.name == "basket_court_01")
        {
            volume = this.rigidbody.velocity.magnitude;
            if (volume > 10)
            {
                volume = volume / 500;
                if (volume <= 1)
                {
                }
                else
                    volume = 1;
                AudioSource.PlayClipAtPoint(this.audio_bounce, this.transform.position, volume);
            }

            // A floor touch while is_basket is still false counts as a miss. It resets both streak
            // counters and fire, and clears the hot-hand flag plus the 2on2 or 3on3 flag that
            // matches this ball's points.
            if (this.is_basket)
            {
            }
            else
            {
                basket.baskets_in_a_row = 0;
                basket.baskets_clean_in_a_row = 0;
                setFuego(false);
                if (Globals.b_hothand) Globals.b_hothand = false;
                if (points == 2 && Globals.b_2on2) Globals.b_2on2 = false;
                if (points == 3 && Globals.b_3on3) Globals.b_3on3 = false;
                if (help_speed == false)
                {
                    // At most one hint per ball: during a first game under 6 points, or after more
                    // than 3 attempts with under one hit per 6. Aim error is checked first, then a
                    // slow swipe, then a fast one.
                    if ((basket.points < 6 && Globals.games_played == 0) || (Globals.intentos > 3 && Globals.intentos > Globals.aciertos * 6))
                    {
                        help_speed = true;
                        if (direction_percent > 0.15f)
                            Globals.showHelpInGame("Point to the basket when shooting!");
                        else if (speed_shoot < 0.98f)
                            Globals.showHelpInGame("Try throwing a little faster!");
                        else if (speed_shoot > 1.04f)
                            Globals.showHelpInGame("Try throwing a little slower!");
                    }
                }
            }
            this.botes++;
            if (this.botes >= 2)
            {
                UnityEngine.Object.Destroy(this.gameObject);
            }
            else if (this.botes >= 1)
            {
                if (!replicated)
                {
                    replicated = true;
                    basket.newBall();
                }
            }
        }
        else if (other.gameObject.name == "bakatcase_unfold3d")
        {
            this.is_clean = false;
            if (this.tauler == -1)
                this.tauler = 0;
            volume = this.rigidbody.velocity.magnitude;
            if (volume > 50)
            {
                volume = volume / 500;
                if (volume <= 1)
                {
                }
                else
                    volume = 1;
                AudioSource.PlayClipAtPoint(this.audio_backboard, this.transform.position, volume);
            }
        }
    }

    /// <summary>
    /// Counts time inside the trigger. Reaching 3 s sends the achievement once per ball; leaving
    /// the trigger restarts the count.
    /// </summary>
    public virtual void OnTriggerStay(Collider other)
    {
        if (other.gameObject.name == "quiet_ball_trigger" && b_quiet == false)
        {
            f_quietSeconds += Time.deltaTime;
            if (f_quietSeconds >= 3.0f)
            {
                b_quiet = true;
                Debug.Log("achievement quiet ball unlocked");
                mobileIntegration.sendAchievementGame(mobileIntegration.LOGRO_QUIETBALL);
            }
        }
    }

    public virtual void OnTriggerExit(Collider other)
    {
        if (other.gameObject.name == "quiet_ball_trigger")
        {
            f_quietSeconds = 0;
        }
    }

    /// <summary>
    /// Sets tauler to 1 only if no backboard contact came first.
    /// </summary>
    public virtual void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name == "TaulerCheck" && this.tauler == -1)
            this.tauler = 1;
    }

}
