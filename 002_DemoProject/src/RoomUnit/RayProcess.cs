/*
 * Finds which 2D collider is under the mouse by asking layers in a chain. RayStart stores the
 * mouse's world position. Each RayProcess casts on its own layer and returns the name of the
 * collider it hits, or passes the request to nextRayProcess. The chain gives null when no layer
 * hits. Each subclass sets its mask to one named layer.
 */
using UnityEngine;

namespace RoomUnit
{
    public sealed class RayRequest
    {
        private Vector2 rayPos;
        private RaycastHit2D hit;

        public void RayStart()
        {
            // Must be called before ProcessRequest, which tests the stored point.
            rayPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }

        public string IsCheckLayerMask(LayerMask layerMask)
        {
            // A zero direction makes this a test at the single point rayPos.
            hit = Physics2D.Raycast(rayPos, Vector2.zero, 1F, layerMask.value);
            return hit.collider != null ? hit.collider.name : string.Empty;
        }
    }

    public abstract class RayProcess
    {
        protected LayerMask layerMask;
        public RayProcess nextRayProcess;

        public virtual string ProcessRequest(RayRequest request)
        {
            string objName = request.IsCheckLayerMask(layerMask);
            if (!string.IsNullOrEmpty(objName)) {
                return objName;
            }
            return nextRayProcess == null ? null : nextRayProcess.ProcessRequest(request);
        }
        
    }

    public sealed class AchievementLayer : RayProcess
    {
        public AchievementLayer()
        {
            layerMask = 1 << LayerMask.NameToLayer("Achievement");
        }
    }

    public sealed class UnitLayer : RayProcess
    {
        public UnitLayer()
        {
            layerMask = 1 << LayerMask.NameToLayer("Biology");
        }

    }

    public sealed class DecorateLayer : RayProcess
    {
        public DecorateLayer()
        {
            layerMask = 1 << LayerMask.NameToLayer("Decorate");
        }
    }
}
