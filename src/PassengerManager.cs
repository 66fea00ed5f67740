/*
 * Collects passengers sent by DestroyPassenger in a list that restarts empty each time it is
 * enabled. Each pickup shows one more DummyPerson until all are shown; later pickups are still
 * stored.
 */
using System.Collections.Generic;
using UnityEngine;

public class PassengerManager : MonoBehaviour
{
    public List<GameObject> passengers;
    public    GameObject[] DummyPerson;
    public int index;

    private void OnEnable()
    {
        passengers = new List<GameObject>();
        DestroyPassenger.OnAddPassenger += addPassenger;
        index = 0;
    }

    private void OnDisable()
    {
        DestroyPassenger.OnAddPassenger -= addPassenger;
    }

    void addPassenger(GameObject obj)
    {
        Debug.Log("new passenger added : " + obj.name);
        passengers.Add(obj);
        if (index<DummyPerson.Length)
        {
            DummyPerson[index].SetActive(true);
            index++;
        }
       
    }
}
