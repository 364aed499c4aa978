using UnityEngine;

public class LighthouseLights : MonoBehaviour
{
    GameObject LightBeam;
    public float height;
    public float speed;
    float timeElapsed;

    void Start()
    {
        LightBeam = GameObject.Find("LightBeam");


        if (LightBeam != null)
        {
            LineRenderer lr = LightBeam.GetComponent<LineRenderer>();
            lr.SetPosition(0, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 4,
                gameObject.transform.position.z));
        }

        GameObject damageLines = GameObject.Find("DamageLine");

        if (damageLines != null)
        {
            LineRenderer lr = damageLines.GetComponent<LineRenderer>();

            Vector3 v3 = new Vector3(gameObject.transform.position.x, 9f,
                gameObject.transform.position.z);
            lr.SetPosition(0,v3);
        }
       
    }

    void Update()
    {
        timeElapsed += Time.deltaTime;

        if (LightBeam == null)
            return;

        LineRenderer lr = LightBeam.GetComponent<LineRenderer>();

        // The angle is timeElapsed*speed radians, so a speed of 1 makes a full turn in about 6.28
        // seconds.
        Vector3 v3 = new Vector3(gameObject.transform.position.x + Mathf.Sin(timeElapsed * speed) * 40,
            height,
            gameObject.transform.position.z + Mathf.Cos(timeElapsed * speed) * 40);
        lr.SetPosition(1, v3);
    }
}
