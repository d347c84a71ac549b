/*
 * Spins its object about the local Y axis by 0.75 degrees each frame, keeping the current X and Z
 * angles.
 */
using UnityEngine;

public class Car_Rotator : MonoBehaviour
{
   
    private float y;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        y += 0.75f;
        gameObject.transform.localEulerAngles = new Vector3(transform.localEulerAngles.x,y,transform.localEulerAngles.z);
    }
}
