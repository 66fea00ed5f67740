/*
 * Runs the drop-off at the final stop. Holding the player in its trigger fills a parking bar; when
 * the bar is full, the bus is frozen and turned, and a camera animation and door sequence play.
 * The collected passengers then walk out one per second to destination points, and level
 * completion is reported to GamePlayScript. Passengers come from PassengerManager's list, which is
 * filled as DestroyPassenger picks them up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityStandardAssets.Utility;

public class DropPassengers : MonoBehaviour
{
    public Image ParkingImage;
    public GameObject animatedCam, player, animatedBus;
    public GameObject parkingFBX;
    public bool isParked;
    public Vector3 rotaionOfBus, orignalRotaion;
    public GameObject[] DestinationPoints; 
    public AudioSource doorSound;
    public float fillingSpeed = 0.02f;
    public GamePlayScript gameplay;
    public PassengerManager passengerManager;
    // Start is called before the first frame update
    void Start()
    {
        ParkingImage.fillAmount = 0;
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag.Equals("Player"))
        {
            ParkingImage.fillAmount = 0;
        }
    }
    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag.Equals("Player"))
        {
           
            // Grows once per physics step while the player is inside. At 0.02 it takes 50 steps to
            // reach 1, and re-entering restarts it from 0.
            ParkingImage.fillAmount += fillingSpeed;
            // isParked makes the parking sequence start only once, even though stay events keep
            // arriving.
            if (ParkingImage.fillAmount>=1 && !isParked)
            {
                isParked = true;
                ParkingImage.enabled = false;
                parkingFBX.SetActive(false);
                orignalRotaion = player.transform.eulerAngles;
                player.transform.eulerAngles = rotaionOfBus;
                animatedCam.SetActive(true);
                animatedCam.GetComponent<Camera>().enabled = true;
                animatedCam.GetComponent<Animator>().Play("CamAnimation");
                animatedCam.GetComponent<Animator>().SetBool("CamAnim", true);
                player.GetComponent<Rigidbody>().isKinematic = true;
                StartCoroutine(openDoor(1f));
            }
                
        }
    }
    IEnumerator openDoor(float delay)
    {
        yield return new WaitForSeconds(delay);
        doorSound.Play();
        animatedBus.GetComponent<Animation>().Play("DoorOpen");
        yield return new WaitForSeconds(2f);
        animatedCam.GetComponent<Animator>().SetBool("CamAnim", false);
        yield return new WaitForSeconds(2f);
        StartCoroutine(startDeploying());
        
    }
    IEnumerator startDeploying()
    {
        // Stops at the shorter of the two lists: 5 passengers and 3 points send out 3.
        for (int i = 0; i < passengerManager.passengers.Count && i< DestinationPoints.Length; i++)
        {
            GameObject obj = passengerManager.passengers[i];
            obj.GetComponent<Collider>().enabled = false;
            // Each passenger appears 2 units below the bus, faces the same way with its collider
            // off, and walks to the point with the same index.
            obj.transform.position = new Vector3(player.transform.position.x, player.transform.position.y -2 ,player.transform.position.z);
            obj.transform.eulerAngles = player.transform.eulerAngles;
            obj.GetComponent<AutoMoveAndRotate>().target = DestinationPoints[i].transform;
            obj.GetComponent<AutoMoveAndRotate>().enabled = true;
            obj.SetActive(true);
            obj.GetComponent<Animation>().Play("walk");
            yield return new WaitForSeconds(1f);
        }
        gameplay.LevelCompleted();
    }
}
