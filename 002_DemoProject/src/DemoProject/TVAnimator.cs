/*
 * Instantiates the resource at the given path under this object's parent; Start caches the parent
 * TVPanel, and FinishCallback does nothing.
 */
using UnityEngine;

namespace DemoProject
{
    public class TVAnimator : MonoBehaviour
    {
        private TVPanel tvPanel;

        void Start()
        {
            tvPanel = GetComponentInParent<TVPanel>();
        }

        public void CreateObjCallback(string name)
        {
            GameObject.Instantiate(ResourcesHelper.Load(name), transform.parent, false);
        }

        public void FinishCallback()
        {
         
        }
    }
}
