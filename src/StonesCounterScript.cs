using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Level 3 objective. Counts the stones still standing under stones (BusDamageManager destroys each
/// one the vehicle touches) and shows the ones cleared on the bar and the text.
/// </summary>
public class StonesCounterScript : MonoBehaviour
{
    public GameObject stones;
    public Image StoneBar;
    public Text StonesCounterText;
    public delegate void StoneTaskCompleted();
    public static event StoneTaskCompleted onStoneTaskCompleted;
    private int totalStones;
    private bool taskCompleted;

    void Start()
    {
        totalStones = stones.transform.childCount;
    }

    void Update()
    {
        int cleared = totalStones - stones.transform.childCount;
        StoneBar.fillAmount = (float)cleared / totalStones;
        StonesCounterText.text = cleared + " / " + totalStones;
        // taskCompleted lets the event fire only once.
        if (cleared == totalStones && !taskCompleted)
        {
            taskCompleted = true;
            onStoneTaskCompleted();
        }
    }
}
