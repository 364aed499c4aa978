/*
 * Drives a ship through a waypoint graph as a small state machine. In Init it picks a random
 * final-destination node other than NodeStart, fills the PathToTake queue through CalculateRoute
 * and takes the first waypoint. In Cruise it steers toward nodeCurrentDestination, and trigger
 * contacts advance the queue, end the trip at NodeDestination or start sinking on the Terrain.
 * Sink lowers the ship below -1, and both end states destroy the object. NodeStart must be set
 * before the first Update, as ShipSpawnManager does.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
public class ShipBehaviour : MonoBehaviour
{
    /// <summary>
    /// Search record for each waypoint reached: its best known distance from the destination,
    /// whether it is still open, and the entry it was reached through.
    /// </summary>
    private class DNode
    {
        public WaypointNode WN;
        public bool isOpen;
        public float distance;
        public DNode parent;
    }
    public enum eState
    {
        Init,
        Cruise,
        Sink,
        Drowned,
        TraveledToSafety
    }

    public eState State;
    public GameObject NodeStart;
    public GameObject NodeDestination;
    public Vector3 direction;
    public GameObject nodeCurrentDestination;

    float sinkSpeed = 1f;
    public float sailSpeed = 1f;

    public Queue<WaypointNode> PathToTake;

    void Start()
    {
         State = eState.Init;
        direction = new Vector3(1, 0, 0);
    }

    /// <summary>
    /// Dijkstra search that starts at NodeDestination and expands each node's nodes list until
    /// NodeStart is reached, so links are walked from the destination side. Each round takes the
    /// open entry with the smallest distance, closes it and relaxes its neighbours by straight-line
    /// distance. Entries are found by linear search. If the open set empties first, current ends
    /// null and PathToTake is left as it was.
    /// </summary>
    void CalculateRoute()
    {
        List<DNode> detailList = new List<DNode>();
        {
            DNode tmp = new DNode();
            tmp.WN = NodeDestination.GetComponent<WaypointNode>();
            tmp.isOpen = true;
            tmp.distance = 0;
            tmp.parent = null;
            detailList.Add(tmp);
        }

        DNode current = null;

        while (true)
        {
            // 1) zjisti nejkratsi
            current = null;

            foreach (var item in detailList)
            {
                if (!item.isOpen)
                    continue;
                if (current == null || current.distance > item.distance)
                    current = item;

            }

            if (current == null)
                break; // asi se neda spocitat? nebo uz je to konec...

            // 2) zavri ho
            current.isOpen = false;

            // 3) zkus aktualizovat detaily potomku
            foreach (GameObject childObject in current.WN.nodes)
            {

                float newDistance = current.distance + Vector3.Distance(current.WN.transform.position, childObject.transform.position);

                // pokud ho detail neexistuje
                // pridej ho a nastav prepokladany predek
                WaypointNode wnChild = childObject.GetComponent<WaypointNode>();

                DNode childDetail = detailList.Find(x => x.WN == wnChild);

                if (childDetail == null)
                {
                    childDetail = new DNode();
                    childDetail.WN = wnChild;
                    childDetail.isOpen = true;
                    childDetail.distance = newDistance;
                    childDetail.parent = current;
                    detailList.Add(childDetail);
                }
                else
                {

                    // pokud existuje
                    // a je na zpracovani
                    // a novy detail je mensi
                    // tak nastav
                    if (childDetail.distance > newDistance && childDetail.isOpen)
                    {
                        childDetail.distance = newDistance;
                        childDetail.parent = current;
                    }
                }

                // pokud je soucasnym cilem "NASE CILE, KONECNY CIL"
                // tak zavri while cyklus
                if (childObject == NodeStart)
                {
                    // The search ends as soon as NodeStart appears as a neighbour, without waiting
                    // for it to be the closest open entry. Pointing current at its entry makes the
                    // check after the loop body break the while.
                    current = childDetail;
                    break;
                }
            }

            // WHILE - pokud je node (soucasny node) cil posledniho bodu
            if (current.WN.gameObject == NodeStart)
                break;
        }

        // trasa - pro debug...
        Debug.Log("is path possible: " + (current != null));

        if (current != null)
        {
            // pokud je cesta nalezena,
            // prochazis nodu pres "rodice" / predk
            // a vkladas je do fronty - od ostatnich k nodu na kterem stoji navigace
            PathToTake = new Queue<WaypointNode>();
            // The start node itself is skipped and parents lead back to the destination, so start
            // S reached via A from destination D queues A and then D, with D included as the last
            // stop.
            current = current.parent; // preskakujes sebe...
            while (current != null)
            {
                PathToTake.Enqueue(current.WN);
                current = current.parent;

            }
        }

        // trasa - pro debug...
        Debug.Log("path lenght: " + (PathToTake != null ? PathToTake.Count : 0));
    }

    void Update()
    {


        switch (State)
        {
            case eState.Init:
                // generuj cilovy node

                GameObject[] nodes = GameObject.FindGameObjectsWithTag("NaviNode");

                List<GameObject> endNodes = new List<GameObject>();

                foreach (var tmpNode in nodes)
                {
                    if (tmpNode == NodeStart)
                        continue;
                    WaypointNode nav = tmpNode.GetComponent<WaypointNode>();
                    if (!nav.IsFinalDestination)
                        continue;
                    endNodes.Add(tmpNode);
                }

                // If no other node is flagged IsFinalDestination, NodeDestination keeps its
                // previous value.
                if (endNodes.Count > 0)
                {
                    NodeDestination = endNodes[UnityEngine.Random.Range(0, endNodes.Count)];

                }
                CalculateRoute();
                // With an empty or missing queue, nodeCurrentDestination keeps its value, and
                // while it is null Cruise leaves the ship in place.
                NextWaypointSwitch();
                State = eState.Cruise;

                break;
            case eState.Cruise:

                Vector3 shift;
                if (nodeCurrentDestination != null)
                {

                    shift = nodeCurrentDestination.transform.position - transform.position;

                    // Flattening before normalizing keeps the ship at its own height and gives a
                    // horizontal unit step, so it moves sailSpeed units per second.
                    shift.Set(shift.x, 0, shift.z);
                    shift.Normalize();

                    transform.position += sailSpeed * Time.deltaTime * shift;

                    Quaternion rotateTo = Quaternion.LookRotation(shift);
                    // Slerp by deltaTime turns only a fraction of the remaining angle each frame,
                    // so the heading eases toward the target.
                    transform.localRotation = Quaternion.Slerp(transform.rotation, rotateTo, Time.deltaTime);

                }

                break;
            case eState.Sink:

                Vector3 pos = transform.position;

                // Sinks at sinkSpeed units per second while tilting until y reaches -1, then hands
                // over to Drowned.
                if (pos.y > -1)
                {

                    transform.position = new Vector3(transform.position.x, transform.position.y - sinkSpeed * Time.deltaTime, transform.position.z);

                    transform.Rotate(-20 * Time.deltaTime, 0, 30 * Time.deltaTime);
                }
                else
                    State = eState.Drowned;

                break;
            case eState.Drowned:

                Destroy(this.gameObject);


                break;

            case eState.TraveledToSafety:
                Destroy(this.gameObject);

                break;


        }
    }

    private void OnTriggerEnter(Collider collision)
    {
        // Only a cruising ship reacts, so a sinking ship keeps its state on further contacts.
        if (State == eState.Cruise)
        {
            // The destination is checked first, and other NaviNodes advance the route only when
            // they are the current target, so waypoints are taken in queue order.
            if (collision.gameObject == NodeDestination)
            {
                if (State == eState.Cruise)
                    State = eState.TraveledToSafety;
            }
            else if (collision.gameObject.tag == "NaviNode")
            {
                // je to  node ktery ukazuje soucasnou cestu..
                if (collision.gameObject == nodeCurrentDestination)
                {
                    // zjistit dalsi node
                    NextWaypointSwitch();

                }
            }
            else if (collision.gameObject.name == "Terrain")
            {
                State = eState.Sink;
            }
        }
        Debug.Log("Collision" + collision.name);
    }

    private void NextWaypointSwitch()
    {
        if (PathToTake != null && PathToTake.Count > 0)
        {

            // vem dalsi node cesty...

            nodeCurrentDestination = PathToTake.Dequeue().gameObject;
        }

    }
    private void OnCollisionEnter(Collision collision)
    {
        Debug.Log("Collision2" + collision.gameObject.name);

    }


}
