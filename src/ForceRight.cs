/*
 * Mirrors the left thruster for the right side: a jointed body that applies force along its up
 * axis while the right push state or RightBt is held. It heats up toward RightTotalOverTime, cools
 * at RightCoolSpeed, and tints from the original blue toward red. Breaking through overheat or a
 * rocket releases the joint and hides the object until Init. Clouds, electric clouds and stars
 * reach StageData through the Right damage methods, and the side shock it sends to the player
 * points along positive z.
 */
using UnityEngine;

public class ForceRight : MonoBehaviour
{
    [HideInInspector]
    public Rigidbody rd;
    public ParticleSystem ps;

    /// <summary>
    /// Heat value. It rises by deltaTime times GetTotalOverHitSpeed while held, falls by
    /// RightCoolSpeed times deltaTime otherwise, and feeds the tint and the right boost gauge.
    /// </summary>
    float pressTime;

    /// <summary>
    /// Blue and green lost per unit of heat, sized so that both reach zero when pressTime equals
    /// GetRightTotalOverHitTime as it was when this was last computed.
    /// </summary>
    float colorUnit;
    float maxColor;
    /// <summary>
    /// False after a break or stage clear, and FixedUpdate then returns at once. Init is the only
    /// place that restores it.
    /// </summary>
    bool Control = true;

    FixedJoint fj;
    Material mat;
    Color originColor;

    public Transform JointTr;

    AudioSource ad;

    Vector3 originPos;

    /// <summary>
    /// While true, FixedUpdate only counts down freezCountTime, skipping input and the speed cap.
    /// </summary>
    bool shutDown;

    float freezCountTime;

    public GameObject objElec;

    // Force Acceleration
    float accelTime;

    // Start is called before the first frame update
    void Start()
    {
        rd = GetComponent<Rigidbody>();        
        fj = GetComponent<FixedJoint>();

        mat = this.GetComponent<MeshRenderer>().material;        
        originColor = mat.color;
        // Full strength for both the blue and green channels comes from the original blue value.
        maxColor = originColor.b;

        // Example: a blue of 0.8 with an over-hit time of 4 gives 0.2 per unit of heat.
        colorUnit = originColor.b / StageData.instance.GetRightTotalOverHitTime();
        Control = true;

        ad = this.GetComponent<AudioSource>();
        // Looping, and muted on release instead of stopped, so a later Down only raises the volume
        // if the clip is still running.
        ad.loop = true;
        ad.clip = SoundManager.instance.GetClip(ESoundEffectType.Boost);

        // World position kept for Init to restore.
        originPos = this.transform.position;

        shutDown = false;
        freezCountTime = StageData.instance.FreezeTime;

        objElec.SetActive(false);

        pressTime = 0.0f;
        accelTime = 0.0f;
    }

    public void Init()
    {
        rd.velocity = Vector3.zero;
        rd.angularVelocity = Vector3.zero;

        pressTime = 0.0f;
        this.transform.position = originPos;
        this.transform.rotation = Quaternion.identity;
        fj.connectedBody = StageData.instance.objPlayer.GetComponent<Rigidbody>();
        shutDown = false;
        freezCountTime = StageData.instance.FreezeTime;
        objElec.SetActive(false);

        // Clears both input sources' states, so a stale Press or Up is not processed after the
        // reset.
        InputManager.instance.RightForceState = EPushState.None;
        GameUI.instance.RightBt.PushState = EPushState.None;

        ps.Stop();
        // Stopped rather than muted, so the next Down plays the clip from its start.
        ad.Stop();
        // Init does not reactivate the GameObject that a break deactivated.
        Control = true;
    }

    void FixedUpdate()
    {
        if (!Control)
        {
            return;
        }

        // After stage clear this step still runs to the end; from the next step on, the Control
        // check returns immediately.
        if (GameUI.instance.GetGameClear())
        {
            ShutDownPower();
            Control = false;
        }

        if (shutDown)
        {
            // Time.deltaTime here is the fixed step. Each frozen step returns before input and
            // CheckMaximumSpeed.
            freezCountTime -= Time.deltaTime;
            if (freezCountTime <= 0.0f)
            {
                shutDown = false;
                freezCountTime = StageData.instance.FreezeTime;
                objElec.SetActive(false);
            }
            return;
        }

        // Keyboard and mobile are mutually exclusive; another input type only gets the speed cap.
        if (InputManager.instance.currentType == EInputType.KeyBoard)
        {
            InputUpdate();
        }
        else if (InputManager.instance.currentType == EInputType.Mobile)
        {
            MobileInputUpdate();
        }

        CheckMaximumSpeed();
    }

    void CheckMaximumSpeed()
    {
        // Scales the velocity down to GetTotalMaximumSpeed only when it is longer; for example,
        // length 25 with a cap of 20 becomes length 20 in the same direction.
        rd.velocity = Vector3.ClampMagnitude(rd.velocity, StageData.instance.GetTotalMaximumSpeed());
    }

