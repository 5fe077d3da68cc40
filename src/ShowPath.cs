/*
 * Animates the particle ps as a guide from its start position through pathObjects[0..limit] and
 * back, locking the player while it plays. index marks the leg: -1 runs from the start to the
 * first object, 0 to limit-1 run between consecutive objects, limit runs back to the start, and
 * anything above limit means finished. StartPath rewinds to -1; NextLevel reshuffles, lengthens
 * the route by one and restarts timing. PlayerControl reads the order through GetPathObjectByIndex
 * and GetPathLimit.
 */
using UnityEngine;

public class ShowPath : MonoBehaviour
{
    public float speed = 1.0f;
    // Expose these to editor
    public GameObject[] pathObjects;
    public ParticleSystem ps;
    private float startTime;
    private float journeyLength;
    /// <summary>
    /// Last route index, so the route has limit + 1 objects; it must stay below pathObjects.Length
    /// because the middle legs read index + 1.
    /// </summary>
    public int limit = 1; // set this to change the amount of fires
    public int index = -1;
    private GameObject[] randomizedObjects;
    private Vector3 startPos;

    private PlayerControl pc;

    // Use this for initialization
    void Start()
    {
        startPos = ps.transform.position;
        ShuffleArray(pathObjects);
        print(pathObjects[0].name);
        pc = GameObject.Find("Player").GetComponent<PlayerControl>();
    }

    // Update is called once per frame
    void Update()
    {
        if (index == -1)
        {
            // Each leg takes 1.2 s: Lerp clamps at 1 after one second, so the particle rests on
            // its target for 0.2 s before index advances.
            float distCovered = (Time.time - startTime);
            journeyLength = Vector3.Distance(startPos, pathObjects[index + 1].transform.position);
            float fracJourney = distCovered / 1;
            ps.transform.position = Vector3.Lerp(startPos, pathObjects[index + 1].transform.position, fracJourney);
            if (fracJourney >= 1.2f)
            {
                index++;
                journeyLength = Vector3.Distance(startPos, pathObjects[index + 1].transform.position);
                fracJourney = 0;
                startTime = Time.time;
            }
            // Called every frame while the guide runs, so any EnablePlayer(true) made meanwhile is
            // overridden.
            pc.EnablePlayer(false);
        }

        else if (index < limit)
        {
            float distCovered = (Time.time - startTime);
            float fracJourney = distCovered / 1;
            ps.transform.position = Vector3.Lerp(pathObjects[index].transform.position, pathObjects[index + 1].transform.position, fracJourney);
            if (fracJourney >= 1.2f)
            {
                journeyLength = Vector3.Distance(pathObjects[index].transform.position, pathObjects[index + 1].transform.position);
                index++;
                fracJourney = 0;
                startTime = Time.time;
            }
            pc.EnablePlayer(false);
        }

        else if (index == limit)
        {
            //move to player
            float distCovered = (Time.time - startTime);
            journeyLength = Vector3.Distance(pathObjects[index].transform.position, startPos);
            float fracJourney = distCovered / 1;
            ps.transform.position = Vector3.Lerp(pathObjects[index].transform.position, startPos, fracJourney);
            if (fracJourney >= 1.2f)
            {
                index++;
                journeyLength = Vector3.Distance(pathObjects[index-1].transform.position, startPos);
                fracJourney = 0;
                startTime = Time.time;
            }
            pc.EnablePlayer(false);
        }
        else if (ps.gameObject.activeSelf) {
            // Once index passes limit, control returns and the guide hides, once a route, so a
            // later EnablePlayer(false) (win, game over) holds until the next StartPath.
            pc.EnablePlayer(true);
            ps.gameObject.SetActive(false);
        }
    }
        // Implementation of Fisher–Yates shuffle
    public static void ShuffleArray<T>(T[] arr)
    {
        for (int i = arr.Length - 1; i > 0; i--)
        {
            // Random.Range with ints excludes the maximum, so r lies in 0..i.
            int r = Random.Range(0, i + 1);
            T tmp = arr[i];
            arr[i] = arr[r];
            arr[r] = tmp;
        }
    }

    public string GetPathObjectByIndex(int index)
    {
        return pathObjects[index].name;
    }

    public int GetPathLimit() {
        return limit;
    }

    public void StartPath(bool shuffle)
    {
        if (shuffle) {
            ShuffleArray(pathObjects);
        }
        startTime = Time.time;
        index = -1;
        ps.gameObject.SetActive(true);
    }

    public void StopFires()
    {
        for (int k = 0; k < pathObjects.Length; k++)
        {
            // Each path object's first child is taken as its fire.
            pathObjects[k].transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    public void NextLevel() {
        //menu off
        GameObject.Find("WinParticle").SetActive(false);
        pc.nextLevelUI.SetActive(false);
        // The reshuffle runs before limit grows, but Update reads limit each frame, so the new leg
        // count applies to this run.
        StartPath(true);
        pc.ResetPlayerPos();
        StopFires();
        pc.sequenceRight = true;
        Debug.Log("Limit: " + limit + ", Length: " + (pathObjects.Length - 1));
        // With five objects, limit grows 1, 2, 3, 4 and then stays, keeping index + 1 in range.
        if (limit < pathObjects.Length - 1)
        {
            limit += 1;
        }
        GameObject.Find("Scores").GetComponent<ScoreCounter>().StartTimer();
        pc.EnablePlayer(false);
    }

    public void MakeNewPath() { 
        ShuffleArray(pathObjects);
    }
}
