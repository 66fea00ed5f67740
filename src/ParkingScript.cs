/*
 * Handles a parking spot where the vehicle must stay until a bar fills. Flags choose one of three
 * outcomes: a bus stop that plays a camera and door sequence, walks its people off and reveals the
 * next point; a parking level that raises OnObjectParked after 0.8 seconds; or a multi-parking
 * spot that reveals the next point and raises OnShowNext so GamePlayScript swaps vehicles.
 * isParked makes each spot finish only once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ParkingScript : MonoBehaviour
{
    public Image ParkingImage;
    public GameObject animatedCam, player, animatedBus;
    public GameObject parkingFBX;
    public bool isParked;
    public Vector3 rotaionOfBus, orignalRotaion;
    public GameObject people;
    public AudioSource doorSound;
    public float fillingSpeed = 0.02f;
    public GameObject NextPoint;
    public bool isParkingLevel, isMultiParking;
    public int nextCarIndex;
    public GameObject[] hideObjects;
    public GameObject[] showObjects;
    public delegate void ObjectParked();
    public delegate void ShowNext(int i);
    public static event ObjectParked OnObjectParked;
    public static event ShowNext OnShowNext;

    void Start()
    {

        ParkingImage.fillAmount = 0;
        // Bus-stop levels keep the next point hidden until this stop is done. Parking levels swap
        // their scenery sets at start instead.
        if (!isParkingLevel)
        {
            NextPoint.SetActive(false);
        }
        else
        {
            for (int i = 0; i < hideObjects.Length; i++)
            {
                hideObjects[i].SetActive(false);
            }
            for (int i = 0; i < showObjects.Length; i++)
            {
                showObjects[i].SetActive(true);
            }
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag.Equals("Player"))
        {
            // Entering or leaving resets the bar, so the vehicle has to stay inside without a
            // break.
            ParkingImage.fillAmount = 0;
        }
    }
    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag.Equals("Player"))
        {

            // Rises by fillingSpeed each physics step inside; at 0.02 it needs 50 steps to reach
            // 1.
            ParkingImage.fillAmount += fillingSpeed;
            if (ParkingImage.fillAmount >= 1 && !isParked)
            {
                isParked = true;
                ParkingImage.enabled = false;
                parkingFBX.SetActive(false);
                // Neither flag selects the bus-stop sequence. isParkingLevel alone selects the
                // level end, and isMultiParking selects the vehicle swap whatever isParkingLevel
                // is.
                if (!isParkingLevel && !isMultiParking)
                {
                    orignalRotaion = player.transform.eulerAngles;
                    player.transform.eulerAngles = rotaionOfBus;
                    animatedCam.SetActive(true);
                    animatedCam.GetComponent<Camera>().enabled = true;
                    animatedCam.GetComponent<Animator>().Play("CamAnimation");
                    animatedCam.GetComponent<Animator>().SetBool("CamAnim", true);
                    StartCoroutine(openDoor(1f));
                }
                else if (!isMultiParking)
                {
                    //Parking level
                    Debug.Log("level is completed");
                    StartCoroutine(showLevelComplete());
                }
                else if (isMultiParking)
                {
                    NextPoint.SetActive(true);
                    Debug.Log("Activate next Car");
                    OnShowNext(nextCarIndex);
                    
                }
                // The vehicle is frozen in every mode; only the bus-stop sequence unfreezes it
                // later.
                player.GetComponent<Rigidbody>().isKinematic = true;

            }
            // In multi-parking the vehicle is held frozen on every stay step, including after
            // parking.
            if (isMultiParking)
            {
                player.GetComponent<Rigidbody>().isKinematic = true;
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag.Equals("Player"))
        {

            ParkingImage.fillAmount = 0;
        }
    }
    IEnumerator openDoor(float delay)
    {
        // The door opens 1 second after parking, the camera animation is released 2 seconds later,
        // and people start walking after 2 more seconds.
        yield return new WaitForSeconds(delay);
        doorSound.Play();
        animatedBus.GetComponent<Animation>().Play("DoorOpen");
        yield return new WaitForSeconds(2f);
        animatedCam.GetComponent<Animator>().SetBool("CamAnim", false);
        yield return new WaitForSeconds(2f);
        StartCoroutine(startMoving());

    }
    IEnumerator startMoving()
    {
        // Each child of people starts its movement and walk animation one second after the
        // previous one.
        for (int i = 0; i < people.transform.childCount; i++)
        {
            people.transform.GetChild(i).gameObject.GetComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>().enabled = true;
            people.transform.GetChild(i).gameObject.GetComponent<Animation>().Play("walk");
            yield return new WaitForSeconds(1f);
        }
        yield return new WaitForSeconds(2f);
        animatedBus.GetComponent<Animation>().Play("DoorClose");
        doorSound.Play();
        // Restores the heading saved at parking, hands control back and reveals the next point.
        player.transform.eulerAngles = orignalRotaion;
        animatedCam.GetComponent<Camera>().enabled = false;
        animatedCam.SetActive(false);
        player.GetComponent<Rigidbody>().isKinematic = false;
        NextPoint.SetActive(true);
        ParkingImage.fillAmount = 0;
        ParkingImage.enabled = true;
        // Deactivating this spot stops further trigger events, so it cannot run again.
        gameObject.SetActive(false);
    }

    IEnumerator showLevelComplete()
    {
        yield return new WaitForSeconds(0.8f);
        OnObjectParked();
        Debug.Log("level complete ");
    }
}
