/*
 * A node of the waypoint graph: nodes lists the linked nodes that route search follows, and the
 * flags mark spawn points and final destinations. With DebugEnabled, each link is redrawn every
 * frame as a red line.
 */
using UnityEngine;
public class WaypointNode : MonoBehaviour
{
    public GameObject[] nodes;
    public bool DebugEnabled;
    public bool IsFinalDestination;
    public bool CanSpawnShips;
 


    public void DrawRelations()
    {
        // debug...
        foreach (var item in nodes)
        {
            Debug.DrawLine(this.transform.position, item.transform.position, Color.red, 2);
     
        }
    }


    void Start()
    {

    }

    void Update()
    {
        if (DebugEnabled)
        {
            foreach (var item in nodes)
            {
                Debug.DrawLine(this.transform.position, item.transform.position, Color.red, 2);

            }
        }
    }
}
