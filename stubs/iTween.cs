// Stand-in for iTween (LookTo only). Not iTween's code: it turns the object to face the point over
// the given time, then removes itself.
using UnityEngine;

public class iTween : MonoBehaviour
{
    Quaternion from, to;
    float duration, elapsed;

    public static void LookTo(GameObject target, Vector3 point, float time)
    {
        iTween tween = target.GetComponent<iTween>() ?? target.AddComponent<iTween>();
        tween.from = target.transform.rotation;
        tween.to = Quaternion.LookRotation(point - target.transform.position);
        tween.duration = time;
        tween.elapsed = 0;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        transform.rotation = Quaternion.Slerp(from, to, duration > 0 ? elapsed / duration : 1);
        if (elapsed >= duration) Destroy(this);
    }
}