    void CheckMaximumAngleSpeed()
    {
        rd.angularVelocity = Vector3.ClampMagnitude(rd.angularVelocity, 1.0f);
    }

    public void InputUpdate()
    {
        // Down switches to Press within this call, so the Press check just below applies force on
        // the very step the key goes down.
        if (InputManager.instance.RightForceState == EPushState.Down)
        {
            GamePlayStart();
            ps.Play();
            // Play Effect
            InputManager.instance.RightForceState = EPushState.Press;

            if (!ad.isPlaying)
            {
                ad.Play();
                ad.volume = 1.0f;
            }
            else
            {
                ad.volume = 1.0f;
            }

            // Each press starts its force ramp from zero.
            accelTime = 0;

            ExternalForce();
        }

        if (InputManager.instance.RightForceState == EPushState.Press)
        {
            PressingProcess();

        }
        else
        {

            // Cooling applies only while not pressing. An overshoot can leave pressTime below zero
            // for one step; the following step clamps it to 0.
            if (pressTime > 0.0f)
            {
                pressTime -= StageData.instance.RightCoolSpeed * Time.deltaTime;
            }
            else
            {
                pressTime = 0.0f;
            }
        }

        
        // Up lasts one step before becoming None. It silences the loop and zeroes the right power
        // gauge.
        if (InputManager.instance.RightForceState == EPushState.Up)
        {
            // Stop Effect
            ps.Stop();
            InputManager.instance.RightForceState = EPushState.None;
            ad.volume = 0.0f;

            accelTime = 0;
            GameUI.instance.SetRightPowerGage(0);
        }

       // Runs on every step that is not frozen, so the tint and gauge track cooling as well as
       // heating.
       ColorChange();
       GameUI.instance.UpdateRightBoost(pressTime);
       
    }

    public void MobileInputUpdate()
    {
        if (GameUI.instance.RightBt.PushState == EPushState.Down)
        {
            GamePlayStart();
            ps.Play();
            // Play Effect
            GameUI.instance.RightBt.PushState = EPushState.Press;

            if (!ad.isPlaying)
            {
                ad.Play();
                ad.volume = 1.0f;
            }
            else
            {
                ad.volume = 1.0f;
            }

            accelTime = 0;

            ExternalForce();
        }

        // Force follows RightBt.Pressing, not PushState, so on mobile the button's own Pressing
        // flag decides whether force is applied.
        if (GameUI.instance.RightBt.Pressing)
        {
            PressingProcess();

        }
        else
        {

            if (pressTime > 0.0f)
            {
                pressTime -= StageData.instance.RightCoolSpeed * Time.deltaTime;
            }
            else
            {
                pressTime = 0.0f;
            }
        }


        if (GameUI.instance.RightBt.PushState == EPushState.Up)
        {
            // Stop Effect
            ps.Stop();
            GameUI.instance.RightBt.PushState = EPushState.None;
            ad.volume = 0.0f;

            accelTime = 0;
            GameUI.instance.SetRightPowerGage(0);
        }

        ColorChange();
        GameUI.instance.UpdateRightBoost(pressTime);
    }

    public void ShutDownPower()
    {
        // Resets only the active input type's state, so force does not resume when the freeze
        // ends.
        if (InputManager.instance.currentType == EInputType.KeyBoard)
        {
            ps.Stop();
            InputManager.instance.RightForceState = EPushState.None;
            ad.volume = 0.0f;
        }
        else if (InputManager.instance.currentType == EInputType.Mobile)
        {
            ps.Stop();
            GameUI.instance.RightBt.PushState = EPushState.None;
            ad.volume = 0.0f;
        }
    }

    public void ColorChange()
    {
        Color setColor = mat.color;

        // Both channels are derived from the original blue; with 1.0 blue, colorUnit 0.25 and
        // pressTime 3, blue and green become 0.25.
        setColor.b = maxColor - colorUnit * pressTime;
        setColor.g = maxColor - colorUnit * pressTime;

        mat.color = setColor;
    }

