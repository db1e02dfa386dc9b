/*
 * Drives the player body each physics step. It measures height above the spawn point, records the
 * best height as the score, clears the game past the ending height, and asks for new level content
 * every 100 units. It also clamps speed, runs a timed power boost, raises an off-center warning
 * that spawns enemies, times out a hacking signal, and tints a body line by horizontal distance.
 * Collisions and triggers end the run, apply durability or electric damage, or scale velocity by
 * cloud ratios from StageData. After a clear, the body drifts without gravity for recordTime
 * before it freezes and signals the end.
 */
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    /// <summary>
    /// power is the shake radius per step, duration the shake length in seconds, and slowDownRate
    /// how fast that duration counts down.
    /// </summary>
    float power = 0.1f;
    float duration = 0.1f;
    float slowDownRate = 1f;

    private Vector3 originPos;

    private float currentHeight;

    private float offsetHeight;

    private float bestHeight;

    private int heightLevel;

    private Rigidbody rd;

    public GameObject objLeft;

    public GameObject objRight;

    private Transform tr;

    [HideInInspector]
    public bool shaking;

    private Vector3 startPos;

    public float recordTime = 3f;

    bool recordStop;

    public ParticleSystem mainPs;

    [HideInInspector]
    public bool powerBoost;

    private float powerTime = 5f;

    private AudioSource ad;

    private bool warning;

    private int warningLevel = 1;

    private float warningInterval = 2f;

    private float warningTime;

    public GameObject objBodyLine;

    private Material objBodyMat;

    private Color bodyLineColor;

    private float colorRatio;

    private bool hackingAttack;

    private float addHackingTime;

    private float hackingEndSignal = 1f;

    // Use this for initialization
    public void Awake()
    {
        tr = transform;

        // Height is measured relative to the spawn y, so the score starts at zero.
        currentHeight = transform.position.y;

        offsetHeight = currentHeight;

        bestHeight = 0f;

        rd = GetComponent<Rigidbody>();

        originPos = transform.position;

        recordStop = false;

        recordTime = 3f;

        heightLevel = 0;

        // Mass is reset to 1 here, and ChangeMass then adds to it.
        rd.mass = 1f;

        // Boost particles and the looping boost sound start stopped; PowerBoostOn starts them.
        mainPs.Stop();

        powerBoost = false;

        powerTime = 5f;

        ad = GetComponent<AudioSource>();
        ad.loop = true;
        ad.clip= SoundManager.instance.GetClip(ESoundEffectType.MainBoost);
        ad.Stop();

        warning = false;

        warningLevel = 1;

        hackingAttack = false;

        addHackingTime = 0f;

        // Reading material gives this renderer its own material instance, so tinting it does not
        // change other objects that share the material.
        objBodyMat = objBodyLine.GetComponent<MeshRenderer>().material;

        // The original color is kept so ChangeWindowColor can reuse its saturation and value while
        // replacing only the hue.
        bodyLineColor = objBodyMat.color;

        colorRatio = 0.4f;
    }

    void Start()
    {
        StageData.instance.RegisterPlayer(gameObject);
    }

    public void ChangeMass(float addmass)
    {
        rd.mass += addmass;
    }

    /// <summary>
    /// Returns the body to its spawn pose, resets the height baseline and re-enables both side
    /// thrusters; bestHeight and heightLevel are not touched here.
    /// </summary>
    public void Init()
    {
        rd.velocity = Vector3.zero;
        rd.angularVelocity = Vector3.zero;

        transform.position = originPos;
        transform.rotation = Quaternion.identity;

        currentHeight = transform.position.y;

        offsetHeight = currentHeight;

        objLeft.SetActive(true);
        objRight.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void GamePause(bool set)
    {
        objLeft.GetComponent<ForceLeft>().AudioSet(set);
        objRight.GetComponent<ForceRight>().AudioSet(set);
    }

    void FixedUpdate()
    {
        if (GameUI.instance.GetGameClear()==true)
        {
            rd.useGravity = false;

            // recordTime counts down only once; when it reaches zero the body is frozen as
            // kinematic and the end signal fires one second later.
            if (recordStop == false)
            {
                recordTime -= Time.deltaTime;

                if (recordTime <= 0f)
                {
                    recordStop = true;

                    rd.velocity = Vector3.zero;
                    rd.angularVelocity = Vector3.zero;

                    rd.isKinematic = true;

                    Invoke("GameEndSignal", 1f);
                }
            }
        }

        // After the freeze, every per-step check below is skipped.
        if (recordStop == true)
        {
            return;
        }

        CheckBestHeight();
        CheckMaximumSpeed();

        GameUI.instance.SetMs(rd.velocity.y);

        if (shaking == true)
        {
            UpdateShaking();
        }

        PowerBoostCheck();
        PositionWarningCheck();
        SpyCheck();
        ChangeWindowColor();
    }

    private void CheckBestHeight()
    {
        // Example: spawn at y 5 and current y 255 gives a height of 250.
        currentHeight = transform.position.y - offsetHeight;

        if (currentHeight >= bestHeight)
        {
            bestHeight = currentHeight;

            GameUI.instance.SetScore(bestHeight);
        }

        if (currentHeight>StageData.instance.EndingHeight)
        {
            GameUI.instance.SetGameClear();
        }

        if (currentHeight>0)
        {
            
            // Level is the number of whole 100-unit steps, e.g. height 250 gives level 2; the
            // generators run only when this number rises above the highest level reached so far.
            int level = (int)(currentHeight / 100f);

            if (level > heightLevel)
            {
                heightLevel = level;

                BackGround.instance.PlayerLevelGenerator(heightLevel);

                BackGround.instance.PlayerSupportGenerator(heightLevel);

                // While the warning is on, each new level adds one enemy on top of the timed ones
                // below.
                if (warning == true)
                {
                    BackGround.instance.PlayerEnemyGenerator();
                }
            }
        }

        if (warning == true)
        {
            // Timed enemies come every warningInterval seconds (2) while the warning lasts;
            // warningTime keeps its value between warnings.
            warningTime += Time.deltaTime;

            if (warningTime > warningInterval)
            {
                warningTime = 0f;

                BackGround.instance.PlayerEnemyGenerator();
            }
        }
       
    }

    private void CheckMaximumSpeed()
    {
        // ClampMagnitude keeps the direction and shortens only a velocity that is longer than the
        // StageData maximum.
        rd.velocity = Vector3.ClampMagnitude(rd.velocity, StageData.instance.GetTotalMaximumSpeed());
    }

    public void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.CompareTag("Obstacle") == true)
        {
            // game over
            Invoke("GameEndSignal", 1f);

            HummingObjectPoolManager.instance.SpawnObject("BodyEx", transform.position, Quaternion.identity);
            gameObject.SetActive(false);
        }

        if (collision.collider.CompareTag("EnemyRocket") == true)
        {
            // game over
            Invoke("GameEndSignal", 1f);

            HummingObjectPoolManager.instance.SpawnObject("BodyEx", transform.position, Quaternion.identity);
            gameObject.SetActive(false);
        }

        // Star hits of any size deal durability damage and refresh the hit timers; they do not end
        // the run here.
        if (collision.collider.CompareTag("Star")==true|| collision.collider.CompareTag("SmallStar") == true || collision.collider.CompareTag("BigStar") == true)
        {
            StageData.instance.GotDurabilityDamage();
            GameUI.instance.UpdateOverHitTime();
            StageData.instance.UpdateTotalOverTime();
        }
    }

    void OnTriggerEnter(Collider other)
    {

        if (other.CompareTag("Obstacle") == true)
        {
            // game over
            Invoke("GameEndSignal", 1f);

            HummingObjectPoolManager.instance.SpawnObject("BodyEx", transform.position, Quaternion.identity);
            gameObject.SetActive(false);
        }

        if (other.CompareTag("SmallCloud") == true)
        {

            // Cloud effects are placed at the point on the cloud's bounds nearest the player.
            Vector3 exPoint = other.bounds.ClosestPoint(transform.position);

            HummingObjectPoolManager.instance.SpawnObject("CloudEx", exPoint, Quaternion.identity);


            // Each cloud size multiplies velocity once on entry by its own ratio from StageData.
            rd.velocity = rd.velocity * StageData.instance.GetCloudSpeedRatio(ECloudType.Small, false);
        }

        if (other.CompareTag("NormalCloud") == true)
        {
            Vector3 exPoint = other.bounds.ClosestPoint(transform.position);

            HummingObjectPoolManager.instance.SpawnObject("CloudEx", exPoint, Quaternion.identity);

            rd.velocity = rd.velocity * StageData.instance.GetCloudSpeedRatio(ECloudType.Normal, false);
        }

        if (other.CompareTag("BigCloud") == true)
        {

            Vector3 exPoint = other.bounds.ClosestPoint(transform.position);

            HummingObjectPoolManager.instance.SpawnObject("CloudEx", exPoint, Quaternion.identity);


            rd.velocity = rd.velocity * StageData.instance.GetCloudSpeedRatio(ECloudType.Big, false);
        }

        if (other.CompareTag("NormalElecCloud") == true || other.CompareTag("BigElecCloud") == true || other.CompareTag("SmallElecCloud") == true)
        {
            StageData.instance.GotElecDamage();
            Vector3 exPoint = other.bounds.ClosestPoint(transform.position);

            HummingObjectPoolManager.instance.SpawnObject("ElecCloudEx", exPoint, Quaternion.identity);


            // Electric clouds of every size use the Small ratio with the electric flag set, after
            // applying electric damage.
            rd.velocity = rd.velocity * StageData.instance.GetCloudSpeedRatio(ECloudType.Small, true);
        }

    }

    private void OnTriggerExit(Collider other)
    {
        // On exit, the same effect spawns again at the edge the player leaves through; velocity is
        // not changed.
        if (other.CompareTag("SmallCloud") == true || other.CompareTag("NormalCloud") == true || other.CompareTag("BigCloud") == true )
        {

            Vector3 exPoint = other.bounds.ClosestPoint(transform.position);

            HummingObjectPoolManager.instance.SpawnObject("CloudEx", exPoint, Quaternion.identity);
        }

        if (other.CompareTag("NormalElecCloud") == true || other.CompareTag("BigElecCloud") == true || other.CompareTag("SmallElecCloud") == true)
        {

            Vector3 exPoint = other.bounds.ClosestPoint(transform.position);

            HummingObjectPoolManager.instance.SpawnObject("ElecCloudEx", exPoint, Quaternion.identity);
        }
    }

    public void GameEndSignal()
    {
        PlayManager.instance.ChangeGameState(EGameState.End);
    }
    public void SetExternalShock( Vector3 pow)
    {
        // A torque impulse whose z component is beyond ±1 also starts the shake on the player and
        // on the main camera.
        if ( Mathf.Abs(pow.z) > 1f)
        {
            StartShaking();
        }

        rd.AddTorque(pow, ForceMode.Impulse);

    }

    public void SetVibrate()
    {
        StartShaking();

        // The int overload of Random.Range excludes its maximum, so the sideways impulse is a
        // whole number from -10 to 9.
        float xDir = Random.Range(-10, 10);

        Vector3 pow = new Vector3( xDir, 0.0f, 0.0f);

        rd.AddForce(pow, ForceMode.Impulse);

    }

    public void StartShaking()
    {
        shaking = true;
        startPos = transform.localPosition;
        Camera.main.GetComponent<GameCamera>().StartShaking();
    }
    public virtual void UpdateShaking()
    {
        // Each step jitters the local position within a sphere of radius power, with z pinned at
        // -3; duration counts down from 0.1 s, then the shake stops and duration is restored for
        // the next shake.
        Vector3 endPos = transform.localPosition + Random.insideUnitSphere * power;
        endPos.z = -3f;
        tr.localPosition = endPos;

        duration -= Time.deltaTime * slowDownRate;
        if (duration <= 0)
        {
            tr.localPosition = transform.localPosition;
            duration = 0.1f;
            shaking = false;
        }
    }

    public void UpdateOverHitTime()
    {
        if (objLeft != null)
        {
            objLeft.GetComponent<ForceLeft>().ResetColorUnit();
        }

        if (objRight != null)
        {
            objRight.GetComponent<ForceRight>().ResetColorUnit();
        }
    }

    public void PowerBoostOn()
    {
        powerBoost = true;
        powerTime =5f;
        mainPs.Play();

        // A second boost while the sound is still playing keeps it looping at half volume instead
        // of restarting it; PowerBoostOff only sets the volume to zero, so the clip keeps looping
        // silently.
        if (ad.isPlaying == false)
        {
            ad.Play();
            ad.volume = 1f;
        }
        else
        {
            ad.volume = 0.5f;
        }
    }

    public void PowerBoostOff()
    {
        powerBoost = false;
        powerTime = 5f;
        mainPs.Stop();

        ad.volume = 0f;
    }

    public void PowerBoostCheck()
    {
        if (powerBoost == true)
        {
            // While boosting, a continuous force pushes along the body's local up axis for
            // powerTime seconds (5), after which the boost turns itself off.
            rd.AddForce(transform.up * StageData.instance.GetOriginTotalPower(), ForceMode.Force);
            powerTime -= Time.deltaTime;

            if (powerTime <= 0f)
            {
                PowerBoostOff();
            }
        }
    }

    public void RefreshHitting()
    {
        if (objLeft != null)
        {
            objLeft.GetComponent<ForceLeft>().RefreshHitting();
        }

        if (objRight != null)
        {
            objRight.GetComponent<ForceRight>().RefreshHitting();
        }

    }

    public bool GetWarning()
    {
        return warning;
    }

    public void PositionWarningCheck()
    {
        if (warning == false)
        {
            // The warning turns on outside ±limitX on x and turns off only when x is back
            // within [-limitX, limitX].
            if (transform.position.x < -StageData.instance.limitX)
            {
                GameUI.instance.PlayerWarningOn(0);
                warning = true;
            }
            else if (transform.position.x > StageData.instance.limitX)
            {
                GameUI.instance.PlayerWarningOn(1);
                warning = true;
            }
        }
        else
        {
            if(transform.position.x >= -StageData.instance.limitX)
            {
                if (transform.position.x <= StageData.instance.limitX)
                { 
                     GameUI.instance.PlayerWarningOff();
                      warning = false;
                }
            }
        }
    }

    public void SpyCheck()
    {
        if (hackingAttack==true)
        {
            addHackingTime += Time.deltaTime;

            // The hacking signal turns off once more than hackingEndSignal (1 second) has passed
            // since the last HackingSpyAttack; a new attack restarts the count.
            if (addHackingTime>hackingEndSignal)
            {
                addHackingTime = 0f;
                hackingAttack = false;
                GameUI.instance.HackingSignalOff();
            }
        }

    }

    public void HackingSpyAttack()
    {
        hackingAttack = true;
        addHackingTime = 0f;
        GameUI.instance.HackingSignalOn();

        BackGround.instance.PlayerFakeEnemyGenerator();
    }

    public void ChangeWindowColor()
    {
        Vector3 hsv = Vector3.zero;

        Color.RGBToHSV(bodyLineColor, out hsv.x, out hsv.y, out hsv.z);

        float xDis = Mathf.Abs(transform.position.x);

        // Hue falls linearly with |x|: at x 0 it is 200 degrees, at x 250 it is 200 - 100 = 100,
        // and from 500 on it is 0.
        if (xDis >= 500f)
        {
            hsv.x = 0f;
        }
        else
        {
            hsv.x = 200f - (xDis * colorRatio);
        }
        
        if (hsv.x <= 0f)
        {
            hsv.x = 0f;
        }
        else
        {
            // Color.HSVToRGB expects a hue in 0..1, so the value in degrees is divided by 360.
            hsv.x = hsv.x / 360f;
        }

        objBodyMat.color = Color.HSVToRGB(hsv.x, hsv.y, hsv.z);
    }
}
