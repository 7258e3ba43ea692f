// Stand-in for the Standard Assets' UnityStandardAssets.Characters.FirstPerson.FirstPersonController as this
// project customised it (m_IsWalking and sfx set from outside, UpdateLook). Each frame it turns about the
// vertical axis by the virtual axis "Mouse X" (times m_XSensitivity degrees) and moves its CharacterController
// forward by "Vertical" and sideways by "Horizontal", at walk or run speed per second. No gravity, no jumping.
using System;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

namespace UnityStandardAssets.Characters.FirstPerson
{
    [RequireComponent(typeof(CharacterController))]
    public class FirstPersonController : MonoBehaviour
    {
        public bool m_IsWalking = true;
        public bool sfx;
        [SerializeField]
        private float m_WalkSpeed = 5f;
        [SerializeField]
        private float m_RunSpeed = 10f;
        [SerializeField]
        private float m_XSensitivity = 2f;

        private CharacterController m_CharacterController;
        private Quaternion m_CharacterTargetRot;

        private void Start()
        {
            m_CharacterController = GetComponent<CharacterController>();
            UpdateLook();
        }

        // takes the transform's current rotation as the one to turn from, after something else has set it
        public void UpdateLook()
        {
            m_CharacterTargetRot = transform.localRotation;
        }

        private void Update()
        {
            float turn = CrossPlatformInputManager.GetAxis("Mouse X") * m_XSensitivity;
            m_CharacterTargetRot = m_CharacterTargetRot * Quaternion.Euler(0f, turn, 0f);
            transform.localRotation = m_CharacterTargetRot;

            float speed = m_IsWalking ? m_WalkSpeed : m_RunSpeed;
            Vector3 move = transform.forward * CrossPlatformInputManager.GetAxis("Vertical")
                + transform.right * CrossPlatformInputManager.GetAxis("Horizontal");
            m_CharacterController.Move(move * speed * Time.deltaTime);
        }
    }
}
