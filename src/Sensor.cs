/*
 * Passes every trigger entry on this object to OnSensorTriggered subscribers, if there are any.
 */
using UnityEngine;

public class Sensor : MonoBehaviour
{
    public event SensorTriggered OnSensorTriggered;

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (OnSensorTriggered != null)
            OnSensorTriggered(collision);
    }
}