    public void PressingProcess()
    {
        float dt = Time.deltaTime;
        accelTime += dt;

        float force = StageData.instance.GetRightTotalPower();

        // Before GetRightTotalAccelTime elapses, force is the full power times the fraction of
        // that time passed: power 80 with accel time 4 gives 20 after 1 second.
        if (accelTime < StageData.instance.GetRightTotalAccelTime())
        {
            float unit = force / StageData.instance.GetRightTotalAccelTime();
            force = unit * accelTime;
        }

        GameUI.instance.SetRightPowerGage(force);
        // Continuous force along the thruster's local up, so its tilt sets the push direction.
        rd.AddForce(this.transform.up * force, ForceMode.Force);

        // A 0.02 step with an over-hit speed of 2 adds 0.04 heat.
        pressTime += dt * StageData.instance.GetTotalOverHitSpeed();            

        // Past RightTotalOverTime the heat is capped, control stops for good until Init, the joint
        // detaches, "SideEx" spawns at JointTr, and the object is deactivated.
        if (pressTime > StageData.instance.RightTotalOverTime)
        {
            // Break Effect
            pressTime = StageData.instance.RightTotalOverTime;
            Control = false;
            fj.connectedBody = null;
            HummingObjectPoolManager.instance.SpawnObject("SideEx", JointTr.position, JointTr.rotation);
            this.gameObject.SetActive(false);
        }
    }
    void OnTriggerEnter(Collider other)
    {
        // Plain clouds reduce right power, refresh both power gauges and scale velocity by the
        // ratio for their size. The effect sits on the cloud bounds nearest this thruster.
        if (other.CompareTag("SmallCloud"))
        {
            Vector3 exPos = other.bounds.ClosestPoint(this.transform.position);
            HummingObjectPoolManager.instance.SpawnObject("CloudEx", exPos, Quaternion.identity);

            StageData.instance.GotRightPowerDamage();
            GameUI.instance.UpdatePowerGage();
            rd.velocity = rd.velocity * StageData.instance.GetCloudSpeedRatio(ECloudType.Small, false);
        }

        if (other.CompareTag("NormalCloud"))
        {
            Vector3 exPos = other.bounds.ClosestPoint(this.transform.position);
            HummingObjectPoolManager.instance.SpawnObject("CloudEx", exPos, Quaternion.identity);

            StageData.instance.GotRightPowerDamage();
            GameUI.instance.UpdatePowerGage();
            rd.velocity = rd.velocity * StageData.instance.GetCloudSpeedRatio(ECloudType.Normal, false);

        }

        if (other.CompareTag("BigCloud"))
        {
            Vector3 exPos = other.bounds.ClosestPoint(this.transform.position);
            HummingObjectPoolManager.instance.SpawnObject("CloudEx", exPos, Quaternion.identity);

            StageData.instance.GotRightPowerDamage();
            GameUI.instance.UpdatePowerGage();
            rd.velocity = rd.velocity * StageData.instance.GetCloudSpeedRatio(ECloudType.Big, false);
        }

        // Any electric cloud uses the Small ratio with the second argument true. Hitting another
        // one while frozen restarts the full FreezeTime.
        if (other.CompareTag("NormalElecCloud") || other.CompareTag("BigElecCloud") || other.CompareTag("SmallElecCloud"))
        {
            Vector3 exPos = other.bounds.ClosestPoint(this.transform.position);
            HummingObjectPoolManager.instance.SpawnObject("ElecCloudEx", exPos, Quaternion.identity);

            shutDown = true;
            freezCountTime = StageData.instance.FreezeTime;
            objElec.SetActive(true);
            ShutDownPower();
            rd.velocity = rd.velocity * StageData.instance.GetCloudSpeedRatio(ECloudType.Small, true);
        }
    }

    void OnCollisionEnter(Collision collision)
    {

        // Same break sequence as overheating, without touching pressTime.
        if (collision.collider.CompareTag("EnemyRocket"))
        {
            Control = false;
            fj.connectedBody = null;
            HummingObjectPoolManager.instance.SpawnObject("SideEx", JointTr.position, JointTr.rotation);
            this.gameObject.SetActive(false);
        }

        // After the durability loss, the gauges refresh before StageData recalculates the total
        // over-time. colorUnit stays until ResetColorUnit is called.
        if (collision.collider.CompareTag("Star") || collision.collider.CompareTag("SmallStar") || collision.collider.CompareTag("BigStar"))
        {
            StageData.instance.GotRightDurabilityDamage();
            GameUI.instance.UpdateOverHitTime();
            StageData.instance.UpdateTotalOverTime();
        }
    }

    void GamePlayStart()
    {
        // The first push moves Ready to Play; pushes in any other state leave it unchanged.
        if (PlayManager.instance.GetCurrentState() == EGameState.Ready)
        {
            PlayManager.instance.ChangeGameState(EGameState.Play);
        }
    }

    void ExternalForce()
    {
        // Positive z here, opposite to the left thruster's shock, with the same magnitude.
        Vector3 force = new Vector3(0, 0, StageData.instance.GetTotalExternalForce());
        StageData.instance.objPlayer.GetComponent<Player>().SetExternalShock(force);
    }

    public void ResetColorUnit()
    {
        // Recomputes the tint step from the current right over-hit time after that time changes.
        colorUnit = originColor.b / StageData.instance.GetRightTotalOverHitTime();
    }

    public void AudioSet(bool set)
    {
        // Enables or disables the whole AudioSource, independent of the release mute.
        if(set)
        {
            ad.enabled = true;
        }
        else
        {
            ad.enabled = false;
        }
    }

    public void RefreshHitting()
    {
        // Drops the heat to zero; the visuals follow on the next step that is not frozen.
        pressTime = 0.0f;
    }
}
