/*
 * Deactivates this component's own GameObject when OnClose is called.
 */
using UnityEngine;

public class Menuflase : MonoBehaviour
{
    public void OnClose()
    {
        this.transform.gameObject.SetActive(false);
    }
}
