/*
 * Before each render of the camera it sits on, copies the inspector fog, ambient, halo and flare
 * values into RenderSettings, with fog mode forced to linear, so inspector edits take effect on
 * the next frame.
 */
using UnityEngine;


public class SetupCamera : MonoBehaviour
{
   
    public bool fog;
    public Color fogColor;
    public float fogDensity;
    public Color ambientLight;
    public float haloStrength;
    public float flareStrength;
    public float fogStartDistance;
    public float fogEndDistance;


    void OnPreRender()
    {
        RenderSettings.fog = fog;
        RenderSettings.fogColor = fogColor;
        RenderSettings.fogDensity = fogDensity;
        RenderSettings.ambientLight = ambientLight;
        RenderSettings.haloStrength = haloStrength;
        RenderSettings.flareStrength = flareStrength;
        RenderSettings.fogMode = FogMode.Linear;
        RenderSettings.fogStartDistance = fogStartDistance;
        RenderSettings.fogEndDistance = fogEndDistance;
    }

    // Use this for initialization
    void Start()
    {


        // Fog is switched on at start whatever the inspector value.
        fog = true;
    }

    // Update is called once per frame
    void Update()
    {
      
    }
}
