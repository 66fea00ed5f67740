/*
 * When the player stays in its trigger, the passenger clones itself, hands the clone to
 * OnAddPassenger subscribers to keep, deactivates it and destroys the original.
 */
using UnityEngine;

public class DestroyPassenger : MonoBehaviour
{

    public delegate void AddPassenger(GameObject obj);
    public static event AddPassenger OnAddPassenger;

    // Start is called before the first frame update
    void Start()
    {
        
    }
    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag.Equals("Player"))
        {
           GameObject obj= Instantiate(this.gameObject,this.transform.position,this.transform.rotation);
            OnAddPassenger(obj);
            obj.SetActive(false);
            Destroy(this.gameObject);
        }
    }
}
