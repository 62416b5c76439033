/*
 * Wraps a native ls.CameraController as the tool's AlnoTix.Camera. The controller is looked up by
 * its ID in the framework's camera manager at construction. Position and Speed go through
 * GetCameraController() on every access instead of caching values.
 */
using BelraLor;
using System;

using AlnoTix;

namespace DortaLor
{
    unsafe public partial class Camera : AlnoTix.Camera
    {
        private ls.CameraController* m_CameraController;
        private String m_CameraControllerID;
        private String m_ActiveCameraControllerID;
        private String m_PreviousCameraControllerID;
        private Vector3 m_Position;
        private Vector3 m_Target;

        public Camera(ls.FixedString* cameraControllerID)
        {
            // Keeps a managed copy of the ID's characters next to the native pointer.
            m_CameraControllerID = new String(cameraControllerID->GetBuffer());
            m_CameraController = (ls.CameraController*)LSFrameworkInstances.GetCameraManager()->GetCamera(cameraControllerID, false);
            // Both IDs start null and are not set anywhere in this constructor.
            m_PreviousCameraControllerID = null;
            m_ActiveCameraControllerID = null;

            m_Position = new Vector3();
            m_Target = new Vector3();
        }

        /// <summary>
        /// Each read copies the controller's current world position into the one m_Position field
        /// and returns it.
        /// </summary>
        public override Vector3 Position
        {
            get
            {
                ls.CameraController* pCameraController = GetCameraController();
                ls.Vector3* position = (ls.Vector3*)pCameraController->GetWorldPosition();
                m_Position.X = position->x;
                m_Position.Y = position->y;
                m_Position.Z = position->z;
                return m_Position;
            }
        }

        public override float Speed
        {
            get
            {
                return GetCameraController()->GetSpeed();
            }
            set
            {
                GetCameraController()->SetSpeed(value);
            }
        }
    }
}
