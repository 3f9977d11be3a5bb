/*
 * Unlocks the linked door while something is in this trigger and relocks it two seconds after
 * leaving; re-entering first cancels a pending relock.
 */
using UnityEngine;
using System.Collections;

public class LockedDoorKey : MonoBehaviour
{
    [SerializeField]
    LockerDoor door;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        StopAllCoroutines();
        door.setLock(false);
        
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        StartCoroutine(Lock());
    }

    IEnumerator Lock()
    {
        yield return new WaitForSeconds(2);
        door.setLock(true);
    }
}
