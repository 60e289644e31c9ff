// Small replacements for the Standard Assets classes that FirstPersonController calls, written
// from those calls and not from the originals.
using System;
using System.Collections;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static float GetAxis(string name) => Input.GetAxis(name);
        public static bool GetButtonDown(string name) => Input.GetButtonDown(name);
    }
}

namespace UnityStandardAssets.Characters.FirstPerson
{
    /// <summary>Turns the character about y by "Mouse X" and the camera about x by "Mouse Y".</summary>
    [Serializable]
    public class MouseLook
    {
        public float XSensitivity = 2f, YSensitivity = 2f;
        Quaternion m_Character, m_Camera;
        float m_Yaw, m_Pitch;

        public void Init(Transform character, Transform camera)
        {
            m_Character = character.localRotation;
            m_Camera = camera.localRotation;
        }

        public void LookRotation(Transform character, Transform camera)
        {
            m_Yaw += Input.GetAxis("Mouse X") * XSensitivity;
            m_Pitch = Math.Clamp(m_Pitch - Input.GetAxis("Mouse Y") * YSensitivity, -90f, 90f);
            character.localRotation = m_Character * Quaternion.AngleAxis(m_Yaw, Vector3.up);
            camera.localRotation = m_Camera * Quaternion.AngleAxis(m_Pitch, Vector3.right);
        }
    }
}

namespace UnityStandardAssets.Utility
{
    /// <summary>Widens the camera's field of view over a short time and brings it back.</summary>
    [Serializable]
    public class FOVKick
    {
        public float FOVIncrease = 3f, TimeToIncrease = 1f, TimeToDecrease = 1f;
        Camera m_Camera;
        float m_BaseFov, m_Kick;

        public void Setup(Camera camera)
        {
            m_Camera = camera;
            m_BaseFov = camera.fieldOfView;
        }

        public IEnumerator FOVKickUp()
        {
            while (m_Kick < 1) { m_Kick = Math.Min(1, m_Kick + Time.deltaTime / TimeToIncrease); Apply(); yield return null; }
        }

        public IEnumerator FOVKickDown()
        {
            while (m_Kick > 0) { m_Kick = Math.Max(0, m_Kick - Time.deltaTime / TimeToDecrease); Apply(); yield return null; }
        }

        void Apply() => m_Camera.fieldOfView = m_BaseFov + FOVIncrease * m_Kick;
    }

    /// <summary>The camera's local position with a bob that cycles once every interval of distance walked.</summary>
    [Serializable]
    public class CurveControlledBob
    {
        public float HorizontalBobRange = 0.1f, VerticalBobRange = 0.1f;
        Vector3 m_Origin;
        float m_Interval, m_Cycle;

        public void Setup(Camera camera, float interval)
        {
            m_Origin = camera.transform.localPosition;
            m_Interval = interval;
        }

        public Vector3 DoHeadBob(float speed)
        {
            m_Cycle = (m_Cycle + speed * Time.deltaTime / m_Interval) % 1f;
            float a = m_Cycle * 2 * Mathf.PI;
            return m_Origin + new Vector3((float)Math.Sin(a) * HorizontalBobRange, (float)Math.Sin(2 * a) * VerticalBobRange, 0);
        }
    }

    /// <summary>An offset that dips and comes back over BobDuration.</summary>
    [Serializable]
    public class LerpControlledBob
    {
        public float BobDuration = 0.2f, BobAmount = 0.1f;
        float m_Offset;

        public float Offset() => m_Offset;

        public IEnumerator DoBobCycle()
        {
            for (float t = 0; t < 1; t += Time.deltaTime / BobDuration)
            {
                m_Offset = BobAmount * (float)Math.Sin(t * Math.PI);
                yield return null;
            }
            m_Offset = 0;
        }
    }
}
