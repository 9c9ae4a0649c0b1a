/*
 * Keeps target rotations for the character's yaw and the camera's pitch and adds look input to
 * them on each LookRotation call. It can clamp the pitch and applies both targets either directly
 * or with slerp smoothing. Input is read only while FirstPersonController.RotateCamState is true
 * and isEnd is false; otherwise both deltas are zero.
 */
using System;
using UnityEngine;

namespace UnityStandardAssets.Characters.FirstPerson
{

    [Serializable]
    public class MouseLook
    {
        public bool isVR = false;
        public float XSensitivity = 2f;
        public float YSensitivity = 2f;
        public bool clampVerticalRotation = true;
        private float MinimumX = -90F;
        private float MaximumX = 90F;
        public bool smooth;
        public float smoothTime = 5f;
        public float yRot, xRot, angleX;
		private Quaternion m_CharacterTargetRot;
		private Quaternion m_CameraTargetRot;

        public void Init(Transform character, Transform camera, float camValue, float characterValue)
        {
			// Only the angles are used, not the transforms. LookRotation builds on these targets,
			// so it should come after this call.
			m_CharacterTargetRot.eulerAngles = new Vector3(0, characterValue, 0);
			m_CameraTargetRot.eulerAngles = new Vector3(camValue, 0, 0);
        }

        public void SetLookAngle(float max, float min)
        {
            // Pitch limits in degrees, applied only when clampVerticalRotation is set.
            MaximumX = max;
            MinimumX = min;
        }

        public void LookRotation(Transform character, Transform camera)
        {
            //**** exposure to player outside of gameplay, this is so the eyes don't get stuck in a weird place when they're in a cutscene
            if (FirstPersonController.RotateCamState && !FirstPersonController.isEnd)
            {
                // Controller input, or input with no handler, is scaled by 100 and by unscaled
                // frame time, so it works at timeScale 0. For example, stick 1 with sensitivity 2
                // at 60 fps turns about 3.3 degrees per frame. Mouse deltas are used as they are.
                if (ControllerUIHandler.singleton == null || !ControllerUIHandler.singleton.isMouse)
                {
                    yRot = Input.GetAxis(MenuControl.lookPlayerHorInput) * XSensitivity * 100 * Time.unscaledDeltaTime;
                    xRot = Input.GetAxis(MenuControl.lookPlayerVertInput) * YSensitivity * 100 * Time.unscaledDeltaTime;
                }
                else
                {
                    yRot = Input.GetAxis(MenuControl.lookPlayerHorInput) * XSensitivity;
                    xRot = Input.GetAxis(MenuControl.lookPlayerVertInput) * YSensitivity;
                }
            }
            else
            {
                yRot = 0;
                xRot = 0;
            }

			m_CharacterTargetRot *= Quaternion.Euler (0, yRot, 0);
            // In VR the camera pitch is not driven from input; it keeps its current value.
            if (!isVR)
            {
                // The pitch is negated so that positive vertical input tilts the camera up.
                m_CameraTargetRot *= Quaternion.Euler(-xRot, 0, 0);
            }

            if (clampVerticalRotation)
                m_CameraTargetRot = ClampRotationAroundXAxis(m_CameraTargetRot);

            if (smooth)
            {
                // Smoothing uses Time.deltaTime, so at timeScale 0 the transforms stop following
                // their targets.
                character.localRotation = Quaternion.Slerp(character.localRotation, m_CharacterTargetRot,
                    smoothTime * Time.deltaTime);
                camera.localRotation = Quaternion.Slerp(camera.localRotation, m_CameraTargetRot,
                    smoothTime * Time.deltaTime);
            }
            else {

                character.localRotation = m_CharacterTargetRot;
                camera.localRotation = m_CameraTargetRot;
            }

        }

        Quaternion ClampRotationAroundXAxis(Quaternion q)
        {
            // Dividing by w makes x equal tan(half the X angle), so the angle can be read back,
            // clamped and rebuilt. For example, a 100 degree pitch gives x ≈ 1.19, which is
            // clamped to 90 degrees, giving x = tan(45°) = 1.
            q.x /= q.w;
            q.y /= q.w;
            q.z /= q.w;
            q.w = 1.0f;

            angleX = 2.0f * Mathf.Rad2Deg * Mathf.Atan(q.x);
            angleX = Mathf.Clamp(angleX, MinimumX, MaximumX);
            q.x = Mathf.Tan(0.5f * Mathf.Deg2Rad * angleX);
            return q;
        }
    }
}
