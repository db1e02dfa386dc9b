/*
 * Drives one thruster body held to the player by a FixedJoint. Each physics step it reads the left
 * push state from either InputManager (keyboard) or the on-screen LeftBt (mobile), ramps an upward
 * force, and builds heat in pressTime that cools on release and tints the material. Heat past
 * StageData's LeftTotalOverTime, or a hit from an EnemyRocket, releases the joint and deactivates
 * the object; Init later reattaches it. Electric clouds freeze input for FreezeTime, plain clouds
 * cost power and slow the body, and stars cut durability, with tuning read from StageData and
 * gauges refreshed through GameUI.
 */
using UnityEngine;

public class ForceLeft : MonoBehaviour
{
    [HideInInspector]
    public Rigidbody rd;
    public ParticleSystem ps;

    /// <summary>
    /// Heat value. While pushing it grows by deltaTime times GetTotalOverHitSpeed; otherwise it
    /// shrinks by LeftCoolSpeed times deltaTime. It drives both the tint and the boost gauge.
    /// </summary>
    float pressTime;

    /// <summary>
    /// Amount of blue and green removed per unit of pressTime, so that both channels reach zero
    /// when pressTime equals the over-hit time read when this was computed.
    /// </summary>
    float colorUnit;
    float maxColor;
    /// <summary>
    /// Cleared when the thruster breaks or the stage is cleared. While it is false, FixedUpdate
    /// does nothing, and only Init sets it back.
    /// </summary>
    bool Control = true;

    FixedJoint fj;
    Material mat;
    Color originColor;

    public Transform JointTr;

    AudioSource ad;

    Vector3 originPos;

    /// <summary>
    /// Set by an electric cloud. While it is true, input handling and the speed clamp are skipped
    /// until freezCountTime runs out.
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
        // The starting blue channel becomes the full-strength value for both blue and green in
        // ColorChange.
        maxColor = originColor.b;

        // Example: a blue of 1.0 and an over-hit time of 4 give a colorUnit of 0.25.
        colorUnit = originColor.b / StageData.instance.GetLeftTotalOverHitTime();
        Control = true;

        ad = this.GetComponent<AudioSource>();
        // The boost clip loops and is muted rather than stopped on release, so later presses only
        // need to raise the volume.
        ad.loop = true;
        ad.clip = SoundManager.instance.GetClip(ESoundEffectType.Boost);

        // World position captured once; Init moves the body back here.
        originPos =this.transform.position;

        shutDown = false;
        freezCountTime = StageData.instance.FreezeTime;

        objElec.SetActive(false);

