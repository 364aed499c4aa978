/*
 * Through iTween, bobs the object up by height and back, taking time seconds each way, endlessly
 * and with sine easing.
 */
using UnityEngine;

public class WaveController : MonoBehaviour
{
    public float height;
    public float time;

    void Start()
    {
        iTween.MoveBy(this.gameObject, iTween.Hash("y", height, "time", time, "looptype", "pingpong", "easetype", iTween.EaseType.easeInOutSine));
    }

    void Update()
    {

    }
}
