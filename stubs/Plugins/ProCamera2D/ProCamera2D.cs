// Stand-in for the ProCamera2D camera asset: the camera follows its targets; glitch, zoom and fade are plain values, shake and blur leave none, nothing is drawn.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    /// <summary>One followed transform; H weighs it on x, V on z, and the offset's y is along z.</summary>
    [System.Serializable]
    public class CameraTarget
    {
        public Transform TargetTransform;
        public float TargetInfluenceH = 1f;
        public float TargetInfluenceV = 1f;
        public Vector2 TargetOffset;
    }

    /// <summary>
    /// Sits on the camera object. Each LateUpdate the camera stands at once on the weighted average of
    /// its targets on x and z and keeps its own y. The glitch runs while its timer is above zero; Fade
    /// is 0 clear, 1 black. The timer and fades run on scaled time, so they stand still while the game
    /// is paused. The game's own members are in src/.
    /// </summary>
    public partial class ProCamera2D : MonoBehaviour
    {
        const float ShortGlitchTime = 0.2f;
        const float FinalGlitchTime = 1f;

        public List<CameraTarget> CameraTargets = new List<CameraTarget>();

        public float GlitchTimer;
        public int Size;
        public float Fade;

        private Coroutine fade;

        void Update()
        {
            GlitchTimer = Mathf.Max(0f, GlitchTimer - Time.deltaTime);
        }

        void LateUpdate()
        {
            float x = 0f, z = 0f, sumH = 0f, sumV = 0f;
            foreach (CameraTarget target in CameraTargets)
            {
                Vector3 pos = target.TargetTransform.position;
                x += (pos.x + target.TargetOffset.x) * target.TargetInfluenceH;
                z += (pos.z + target.TargetOffset.y) * target.TargetInfluenceV;
                sumH += target.TargetInfluenceH;
                sumV += target.TargetInfluenceV;
            }
            Vector3 camPos = transform.position;
            if (sumH > 0f) camPos.x = x / sumH;
            if (sumV > 0f) camPos.z = z / sumV;
            transform.position = camPos;
        }

        /// <summary>The duration is not used: a target counts in full from the next LateUpdate.</summary>
        public void AddCameraTarget(Transform targetTransform, float targetInfluenceH = 1f, float targetInfluenceV = 1f, float duration = 0f, Vector2 targetOffset = default)
        {
            CameraTargets.Add(new CameraTarget { TargetTransform = targetTransform, TargetInfluenceH = targetInfluenceH, TargetInfluenceV = targetInfluenceV, TargetOffset = targetOffset });
        }

        /// <summary>The duration is not used: the target is dropped at once.</summary>
        public void RemoveCameraTarget(Transform targetTransform, float duration = 0f)
        {
            CameraTargets.RemoveAll(target => target.TargetTransform == targetTransform);
        }

        public void RemoveAllCameraTargets()
        {
            CameraTargets.Clear();
        }

        /// <summary>cameraPos is x and z; y stays.</summary>
        public void MoveCameraInstantlyToPosition(Vector2 cameraPos)
        {
            transform.position = new Vector3(cameraPos.x, transform.position.y, cameraPos.y);
        }

        public void addShake(string shakeName)
        {
        }

        public void AddShakeWeapon(int butNum)
        {
        }

        public void StartLongGlitch(float time)
        {
            GlitchTimer = time;
        }

        public void DoOnlyGlitch()
        {
            GlitchTimer = ShortGlitchTime;
        }

        public void FinalGlitch()
        {
            GlitchTimer = FinalGlitchTime;
        }

        public void BlurIn(float time)
        {
        }

        public void TestResizeCamera(int size)
        {
            Size = size;
        }

        public void DoFadeOut(float time)
        {
            StartFade(FadeTo(0f, time));
        }

        void StartFade(IEnumerator routine)
        {
            if (fade != null)
            {
                StopCoroutine(fade);
            }
            fade = StartCoroutine(routine);
        }

        IEnumerator FadeTo(float target, float time)
        {
            while (Fade != target)
            {
                yield return null;
                Fade = Mathf.MoveTowards(Fade, target, Time.deltaTime / time);
            }
        }
    }

    public class ProCamera2DTriggerZoom : MonoBehaviour
    {
        public float TargetZoom = 1f;
    }
}
