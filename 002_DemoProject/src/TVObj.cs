/*
 * Deactivates its GameObject five seconds after Start runs.
 */
using UnityEngine;

public class TVObj : MonoBehaviour
{
    void Start()
    {
        Invoke("InvokeEnabled", 5);
    }

    private void InvokeEnabled()
    {
        this.gameObject.SetActive(false);
    }
}
