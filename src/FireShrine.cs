using UnityEngine;

public class FireShrine : MonoBehaviour
{
    public GameObject[] playerPath;

    private int index;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit))
            {
                Debug.Log("hit: " + hit.collider.name);
                if (GameObject.Find(hit.collider.name))
                {
                    GameObject go = GameObject.Find(hit.collider.name);
                    if (go.transform.childCount > 0)
                    {
                        // Only the shrine at the current path position lights, so shrines must be
                        // clicked in playerPath order; once the path is complete, none does.
                        if (index < playerPath.Length && playerPath[index].name == go.name)
                        {
                            Transform fire = go.transform.GetChild(0);
                            fire.gameObject.SetActive(true);
                            index++;
                        }
                    }
                }
            }
        }

        // Once every path entry has been lit, index passes the last slot.
        if (index > playerPath.Length - 1)
        {
            Debug.Log("JEI!");
        }
            
    }
}
