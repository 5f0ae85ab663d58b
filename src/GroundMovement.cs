/*
 * Raises the parent of the object tagged "Ground" toward a target height once a delay has passed
 * after SetBeginningTime. Killer children of that parent are switched off on wake, told to leave
 * out when movement starts, and given each frame's displacement as the ground climbs. Both sounds
 * start muted or unmuted from the saved "soundsState" setting.
 */
using UnityEngine;

public class GroundMovement : MonoBehaviour
{
    [SerializeField]
    private float timeBeforeMovement;
    [SerializeField]
    private AudioSource groundTriggerSound;
    [SerializeField]
    private AudioSource groundMovementSound;
    private bool gottaMove = false;
    [SerializeField]
    private float speedmax = 1.0f;
    private GameObject ground;
    [SerializeField]
    private float positionToReachOnY = 17.5f;
    private float speed = 0.0f;
    [SerializeField]
    private float mortalStakeSpeed = 6.0f;
    /// <summary>
    /// -1 means no start time is set, so the ground stays still until SetBeginningTime is called.
    /// </summary>
    private float beginningTime = -1.0f;

    private static GroundMovement instance = null;
    private bool GroundTriggerSoundMute
    {
        set
        {
            if (groundTriggerSound)
            {
                groundTriggerSound.mute = value;
            }
        }
    }
    private bool GroundMovementSoundMute
    {
        set
        {
            if (groundMovementSound)
            {
                groundMovementSound.mute = value;
            }
        }
    }

    public static GroundMovement Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
        // Needs an object tagged "Ground" that has a parent; that parent is what moves and whose
        // children are scanned for stakes.
        ground = GameObject.FindGameObjectWithTag("Ground").transform.parent.gameObject;
        DisableMortalStakes();
    }

    // Use this for initialization
    void Start()
    {
        if (PreviewLabs.PlayerPrefs.GetInt("soundsState") == 0)
        {
            GroundTriggerSoundMute = true;
            GroundMovementSoundMute = true;
        }
        else
        {
            GroundTriggerSoundMute = false;
            GroundMovementSoundMute = false;
        }
        speed = 0.0f;
    }

    // Update is called once per frame
    void Update()
    {
        if (!gottaMove)
        {
            // The movement sound stays muted every frame while waiting, and unmuting on trigger
            // happens only when soundsState is 1.
            GroundMovementSoundMute = true;
            // For example, with beginningTime 3 and timeBeforeMovement 2, movement starts on the
            // first frame after 5 seconds since level load.
            if ((beginningTime != -1.0f) && (beginningTime + timeBeforeMovement < Time.timeSinceLevelLoad))
            {
                gottaMove = true;
                LeaveOutMortalStakes();

                if (PreviewLabs.PlayerPrefs.GetInt("soundsState") == 1)
                {
                    GroundTriggerSoundMute = false;
                    GroundMovementSoundMute = false;
                }
            }
        }
        else
        {
            PlayGroundSound();
            Move();
        }
    }

    private void DisableMortalStakes()
    {
        Transform child;

        for (int i = 0; i < ground.transform.childCount; i++)
        {
            child = ground.transform.GetChild(i);

            if ((child.tag == "Killer"))
            {
                child.GetComponent<Killer>().SetIsActive(false);
            }
        }
    }

    private void LeaveOutMortalStakes()
    {
        Killer killer;
        Transform child;

        for (int i = 0; i < ground.transform.childCount; i++)
        {
            child = ground.transform.GetChild(i);

            if ((child.tag == "Killer"))
            {
                killer = child.GetComponent<Killer>();
                killer.SetGottaLeaveOut(true);
                // Stakes leave at their own speed plus the ground's current speed, which is zero
                // if the ground has not moved yet.
                killer.SetSpeedLeaveOut(mortalStakeSpeed + speed);
            }
        }
    }

    private void UpdateMortalStakesPosition(float ds)
    {
        Transform child;

        for (int i = 0; i < ground.transform.childCount; i++)
        {
            child = ground.transform.GetChild(i);

            if ((child.tag == "Killer"))
            {
                child.GetComponent<Killer>().AddDistanceOnPos(ds);
            }
        }
    }

    private void Move()
    {
        // Once the ground reaches positionToReachOnY it stops moving, while gottaMove stays true.
        if (ground.transform.position.y < positionToReachOnY)
        {
            // Speed eases toward speedmax by closing a deltaTime/2 share of the remaining gap each
            // frame: with speedmax 1 and deltaTime 0.02, the first frame gives speed 0.01 and ds
            // 0.0002.
            speed += (speedmax - speed) * (Time.deltaTime / 2.0f);
            float ds = speed * Time.deltaTime;
            ground.transform.position += new Vector3(0.0f, ds, 0.0f);
            UpdateMortalStakesPosition(ds);
        }
    }

    private void PlayGroundSound()
    {
        // The movement sound starts only when neither sound is playing, so it waits for a trigger
        // sound to finish.
        if (!groundTriggerSound.isPlaying && !groundMovementSound.isPlaying)
        {
            groundMovementSound.Play();
        }
    }

    public void PlayTriggerGroundSound()
    {
        // Plays the singleton's trigger sound rather than this instance's own field.
        Instance.GetGroundTriggerSound().Play();
    }

    public void SetGottaMove(bool b)
    {
        gottaMove = b;
    }

    public void SetBeginningTime(float f)
    {
        beginningTime = f;
    }

    public bool GetGottaMove()
    {
        return gottaMove;
    }

    public float GetSpeed()
    {
        return speed;
    }

    public AudioSource GetGroundMovementSound()
    {
        return groundMovementSound;
    }

    public AudioSource GetGroundTriggerSound()
    {
        return groundTriggerSound;
    }
}
