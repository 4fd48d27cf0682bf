/*
 * Each frame casts a ray up to 10 units below the object; once it has hit a "Road" collider, a
 * later "terrian" hit invokes levelFail once.
 */
using UnityEngine;
using UnityEngine.Events;

public class CheckGround : MonoBehaviour
{
    [SerializeField] private bool onRoad,isFailed;
     RaycastHit raycastHit;
    public UnityEvent levelFail;

    // Update is called once per frame
    public void Update()
    {
        if (Physics.Raycast(transform.position, -transform.up, out raycastHit, 10))
        {
            if (raycastHit.collider.CompareTag("Road"))
            {
                onRoad = true;
            }
            else if (!raycastHit.collider.CompareTag("Road") && raycastHit.collider.CompareTag("terrian") && !isFailed && onRoad)
            {
                levelFail.Invoke();
                // Setting this blocks any later fail events, and nothing in this class resets it.
                isFailed = true;
                print("Fail");
            }
        }
    }
}
