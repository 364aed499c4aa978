/*
 * Lets the player fling a ship by dragging with the left mouse button. A press records the drag
 * start where the cursor ray meets the water layer, and picks the object under the cursor if it is
 * tagged Ship. While the button is held, the end of the scene's DamageLine follows the cursor hit
 * point. On release, the picked ship's Ship.direction becomes the unit vector from the release
 * point back to the start, so the ship sails opposite to the drag.
 */
using UnityEngine;

public class InputMouse : MonoBehaviour
{
    public LayerMask waterLayer;

    bool dragInProgress;
    public Vector3 dragStart;
    public Vector3 dragDirection;

    GameObject dragObject;


    void Start()
    {


    }
    void Update()
    {
        // The flag stops a second press from restarting the drag, and it is cleared only on button
        // release.
        if (Input.GetMouseButtonDown(0) && !dragInProgress)
        {

            dragInProgress = true;
            RaycastHit hit;
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, waterLayer))
            {
                // Y is zeroed so the direction computed on release stays horizontal.
                dragStart = dragDirection = new Vector3(hit.point.x,0, hit.point.z);
                Debug.Log("rs" + dragStart);
            }

            hit = new RaycastHit();
            // A second ray without a layer mask picks the clicked object, and any hit that is not
            // tagged Ship clears the pick.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
            {
                if(hit.transform.tag == "Ship")
                {
                    dragObject = hit.transform.gameObject;
                    Debug.Log("Yes");

                }
                else
                {
                    dragObject = null;
                    Debug.Log("No");
                }

            }
        }

        if (Input.GetMouseButton(0))
        {
            GameObject line = GameObject.Find("DamageLine");
            LineRenderer lr = line.GetComponent<LineRenderer>();

            Vector3 v3 = new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.nearClipPlane + .5f);

            RaycastHit hit = new RaycastHit();
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
            {
                
                v3 = hit.point;
            }

            lr.SetPosition(1, v3);
        }

        if (Input.GetMouseButtonUp(0))
        {
            if (dragInProgress)
            {
                if (dragObject != null)
                {
                    RaycastHit hit = new RaycastHit();
                    if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
                    {
                        Debug.Log("re"+hit.transform.position);
                        dragDirection = new Vector3(hit.point.x, 0, hit.point.z);
                        // The direction is start minus release, so a start of (10,0,5) and a
                        // release at (7,0,1) give (3,0,4), which normalizes to (0.6,0,0.8).
                        dragDirection = dragStart - dragDirection;
                        Ship shipScript = dragObject.GetComponent<Ship>();
                        shipScript.direction = Vector3.Normalize(dragDirection);
                        Debug.Log("Set sail: " + dragDirection);
                    }
                }
            }

            dragInProgress = false;
        }

        

          
    }
   
}
