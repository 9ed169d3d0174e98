/*
 * Drives an enemy with a NavMeshAgent that walks toward a target, fights it, takes damage, freezes
 * and reports player kills. Update counts down a refresh timer; RefreshTheTarget then asks
 * TargetPosition for a goal and steers the agent there. Update also starts the attacks when a
 * target is in range, and those repeat on a shared vp_Timer handle. Every state change made
 * through the AIState setter stops or resumes the agent and fires an animator trigger. The enemy
 * is meant to be pooled: OnSpawned runs Start again, and OnDisable resets fields, parks the object
 * far away and unregisters it from GamingManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyAIWithNavAgent : HumanoidEnemyDamageHandler, IEnemyAI, IBase {
    /// <summary>
    /// Hides the inherited member with `new`; Awake looks in children first and falls back to this
    /// object.
    /// </summary>
    new Animator animator;
    private NavMeshAgent agent;
    /// <summary>
    /// Looks the component up once and caches it; if none exists it logs an error and adds one, so
    /// callers get an agent after the first access.
    /// </summary>
    protected NavMeshAgent Agent {
        get {
            if (agent == null) {
                agent = GetComponent<NavMeshAgent>();
            }

            if (agent == null) {
                Debug.LogError("Add agent on " + name);
                agent = _gameObject.AddComponent<NavMeshAgent>();
            }
            return agent;
        }
    }

    public float MoveSpeed = 4;
    // MoveSpeed with the map's doubling from Awake, given back to a recovering, thawed or pooled
    // enemy.
    float mapMoveSpeed;
    public float DamageSpeedRecoveryDuration = 2;


    protected GameObject _gameObject;
    protected Transform _transform;
    public Transform EnemyTransform { get { return _transform; } }
    protected Rigidbody _rigidbody;

    public float animationSpeed = 0.5f;
    public float SeekingRange = 10;
    public float Frequency = 0.5f;

    float m_refreshTarget = 0;
    protected ISurvivorAI currentSurvivorTarget;
    protected IBuilding currentBuildingTarget;

    public float AttackRange = 1;
    public float AttackFrequency = 1;
    public float AttackDamage = 1;

    /// <summary>
    /// Writing this field directly skips the setter's agent and animator side effects; Start and
    /// OnDisable rely on that to reset the state quietly.
    /// </summary>
    public EnemyAIState currentAIState;
    public EnemyAIState AIState {
        get { return currentAIState; }
        // Once the state is Succeed, the setter ignores every later value. Side effects run only
        // while the object is active and enabled: Dead, Damaged and Attacking stop the agent,
        // reset the walking-audio timer and fire a trigger; Succeed resumes the agent and counts
        // one success; any other state resumes the agent.
        private set {
            if (currentAIState != EnemyAIState.Succeed) {
                currentAIState = value;
                if (_gameObject != null && enabled && _gameObject.activeInHierarchy) {
                    switch (currentAIState) {
                        case EnemyAIState.Succeed:
                            Agent.Resume();
                            GamingManager.SucceededEnemies++;
                            break;
                        case EnemyAIState.Dead:
                            Agent.Stop();
                            m_playWalkingAudio = PlayWalkingAudioFrequence;
                            animator.SetTrigger("Dying");
                            break;
                        case EnemyAIState.Damaged:
                            Agent.Stop();
                            m_playWalkingAudio = PlayWalkingAudioFrequence;
                            animator.SetTrigger("Beaten");
                            break;
                        case EnemyAIState.Attacking:
                            Agent.Stop();
                            m_playWalkingAudio = PlayWalkingAudioFrequence;
                            animator.SetTrigger("Attack");
                            break;
                        default:
                            Agent.Resume();
                            if (HeadShotAnimation) {
                                animator.SetBool("HeadShot", false);
                            }

                            break;
                    }
                }
            }
        }
    }

    public int exp = 1;
    public int score = 1;
    public int coin = 1;

    public bool HeadShotAnimation = false;


    public bool isAlive { get { return m_CurrentHealth > 0; } }

    protected override void Awake() {
        base.Awake();

        animator = GetComponentInChildren<Animator>();
        currentAIState = EnemyAIState.Init;
        if (animator == null) {
            animator = GetComponent<Animator>();
        }
        animator.speed = animationSpeed;
        _transform = transform;
        _gameObject = gameObject;
        _rigidbody = GetComponent<Rigidbody>();

        // With MoveSpeed 4, the DailyMap gives speed 8 and acceleration 8, and other maps give 4
        // and 4.
        int speedFactor = 1;
        if (GameController.CurrentPlayingMap == GameMap.DailyMap) {
            speedFactor = 2;
        }
        mapMoveSpeed = MoveSpeed * speedFactor;
        Agent.speed = mapMoveSpeed;
        Agent.acceleration = MoveSpeed * speedFactor;
    }

    // Use this for initialization
    protected override void Start() {
        // Start runs again on every spawn, so it subscribes again each time; OnDisable
        // unsubscribes to keep the pair balanced.
        GamingManager.DoFreezeEnemies += FreezeEnemy;
        GamingManager.FreezeAllDelegate += FreezeEnemy;

        // Writing the field directly clears a Succeed state left from a previous use, which the
        // setter would refuse to change.
        currentAIState = EnemyAIState.Init;
        base.Start();
        currentSurvivorTarget = null;
        currentBuildingTarget = null;
        if (GamingManager.Enemies != null) {
            GamingManager.Enemies.Add(this);
        }
        // Only area bit 0 is walkable until EnemyWins widens the mask.
        Agent.walkableMask = 1;
        m_playWalkingAudio = PlayWalkingAudioFrequence;

        // Keeps the agent in place until the first target refresh picks a real goal.
        Agent.destination = _transform.position;
    }

    protected override void OnSpawned() {
        Start();
    }

    protected virtual void OnEnable() {
        GamingManager.CharactorsCount ++;
    }

    protected virtual void OnDisable() {
        GamingManager.DoFreezeEnemies -= FreezeEnemy;
        GamingManager.FreezeAllDelegate -= FreezeEnemy;
        // Set directly, so no Dying trigger fires when the object is disabled.
        currentAIState = EnemyAIState.Dead;
        m_CurrentHealth = 0;
        currentSurvivorTarget = null;
        currentBuildingTarget = null;
        _transform.localRotation = Quaternion.identity;
        if (GamingManager.Enemies != null) {
            GamingManager.Enemies.Remove(this);
        }
        foreach( Transform t in _transform) {
            t.localPosition = Vector3.zero;
        }
        // The speed is restored with the DailyMap doubling applied in Awake.
        Agent.speed = mapMoveSpeed;
        Agent.velocity = Vector3.zero;
        // Moves the pooled object far from play so it cannot be hit or targeted while inactive.
        _transform.position = new Vector3(9999, 9999, 9999);
        GamingManager.CharactorsCount--;
    }

    /// <summary>
    /// Resets the countdown to Frequency before anything else, so a skipped refresh still waits a
    /// full interval. It skips the refresh while dead, succeeded, frozen or attacking, or when the
    /// path is invalid, and it calls SetDestination only when the goal has moved.
    /// </summary>
    protected virtual void RefreshTheTarget() {
        m_refreshTarget = Frequency;
        if (AIState != EnemyAIState.Dead && AIState != EnemyAIState.Succeed
            && AIState != EnemyAIState.Freezing && AIState != EnemyAIState.Attacking
            && Agent.pathStatus != NavMeshPathStatus.PathInvalid) {
            Vector3 targetPosition = TargetPosition();
            if (Agent.destination != targetPosition) {
                Agent.SetDestination(targetPosition);
            }
        }
    }

    /// <summary>
    /// Priority is a live current survivor; then, only while Rushing, the first live survivor in
    /// range that has fewer than two enemies; then a live current building; then the base building;
    /// then the rush position. The last two set Rushing, so an Init enemy first heads to a building
    /// and can pick up survivors on a later refresh. With SeekingRange 10, squared distances up to
    /// 100 count.
    /// </summary>
    protected virtual Vector3 TargetPosition() {
        if (currentSurvivorTarget != null && currentSurvivorTarget.isAlive) {
            return currentSurvivorTarget.SurvivorTransform.position;
        }
        if (AIState == EnemyAIState.Rushing) {
            foreach (ISurvivorAI survivor in GamingManager.Survivers) {
                if (survivor.EnemiesCount < 2 && survivor.isAlive) {
                    Vector3 dis = survivor.SurvivorTransform.position - _transform.position;
                    if (dis.sqrMagnitude <= SeekingRange * SeekingRange) {
                        currentSurvivorTarget = survivor;
                        return currentSurvivorTarget.SurvivorTransform.position;
                    }
                }
            }
        }

        if (currentBuildingTarget != null && currentBuildingTarget.isAlive) {
            return currentBuildingTarget.BuildingPosition;
        }

        currentBuildingTarget = GamingManager.BaseBuilding;
        if (currentBuildingTarget != null && currentBuildingTarget.isAlive) {
            AIState = EnemyAIState.Rushing;
            return currentBuildingTarget.BuildingPosition;
        }

        AIState = EnemyAIState.Rushing;
        return GamingManager.EnemyRushTargetPosition;
    }

    public AudioClip[] WalkingAudios = null;
    float m_playWalkingAudio = 0;
    public float PlayWalkingAudioFrequence = 5;

    protected virtual void Update() {
        // With Frequency 0.5 the target is refreshed about twice a second.
        m_refreshTarget -= Time.deltaTime;
        if (m_refreshTarget < 0) {
            RefreshTheTarget();
        }
        if (AIState != EnemyAIState.Dead) {
            // The squared speed is passed to the animator, so 2 m/s reads as 4.
            animator.SetFloat("Speed", Agent.velocity.sqrMagnitude);
            if (AIState != EnemyAIState.Freezing && AIState != EnemyAIState.Succeed) {
                if (AIState != EnemyAIState.Attacking) {
                    // A survivor in range takes precedence; the building is checked only when no
                    // survivor attack started this frame.
                    bool attackingSurvivor = false;
                    if (currentSurvivorTarget != null && currentSurvivorTarget.isAlive) {
                        if ((currentSurvivorTarget.SurvivorTransform.position - _transform.position).sqrMagnitude <= AttackRange * AttackRange) {
                            StartAttackTargetSurvivor();
                            attackingSurvivor = true;
                        }
                    }
                    if (!attackingSurvivor && currentBuildingTarget != null) {
                        if ((currentBuildingTarget.BuildingPosition - _transform.position).sqrMagnitude <= AttackRange * AttackRange) {
                            StartAttackTargetBuilding();
                        }
                    }

                    if (AIState != EnemyAIState.Damaged) {
                        // Counts down while walking and plays a random clip once the timer runs
                        // out and the source is idle. The int Range excludes its upper bound, so
                        // every index is valid.
                        if (m_playWalkingAudio <= 0) {
                            if (!m_Audio.isPlaying) {
                                m_playWalkingAudio = PlayWalkingAudioFrequence;
                                m_Audio.PlayOneShot(WalkingAudios[Random.Range(0, WalkingAudios.Length)]);
                            }
                        }
                        else {
                            m_playWalkingAudio -= Time.deltaTime;
                        }
                    }

                }

                // The else means only one dead target is cleared per frame; the other is picked up
                // on the next frame.
                if (currentSurvivorTarget != null && !currentSurvivorTarget.isAlive) {
                    AIState = EnemyAIState.Init;
                    currentSurvivorTarget = null;
                }
                else if (currentBuildingTarget != null && !currentBuildingTarget.isAlive) {
                    AIState = EnemyAIState.Init;
                    currentBuildingTarget = null;
                }
                // Keeps the enemy facing its target while attack timers are running.
                if (AIState == EnemyAIState.Attacking) {
                    if (currentSurvivorTarget != null && currentSurvivorTarget.isAlive) {
                        _transform.LookAt(currentSurvivorTarget.SurvivorTransform);
                    }
                    else if (currentBuildingTarget != null && currentBuildingTarget.isAlive) {
                        _transform.LookAt(currentBuildingTarget.BuildingPosition);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A lethal hit sets Dead and halts the agent. Any other hit stuns the enemy for
    /// DamageSpeedRecoveryDuration seconds, and a pending recovery is cancelled so each hit
    /// restarts the window: with duration 2, hits at 0 s and 1 s leave it moving again at 3 s.
    /// Recovery is skipped if the enemy died or froze in the meantime.
    /// </summary>
    public override void Damage(float damage) {
        base.Damage(damage);
        if (m_CurrentHealth <= 0) {
            AIState = EnemyAIState.Dead;
            Agent.speed = 0;
            Agent.velocity = Vector3.zero;
        }
        else {
            if (DamageSpeedRecoveryDuration > 0) {
                AIState = EnemyAIState.Damaged;
                Agent.speed = 0;
                Agent.velocity = Vector3.zero;
                if (damageRecoverHandler.Active) {
                    damageRecoverHandler.Cancel();
                }
                vp_Timer.In(DamageSpeedRecoveryDuration, () => {
                    if (AIState != EnemyAIState.Dead && AIState != EnemyAIState.Freezing) {
                        Agent.speed = mapMoveSpeed;
                        AIState = EnemyAIState.Init;
                    }
                }, damageRecoverHandler);
            }
        }
    }

    vp_Timer.Handle damageRecoverHandler = new vp_Timer.Handle();
    vp_Timer.Handle attackHandler = new vp_Timer.Handle();

    private object lockObj = new object();
    /// <summary>
    /// The alive check comes before Damage, so hits on a dead enemy do nothing; only the hit that
    /// takes health to zero or below reports the kill and sets the headshot pose.
    /// </summary>
    public virtual void PlayerCauseDamage(float damage, bool isHeadShot = false) {
        lock (lockObj) {
            if (isAlive) {
                Damage(damage);
                if (isHeadShot) {
                    if (GamingManager.Player.ShowGameMessage != null) {
                        GamingManager.Player.ShowGameMessage.TrySend(Localization.Get("msg-headshot"));
                    }
                }
                if (!isAlive) {
                    if (HeadShotAnimation) {
                        animator.SetBool("HeadShot", isHeadShot);
                    }

                    ReportPlayerKill(isHeadShot);

                }
            }
        }
    }


    /// <summary>
    /// Tells the survivor it is under attack, then lands the first strike at once.
    /// </summary>
    void StartAttackTargetSurvivor() {
        _transform.LookAt(currentSurvivorTarget.SurvivorTransform);
        currentSurvivorTarget.AttackedByEnemy(this);
        DoAttackTargetSurvivor();
    }

    /// <summary>
    /// Each strike sets Attacking and deals AttackDamage. If the survivor is still alive and in
    /// range, the next strike comes after AttackFrequency; otherwise, after one more interval, the
    /// target is dropped and the state goes back to Init so a new target can be chosen.
    /// </summary>
    void DoAttackTargetSurvivor() {
        if (AIState != EnemyAIState.Dead && AIState != EnemyAIState.Freezing && currentSurvivorTarget != null) {
            AIState = EnemyAIState.Attacking;
            currentSurvivorTarget.ZombieCauseDamage(AttackDamage);
            if (currentSurvivorTarget.isAlive) {
                if ((currentSurvivorTarget.SurvivorTransform.position - _transform.position).sqrMagnitude <= AttackRange * AttackRange) {
                    // The attack timers share one handle, so an attack started again replaces the
                    // pending call rather than adding a second chain. A pending call can still fire
                    // after a freeze or death; the state check at the top stops it from attacking.
                    vp_Timer.In(AttackFrequency, DoAttackTargetSurvivor, attackHandler);
                    return;
                }
            }

            vp_Timer.In(AttackFrequency, () => {
                currentSurvivorTarget = null;
                AIState = EnemyAIState.Init;
            }, attackHandler);

        }
    }

    void StartAttackTargetBuilding() {
        DoAttackTargetBuilding();
    }

    /// <summary>
    /// Unlike survivor attacks there is no range check: strikes repeat every AttackFrequency until
    /// the building dies, then the target is cleared after one more interval.
    /// </summary>
    void DoAttackTargetBuilding() {
        if (AIState != EnemyAIState.Dead && AIState != EnemyAIState.Freezing && currentBuildingTarget != null) {
            AIState = EnemyAIState.Attacking;
            currentBuildingTarget.Damage(AttackDamage);
            if (currentBuildingTarget.isAlive) {
                vp_Timer.In(AttackFrequency, DoAttackTargetBuilding, attackHandler);
            }
            else {
                vp_Timer.In(AttackFrequency, () => {
                    currentBuildingTarget = null;
                    AIState = EnemyAIState.Init;
                }, attackHandler);

            }
        }
    }

    /// <summary>
    /// Handles both freeze events. Dead or succeeded enemies are ignored. Freezing zeroes speed and
    /// velocity; unfreezing restores the map speed and refreshes the target at once instead of
    /// waiting for the timer.
    /// </summary>
    void FreezeEnemy(bool isFreeze) {
        if (Agent == null) {
            return;
        }
        if (!isAlive) {
            return;
        }
        if (AIState != EnemyAIState.Succeed) {
            if (isFreeze) {
                AIState = EnemyAIState.Freezing;
                Agent.speed = 0;
                Agent.velocity = Vector3.zero;
            }
            else {
                AIState = EnemyAIState.Init;
                Agent.speed = mapMoveSpeed;
                RefreshTheTarget();
            }
        }
    }

    public virtual void EnemyWins() {
        // Adds area bit 3 to bit 0, so the enemy can cross more of the navmesh on its way out.
        Agent.walkableMask = 9;
        if (Agent.pathStatus != NavMeshPathStatus.PathInvalid) {
            Agent.destination = GamingManager.EnemyRushTargetPosition;
            // Triple the base MoveSpeed without the map doubling: 4 gives 12 on every map.
            Agent.speed = 3 * MoveSpeed;
        }
    }

    /// <summary>
    /// Only a living enemy can succeed, and the setter then locks Succeed, so the success count
    /// goes up at most once per use.
    /// </summary>
    public virtual void EnemyEnteredTarget() {
        if (isAlive) {
            AIState = EnemyAIState.Succeed;
        }
    }

    protected virtual void ReportPlayerKill(bool isHeadShot) {
        GamingManager.KilledTheZombie(name, coin, exp, score);
        MissionManager.SimpleReportEnemyKills(GameController.CurrentPlayingMap, 1, isHeadShot, name);
    }
    void OnDestroy() {
        GamingManager.DoFreezeEnemies -= FreezeEnemy;
        GamingManager.FreezeAllDelegate -= FreezeEnemy;

        // Stops the coroutine by name, matching the way SetExploasion starts it.
        StopCoroutine("ExplosionCoroutine");
    }

    /// <summary>
    /// Restarting the coroutine means a second blast during the first restarts the full two-second
    /// window.
    /// </summary>
    public void SetExploasion() {
        StopCoroutine("ExplosionCoroutine");
        StartCoroutine("ExplosionCoroutine");
    }

    /// <summary>
    /// Stops the agent and hands the body to physics for two seconds, then makes the rigidbody
    /// kinematic again and resumes the agent.
    /// </summary>
    IEnumerator ExplosionCoroutine() {
        Agent.Stop();
        _rigidbody.isKinematic = false;
        yield return new WaitForSeconds(2);
        Agent.Resume();
        _rigidbody.isKinematic = true;
    }

}
