using UnityEngine;
using SWS;
/// <summary>
/// Sensor on a traffic car. It pauses the parent's spline movement while the player or other
/// traffic is inside and resumes on exit.
/// </summary>
public class TrafficHandlerScript : MonoBehaviour
{

    public splineMove sm;
    // Player and traffic inside; the path resumes when the last one leaves.
    private int inside;
    // Start is called before the first frame update
    void Start()
    {
        // The splineMove must be on the direct parent.
        sm = transform.parent.gameObject.GetComponent<splineMove>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag.Equals("Player")||other.gameObject.tag.Equals("Traffic"))
        {
            inside++;
            sm.Pause();
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag.Equals("Player") || other.gameObject.tag.Equals("Traffic"))
        {
            if (--inside == 0)
            {
                sm.Resume();
            }
        }
    }
}
