/*
 * Lowers the vehicle's health on each trigger contact with a Traffic-tagged collider, shows the
 * remaining share in a fill image and raises OnHealthLose once health reaches zero. Stone-tagged
 * colliders are instead released to fall under physics and destroyed two seconds later.
 */
using UnityEngine;
using UnityEngine.UI;

public class BusDamageManager : MonoBehaviour
{
    public Image fillingImage;
    public delegate void HealthLose();
    public static event HealthLose OnHealthLose;
    private float totalHealth;
    public float Health = 100;
    public float damagePower = 10;

    void Start()
    {
        totalHealth = Health;
    }

    private void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.tag.Equals("Traffic"))
        {
            Debug.Log("Apply damage ");
            Health -= damagePower;
            
            if (Health > 0)
            {
                // With the defaults, one hit gives 90 / 100 = 0.9.
                fillingImage.fillAmount = Health / totalHealth;
            }
            else
            {
                fillingImage.fillAmount = 0;
                OnHealthLose();
            }
        }
        if (collision.gameObject.tag.Equals("Stone"))
        {
            print("Trigger");
            collision.gameObject.GetComponent<Rigidbody>().useGravity=true;
            collision.gameObject.GetComponent<Rigidbody>().isKinematic=false;
            Destroy(collision.gameObject, 2);
        }
    }
}
