/*
 * Restarts its own game object by switching it off and back on, first after TimeDelayToReactivate
 * seconds and then every TimeDelayToReactivate seconds.
 */
using UnityEngine;

public class DemoReactivator : MonoBehaviour
{
    public float TimeDelayToReactivate = 3f;

    void Start()
    {    
        InvokeRepeating("Reactivate", TimeDelayToReactivate, TimeDelayToReactivate);
    }

    void Reactivate()
    {
        gameObject.SetActive(false);
        gameObject.SetActive(true);
    }
}
