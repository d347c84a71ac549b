/*
 * Spins a coin 0.75 degrees per frame at a fixed tilt; on trigger contact it hides the coin and
 * reports the pickup to the GameManager.
 */
using UnityEngine;

public class Coin_Rotator : MonoBehaviour
{
    private float y;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        y += 0.75f;
        gameObject.transform.localEulerAngles = new Vector3(90,y,-58);
    }

    private void OnTriggerEnter(Collider col)
    {
        Debug.Log("trigger called");
        gameObject.SetActive(false);
        FindObjectOfType<GameManager>().gameObject.GetComponent<GameManager>().coinCollected();
    }
}
