using UnityEngine;

/// <summary>
/// Exposes rider attachment points.
/// </summary>
public class HorseComponents : MonoBehaviour
{
	public Transform sitPoint;
	public Transform leftIk;
	public Transform rightIk;
	public Transform target;

	public static HorseComponents ins;
	// Start is called before the first frame update
	void Awake()
    {
        // The first horse to wake keeps the static reference; later ones are not registered.
        if(ins==null)
        {
			ins = this;
		}
		else
		{
			return;
		}
    }
}
