/*
 * Drives a swaying player and judges each round of lighting shrines in the order ShowPath
 * displays. Pressing FireShrine inside a shrine's trigger lights its fire and checks it against
 * the route by firesStarted; a mismatch clears sequenceRight. Pressing it at CenterTable settles
 * the round: all route shrines lit in order wins, a wrong order or a pending restart counts as a
 * loss, and otherwise the guide replays. Losses and replays raise factor by 0.5, which widens the
 * sway, and reaching 3 ends the game.
 */
using UnityEngine;
using UnityStandardAssets.Cameras;
using UnityStandardAssets.ImageEffects;

public class PlayerControl : MonoBehaviour
{
    // Expose these to editor
    public bool sequenceRight = true;
    public float factor = 1;
    public GameObject nextLevelUI;
    public GameObject loseParticle;
    public GameObject winParticle;
    public GameObject gameoverUI;

    private ShowPath sp;
    private string[] fireObjectsName;
    private CharacterController CharCtrl;
    /// <summary>
    /// Fires lit this round; it is also the route index the next lit shrine must match, and it is
    /// zeroed on each win, loss and game over.
    /// </summary>
    private int firesStarted;
    private bool playerEnabled;
    private Vector3 StartDir;
    private Quaternion startRot;
    private Vector3 playerStartPos;
    /// <summary>
    /// Set by F, or by a wrong order once all route shrines are lit; the next table press then
    /// takes the loss branch.
    /// </summary>
    private bool startAgain;
    public GameObject loseSound;

