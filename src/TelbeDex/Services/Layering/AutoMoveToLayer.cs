/*
 * Reparents this object under a named layer of a named canvas from LayeringService, on Start
 * unless moveOnStart is off; empty ids select the defaults.
 */
using UnityEngine;

namespace Obbera.TelbeDex.Services.Layering
{
    public class AutoMoveToLayer : MonoBehaviour
    {

        public string canvasID;
        public string layerID;
        [SerializeField] private bool moveOnStart = true;
        
        #region UnityMethods
        
        void Start()
        {
            if (moveOnStart)
                Move();
        }
        #endregion

        public void Move()
        {
            LayeringExtensions.MoveToLayer(transform, ServiceManager.Get<LayeringService>().GetLayer(canvasID, layerID));
        }
    }
}
