/*
 * Trigger zone that tracks living enemies inside it and, every tenth frame during gameplay, tells
 * the player whether the zone lies off the left or right of the screen. The trigger callbacks add
 * and remove enemies, and LateUpdate prunes the dead ones. The chosen side is stored through
 * CurrentType, whose setter notifies the player and fades a looping warning sound in or out. Each
 * area registers itself in GamingManager.WaringAreas at Start and removes itself on destroy.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Collider))]
public class WarningArea : MonoBehaviour
{
    private const int checkIntervalFrames = 10;

    private WarningType currentType = WarningType.NoWarning;
    private bool enemyOn = false;

    private GameObject _gameObject;
    public AudioClip warningAudio;
    private AudioSource warningAudioSource;
    private TweenVolume warningAudioTweenVolume;
    private Transform _transform;
    

    /// <summary>
    /// The AudioSource is added on first use, silent and looping, and the tween raises its volume
    /// to NGUITools.soundVolume over 0.3 s. Later calls replay that tween forward, and
    /// StopWarningAudio plays it in reverse to fade back to silence.
    /// </summary>
    protected virtual void PlayWarningAudio()
    {
        if (warningAudioSource == null)
        {
            warningAudioSource = _gameObject.AddComponent<AudioSource>();
            warningAudioSource.clip = warningAudio;
            warningAudioSource.volume = 0;
            warningAudioSource.loop = true;
            warningAudioSource.Play();
            warningAudioSource.minDistance = 20f;
        }

        if (warningAudioTweenVolume == null)
        {
            warningAudioTweenVolume = TweenVolume.Begin(_gameObject, 0.3f, NGUITools.soundVolume);
        }
        else
        {
            warningAudioTweenVolume.PlayForward();
        }

    }

    protected virtual void StopWarningAudio()
    {
        if (warningAudioSource != null)
        {
            warningAudioTweenVolume.PlayReverse();
        }
    }

    public WarningType CurrentType
    {
        get { return currentType; }
        set
        {
            // Only an actual change notifies the player and starts or stops the sound, so
            // assigning the same value on each check does nothing.
            if (currentType != value)
            {
                currentType = value;
                if (GamingManager.Player != null && GamingManager.Player.RefreshWaring != null)
                {
                    GamingManager.Player.RefreshWaring.TrySend();
                }

                if (currentType != WarningType.NoWarning)
                {
                    PlayWarningAudio();
                }
                else
                {
                    StopWarningAudio();
                }
            }
        }
    }

	// Use this for initialization
	void Start () {
        enemyOn = false;
        _transform = transform;
        GamingManager.WaringAreas.Add(this);
        _gameObject = gameObject;
	}

    void OnDestroy()
    { 
        if (GamingManager.WaringAreas != null)
        {
            GamingManager.WaringAreas.Remove(this);
        }
    }

    void OnTriggerStay(Collider other)
    {
    }

    void OnTriggerEnter(Collider other)
    {
        // Uses the collider's root, so a hit on any child collider of an enemy counts; enemies
        // that are already dead are ignored on entry.
        EnemyAIWithNavAgent enemy = other.transform.root.GetComponent<EnemyAIWithNavAgent>();
        if (enemy != null && enemy.isAlive)
        {
            enemies.Add(enemy);
            enemyOn = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Matches by root transform, the same object whose component was stored on entry;
        // untracked objects match nothing and change nothing.
        IEnemyAI enemy = enemies.Find(e => e.EnemyTransform == other.transform.root);
        if (enemy != null)
        {
            enemies.Remove(enemy);
            if (enemies.Count == 0)
            {
                enemyOn = false;
            }
        }
    }
    private List<IEnemyAI> enemies = new List<IEnemyAI>();

    void LateUpdate()
    {
        if (isNeedHandle())
        {
            // Warnings show only while an enemy is inside and the UI is in its gaming state;
            // otherwise the type resets to NoWarning.
            if (enemyOn && UIController.Instance.StateMachine.currentState is GamingUIState)
            {
                List<IEnemyAI> tempEnemies = new List<IEnemyAI>();
                foreach (var enemy in enemies)
                {
                    if (enemy.isAlive)
                    {
                        tempEnemies.Add(enemy);
                    }
                }

                enemies= tempEnemies;
                if (enemies.Count == 0)
                {
                    enemyOn = false;
                    // The rerun in the same frame passes the interval check again and, with
                    // enemyOn now false, takes the else branch to clear the warning.
                    LateUpdate();
                    return;
                }

                if(GamingManager.PlayerFPSCamera!=null){

                    // Viewport x is 0 at the left edge and 1 at the right, and z is the depth,
                    // negative when the point is behind the camera.
                    Vector3 viewPortPoint = GamingManager.PlayerFPSCamera.camera.WorldToViewportPoint(_transform.position);
                    CurrentType = CaculateWarningArea(viewPortPoint);
                }
            }
            else
            {
                CurrentType = WarningType.NoWarning;
            }
        }       
    }

    private WarningType CaculateWarningArea(Vector3 viewPortPoint)
    {
        // Behind the camera the projection mirrors sideways, so the sides swap. x = -0.3 with z =
        // 5 is off the left edge, but with z = -5 the zone is behind and to the right. Any x
        // within 0..1 gives NoWarning.
        if ((viewPortPoint.x > 1f && viewPortPoint.z >= 0) || (viewPortPoint.x < 0f && viewPortPoint.z < 0))
        {
            return WarningType.WarningOnRight;
        }

        if ((viewPortPoint.x < 0f && viewPortPoint.z >= 0) || (viewPortPoint.x > 1f && viewPortPoint.z < 0) )
        {
            return WarningType.WarningOnLeft;
        }

        return WarningType.NoWarning;
    }

    private bool isNeedHandle()
    {
        // With an interval of 10, only frames 10, 20, 30 and so on are handled, so the warning can
        // lag by up to nine frames.
        return Time.frameCount % checkIntervalFrames == 0;
    }


}