    // Use this for initialization
    void Start()
    {
        CharCtrl = GetComponent<CharacterController>();
        // The reference is taken before deactivating, since GameObject.Find skips inactive
        // objects.
        sp = GameObject.Find("PathShower").GetComponent<ShowPath>();
        sp.gameObject.SetActive(false);

        playerStartPos = transform.position;
        startRot = transform.rotation;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F))
        {
            startAgain = true;
        }
        float xampl = 0;
        float zampl = 0;

        if (Input.GetAxisRaw("Horizontal") < 0 && Input.GetAxisRaw("Vertical") > 0)
        {
            // Sway: PingPong over factor minus half of factor is centred on zero, so factor 1
            // gives -0.5..0.5 plus ±0.1 noise. Vertical input sways x, and horizontal-only input
            // sways z.
            xampl = Mathf.PingPong(Time.time, factor) - factor / 2+Random.Range(-0.1f, 0.1f);
            
        } else if (Input.GetAxisRaw("Horizontal") > 0 && Input.GetAxisRaw("Vertical") < 0)
        {
            xampl = Mathf.PingPong(Time.time, factor) - factor / 2+Random.Range(-0.1f, 0.1f);
        }

        else if (Input.GetAxisRaw("Horizontal") > 0)
        {
            zampl = Mathf.PingPong(Time.time, factor) - factor / 2+Random.Range(-0.1f, 0.1f);
        }

        else if (Input.GetAxisRaw("Horizontal") < 0)
        {
            zampl = Mathf.PingPong(Time.time, factor) - factor / 2+Random.Range(-0.1f, 0.1f);
        }
        if (Input.GetAxisRaw("Vertical") > 0)
        {
            xampl = Mathf.PingPong(Time.time, factor) - factor / 2+Random.Range(-0.1f, 0.1f);
        }

        if (Input.GetAxisRaw("Vertical") < 0)
        {
            xampl = Mathf.PingPong(Time.time, factor) - factor / 2+Random.Range(-0.1f, 0.1f);
        }
        Vector3 move = new Vector3(Input.GetAxisRaw("Horizontal") -xampl, 0, Input.GetAxisRaw("Vertical") + zampl);
        if (playerEnabled)
        {
            if (move != Vector3.zero)
            {
                // Rotation follows the swayed vector, so the sway also turns the player.
                transform.rotation = Quaternion.LookRotation(move);
            }
            CharCtrl.Move(move / 10);
        }
        else {
            CharCtrl.Move(StartDir);
        }
        if (firesStarted > 0)
        {
            // The route spans indices 0..limit, so firesStarted > limit means every route shrine
            // has a fire, which is two fires for limit 1.
            if (firesStarted > sp.GetPathLimit())
            {
                if (!sequenceRight)
                {
                    startAgain = true;
                }
            }
        }
    }


    void OnTriggerStay(Collider col)
    {
        if (playerEnabled)
        {
            if (Input.GetButtonDown("FireShrine"))
            {
                if (col.name == "CenterTable")
                {
                    if (startAgain)
                    {
                        Debug.Log("LOSE");
                        
                        loseParticle.GetComponent<ParticleSystem>().Play();
                        loseSound.GetComponent<AudioSource>().Play();

                        sp.StartPath(false);
                        sp.StopFires();
                        firesStarted = 0;
                        sequenceRight = true;
                        startAgain = false;
                        factor += 0.5f;
                    }

                    else if (sequenceRight && firesStarted > sp.GetPathLimit())
                    {
                        // Win: correct order with every route shrine lit. The timer ends and
                        // scores, and the player stays disabled until a later guide run finishes.
                        print("WIN");
                        winParticle.SetActive(true);
                        nextLevelUI.SetActive(true);
                        firesStarted = 0;
                        GameObject.Find("Scores").GetComponent<ScoreCounter>().EndTimer();
                        EnablePlayer(false);
                    }
                    else if (!sequenceRight)
                    {
                        sp.StartPath(false);
                        sp.StopFires();
                        firesStarted = 0;
                        sequenceRight = true;
                        startAgain = false;

                        loseParticle.GetComponent<ParticleSystem>().Play();
                        loseSound.GetComponent<AudioSource>().Play();

                        factor += 0.5f;
                    }

                    else
                    {
                        // Correct but unfinished: replaying the guide still costs 0.5 factor, up
                        // to 3.
                        print("SHOW PATH");
                        if (factor < 3)
                        {
                            factor += 0.5f;
                            sp.StartPath(false);
                        }
                    }
                    // Steps of 0.5 from 1 are exact in floating point, so the fourth raise lands
                    // on exactly 3.
                    if (factor == 3)
                    {
                        EnablePlayer(false);
                        transform.Rotate(new Vector3(0, 0, 1), 90);
                        Gameover();
                    }
                }

                else {
                    GameObject go = GameObject.Find(col.name);
                    if (go.transform.childCount > 0)
                    {
                        Transform fire = go.transform.GetChild(0);
                        // Only an unlit fire counts, so pressing again at a lit shrine neither
                        // advances nor breaks the sequence.
                        if (!fire.gameObject.activeSelf)
                        {
                            fire.gameObject.SetActive(true);


                            if (sp.GetPathObjectByIndex(firesStarted) == col.name)
                            {
                                print("RIGHT");
                            }
                            else
                            {
                                print("WRONG");
                                sequenceRight = false;
                            }
                            firesStarted++;
                        }
                    }
                }
            }
        }
    }

    public void EnablePlayer(bool enabled)
    {
        playerEnabled = enabled;
    }

    public void ResetPlayerPos()
    {
        transform.rotation = startRot;
        transform.position = playerStartPos;
    }

    void Gameover() {
        gameoverUI.SetActive(true);
        GameObject.Find("Scores").GetComponent<ScoreCounter>().EndTimer();
        sp.StartPath(false);
        sp.StopFires();
        firesStarted = 0;
        sequenceRight = true;
        startAgain = false;
        // Shrinks the route back to two shrines and reshuffles. The guide object is hidden after
        // StartPath, so ShowPath's final branch, which needs it active, does not re-enable the
        // player.
        GameObject.Find("PathShower").GetComponent<ShowPath>().limit = 1;
        GameObject.Find("PathShower").GetComponent<ShowPath>().ps.gameObject.SetActive(false);
        GameObject.Find("PathShower").GetComponent<ShowPath>().MakeNewPath();
        Debug.Log("GameOver");
    }

}
