/*
 * Scripts the player's walk into the level as a coroutine started on Start. DoEntry places the
 * player a quarter unit below entryStart with control off. It waits half a second, then until any
 * LoadingManager stops playing. It then issues three moves and waits for each to finish before the
 * next, and only after that gives control back and clears the death flag.
 */
using UnityEngine;
using System.Collections;

public class LevelEntry : MonoBehaviour
{
    [SerializeField]
    protected Transform entryStart;

    // Use this for initialization
    void Start()
    {
        StartEntry();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void StartEntry()
    {
        StartCoroutine(DoEntry());
    }

    IEnumerator DoEntry()
    {
        PlayerMovement player = FindObjectOfType<PlayerMovement>();
        Vector3 pos = entryStart.transform.position;
        pos.y -= 0.25f;
        player.transform.position = pos;
        player.Init();
        player.ResetStates();
        player.transform.SetParent(null);
        player.SetSpeed(player.MovementSpeed);
        player.IsControllable = false;
        yield return new WaitForSeconds(0.5f);        
        LoadingManager lm = FindObjectOfType<LoadingManager>();
        if (lm)
        {
            while (lm.IsPlaying)
            {
                yield return 0;
            }            
        }
        // The position is set again after the wait, so the walk always starts from the same spot.
        player.IsControllable = false;
        pos = entryStart.transform.position;
        pos.y -= 0.25f;
        player.transform.position = pos;
        player.Move(Vector3.left, false);
        while (player.IsMoving)
        {
            yield return 0;
        }
        player.Move(Vector3.back, false);
        while (player.IsMoving)
        {
            yield return 0;
        }
        player.Move(Vector3.back, false);
        while (player.IsMoving)
        {
            yield return 0;
        }
        player.IsControllable = true;
        player.GetComponent<Player>().HasDied = false;
    }
}
