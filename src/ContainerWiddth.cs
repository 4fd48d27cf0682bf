using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ContainerWiddth : MonoBehaviour
{
    public RectTransform Child;
    RectTransform rect;
    // Start is called before the first frame update
    void Start()
    {
        rect = GetComponent<RectTransform>();
        StartCoroutine(Wait());
    }

    /// <summary>
    /// Waits a second so the child's layout has settled before sizing to it.
    /// </summary>
    IEnumerator Wait()
    {
        yield return new WaitForSeconds(1);
        // Keeps the current height and adds 200 to the width, e.g. a child 800 wide gives 1000.
        rect.sizeDelta = new Vector2(Child.rect.width + 200, rect.rect.height);
    }
    // Update is called once per frame
    void Update()
    {
     
    }
}