        pressTime = 0.0f;
        accelTime = 0.0f;
    }


    /// <summary>
    /// Reattaches a broken or drifted thruster for a new run. The joint is reconnected after the
    /// transform is reset so the body is bound to the player at its original offset.
    /// </summary>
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

        // Both the keyboard and the mobile push states are cleared, so a press held across the
        // reset is not treated as still going.
        InputManager.instance.LeftForceState = EPushState.None;
        GameUI.instance.LeftBt.PushState = EPushState.None;

        ps.Stop();
        // A full Stop, unlike the mute used on release, so the next Down restarts the clip from
        // the beginning.
        ad.Stop();
        // Init does not reactivate the GameObject, which a break deactivates.
        Control = true;
    }

    void FixedUpdate()
    {
        if(!Control)
        {
            return;
        }

        // On stage clear the push is cut and Control is cleared, but the rest of this step still
        // runs; later steps stop at the first check.
        if(GameUI.instance.GetGameClear())
        {
            ShutDownPower();
            Control = false;
        }

        if (shutDown)
        {            
            // Inside FixedUpdate, Time.deltaTime is the fixed step length, so the freeze lasts
            // about FreezeTime seconds of game time. The return skips input and the speed clamp
            // for the whole freeze.
            freezCountTime -= Time.deltaTime;
            if (freezCountTime <= 0.0f)
            {
                shutDown = false;
                freezCountTime = StageData.instance.FreezeTime;
                objElec.SetActive(false);
            }
            return;
        }

        // Only one input source is read per step. Any other input type skips input handling but
        // still clamps the speed.
        if(InputManager.instance.currentType == EInputType.KeyBoard)
        {
            InputUpdate();
        }
        else if(InputManager.instance.currentType == EInputType.Mobile)
        {
            MobileInputUpdate();
        }

        CheckMaximumSpeed();
        
    }

    void CheckMaximumSpeed()
    {
        // Caps linear speed at GetTotalMaximumSpeed while keeping the direction; for example, a
        // velocity of length 30 with a cap of 20 is scaled down to length 20.
        rd.velocity = Vector3.ClampMagnitude(rd.velocity, StageData.instance.GetTotalMaximumSpeed());
    }

    void CheckMaximumAngleSpeed()
    {
        rd.angularVelocity =Vector3.ClampMagnitude(rd.angularVelocity, 1.0f);
    }    

    public void InputUpdate()
    {
        // Down is handled once. It is rewritten to Press here, so the Press branch below also
        // applies force in this same step.
        if (InputManager.instance.LeftForceState == EPushState.Down)
        {
            GamePlayStart();
            ps.Play();
            // Play Effect

            InputManager.instance.LeftForceState = EPushState.Press;

            if (!ad.isPlaying)
            {
                ad.Play();
                ad.volume = 1.0f;
            }
            else
            {
                ad.volume = 1.0f;
            }

            // Resetting accelTime makes every new press ramp up from zero force again.
            accelTime = 0;

            ExternalForce();
        }

        if (InputManager.instance.LeftForceState == EPushState.Press)
        {
            PressingProcess();

        }
        else
        {
            // Cooling runs only while not pressing. A decrement larger than the remaining heat can
            // leave pressTime slightly negative for one step before the next step sets it to 0.
            if (pressTime > 0.0f)
            {
                pressTime -= StageData.instance.LeftCoolSpeed * Time.deltaTime;
            }
            else
            {
                pressTime = 0.0f;
            }

        }

        // Up is turned into None here, so it is handled for a single step. The power gauge is
        // zeroed, and the looping audio is muted rather than stopped.
        if (InputManager.instance.LeftForceState == EPushState.Up)
        {
            // Stop Effect
            ps.Stop();
            InputManager.instance.LeftForceState = EPushState.None;
            ad.volume = 0.0f;

            accelTime = 0;
            GameUI.instance.SetLeftPowerGage(0);
        }

        // Tint and gauge refresh on every step that is not frozen, pressed or not, so they also
        // follow cooling.
        ColorChange();
        GameUI.instance.UpdateLeftBoost(pressTime);        
    }

    public void MobileInputUpdate()
    {
        if (GameUI.instance.LeftBt.PushState == EPushState.Down)
        {
            GamePlayStart();
            ps.Play();
            // Play Effect

            GameUI.instance.LeftBt.PushState = EPushState.Press;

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

        // Unlike the keyboard path, force depends on LeftBt.Pressing rather than on PushState
        // being Press, so a Down rewritten to Press here applies force only if Pressing is also
        // true.
        if (GameUI.instance.LeftBt.Pressing)
        {
            PressingProcess();

        }
        else
        {
            if (pressTime > 0.0f)
            {
                pressTime -= StageData.instance.LeftCoolSpeed * Time.deltaTime;
            }
            else
            {
                pressTime = 0.0f;
            }

        }

        if (GameUI.instance.LeftBt.PushState == EPushState.Up)
        {
            // Stop Effect
            ps.Stop();
            GameUI.instance.LeftBt.PushState = EPushState.None;
            ad.volume = 0.0f;

            accelTime = 0;
            GameUI.instance.SetLeftPowerGage(0);
        }

        ColorChange();
        GameUI.instance.UpdateLeftBoost(pressTime);
    }

    public void ShutDownPower()
    {
        // Clears the push state only for the active input type, so a press in progress does not
        // carry on after the freeze ends.
        if(InputManager.instance.currentType == EInputType.KeyBoard)
        {
            ps.Stop();
            InputManager.instance.LeftForceState = EPushState.None;
            ad.volume = 0.0f;
        }
        else if(InputManager.instance.currentType == EInputType.Mobile)
        {
            ps.Stop();
            GameUI.instance.LeftBt.PushState = EPushState.None;
            ad.volume = 0.0f;
        }
    }    

    public void ColorChange()
    {
        Color setColor = mat.color;

        // Blue and green both start from the original blue value. With a blue of 1.0, colorUnit
        // 0.25 and pressTime 2, each becomes 0.5, shifting the tint toward red; alpha is left as
        // it was.
        setColor.b = maxColor - colorUnit * pressTime;
        setColor.g = maxColor - colorUnit * pressTime;

        mat.color = setColor;
    }

    public void PressingProcess()
    {
        float dt = Time.deltaTime;
        accelTime += dt;
        float force = StageData.instance.GetLeftTotalPower();

        // Linear ramp: before the accel time is reached, force grows in proportion to how long the
        // button has been held. With a total power of 100 and an accel time of 2, the force is 50
        // after 1 second and the full 100 from 2 seconds on.
        if (accelTime < StageData.instance.GetLeftTotalAccelTime())
        {
            //0부터 가중치까지 누적시간 대비 가속
            float unit = force / StageData.instance.GetLeftTotalAccelTime();
            force = unit * accelTime;            
        }

        GameUI.instance.SetLeftPowerGage(force);
        
        // Applied as continuous force along the thruster's own up axis, so a tilted thruster
        // pushes at an angle.
        rd.AddForce(this.transform.up * force, ForceMode.Force);

        // With an over-hit speed of 1.5 and a 0.02 step, pressTime grows by 0.03 per step.
        pressTime += dt * StageData.instance.GetTotalOverHitSpeed();            

        // Overheating breaks the thruster: pressTime is capped, Control is cleared so no further
        // steps run, the joint is released, "SideEx" spawns at JointTr, and the object is
        // deactivated.
        if (pressTime > StageData.instance.LeftTotalOverTime)
        {
            // Break Effect

            pressTime = StageData.instance.LeftTotalOverTime;
            Control = false;
            fj.connectedBody = null;
            HummingObjectPoolManager.instance.SpawnObject("SideEx", JointTr.position, JointTr.rotation);
            this.gameObject.SetActive(false);
        }
    }
    void OnTriggerEnter(Collider other)
    {
        // Each plain cloud size costs power through StageData, refreshes both power gauges, and
        // scales velocity by that size's ratio. The effect is placed on the cloud's bounds at the
        // point nearest this thruster.
        if (other.CompareTag("SmallCloud"))
        {
            Vector3 exPos = other.bounds.ClosestPoint(this.transform.position);
            HummingObjectPoolManager.instance.SpawnObject("CloudEx", exPos, Quaternion.identity);

            StageData.instance.GotLeftPowerDamage();
            GameUI.instance.UpdatePowerGage();
            rd.velocity = rd.velocity * StageData.instance.GetCloudSpeedRatio(ECloudType.Small, false);
        }

        if (other.CompareTag("NormalCloud"))
        {
            Vector3 exPos = other.bounds.ClosestPoint(this.transform.position);
            HummingObjectPoolManager.instance.SpawnObject("CloudEx", exPos, Quaternion.identity);

            StageData.instance.GotLeftPowerDamage();
            GameUI.instance.UpdatePowerGage();
            rd.velocity = rd.velocity * StageData.instance.GetCloudSpeedRatio(ECloudType.Normal, false);
        }

        if(other.CompareTag("BigCloud"))
        {
            Vector3 exPos = other.bounds.ClosestPoint(this.transform.position);
            HummingObjectPoolManager.instance.SpawnObject("CloudEx", exPos, Quaternion.identity);

            StageData.instance.GotLeftPowerDamage();
            GameUI.instance.UpdatePowerGage();
            rd.velocity = rd.velocity * StageData.instance.GetCloudSpeedRatio(ECloudType.Big, false);
        }

        // All three electric cloud sizes use the Small ratio with the second argument true. A new
        // hit during a freeze restarts the timer from the full FreezeTime.
        if (other.CompareTag("NormalElecCloud") || other.CompareTag("BigElecCloud") || other.CompareTag("SmallElecCloud"))
        {
            Vector3 exPos = other.bounds.ClosestPoint(this.transform.position);
            HummingObjectPoolManager.instance.SpawnObject("ElecCloudEx", exPos, Quaternion.identity);

            shutDown = true;
            freezCountTime = StageData.instance.FreezeTime;
            objElec.SetActive(true);
            ShutDownPower();
            rd.velocity = rd.velocity * StageData.instance.GetCloudSpeedRatio(ECloudType.Small, true);
            //출력 감소, 엘렉 이펙트
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        
        // A rocket hit breaks the thruster the same way overheating does, but leaves pressTime
        // unchanged.
        if(collision.collider.CompareTag("EnemyRocket"))
        {
            Control = false;
            fj.connectedBody = null;
            HummingObjectPoolManager.instance.SpawnObject("SideEx", JointTr.position, JointTr.rotation);
            this.gameObject.SetActive(false);
        }

        if (collision.collider.CompareTag("Star") || collision.collider.CompareTag("SmallStar") || collision.collider.CompareTag("BigStar"))
        {
            // The gauges are refreshed after the durability loss and before UpdateTotalOverTime
            // runs. colorUnit is not recomputed here; ResetColorUnit does that.
            StageData.instance.GotLeftDurabilityDamage();
            GameUI.instance.UpdateOverHitTime();
            StageData.instance.UpdateTotalOverTime();
        }
    }

    void GamePlayStart()
    {
        // Only the Ready state moves to Play, so the first push starts the run and later pushes
        // leave the state alone.
        if(PlayManager.instance.GetCurrentState() == EGameState.Ready)
        {
            PlayManager.instance.ChangeGameState(EGameState.Play);
        }
    }

    void ExternalForce()
    {
        // The left thruster sends a shock along negative z with magnitude GetTotalExternalForce;
        // the right thruster sends the same along positive z.
        Vector3 force = new Vector3(0, 0, -StageData.instance.GetTotalExternalForce());
        StageData.instance.objPlayer.GetComponent<Player>().SetExternalShock(force);
    }

    public void ResetColorUnit()
    {
        // Call this after the over-hit time changes, so the tint again reaches zero blue and green
        // at the new limit.
        colorUnit = originColor.b / StageData.instance.GetLeftTotalOverHitTime();
    }

    public void AudioSet(bool set)
    {
        // Toggles the AudioSource component itself, which is separate from the volume muting used
        // on release.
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
        // Clears the heat at once; the tint and boost gauge catch up on the next step that is not
        // frozen.
        pressTime = 0.0f;
    }
}
