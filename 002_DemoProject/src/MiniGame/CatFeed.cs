/*
 * Passes each 2D trigger entry on its object to the Ammunition component on its grandparent, which
 * decides whether the contact is a hit, a miss or nothing.
 */
using UnityEngine;

namespace MiniGame
{
    public class CatFeed : MonoBehaviour
    {
        private Ammunition _ammunition;
        private void Awake()
        {
            
        }

        private void Start()
        {
            // The reference is cached in Start, so a trigger before Start runs would find it null.
            _ammunition = transform.parent.parent.GetComponent<Ammunition>();
        }

        private void OnTriggerEnter2D(Collider2D collider)
        {
            _ammunition.TriggerEnter(collider);
        }

        private void OnTriggerExit2D(Collider2D collider)
        {

        }

        private void OnTriggerStay2D(Collider2D collider)
        {

        }
    }
}
