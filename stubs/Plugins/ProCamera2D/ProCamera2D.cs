// Stand-in for the ProCamera2D camera asset and the game's own calls on it: the camera follows its targets; shake, glitch, blur, zoom and fades are timed values, nothing is drawn.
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
    /// Sits on the camera object and registers itself as GameManager.Camera, since nothing in the game
    /// sets it. Each LateUpdate the camera stands at once on the weighted average of its targets on x
    /// and z and keeps its own y. Each effect runs while its timer is above zero; Fade is 0 clear, 1 black.
    /// Timers and fades run on scaled time, so they stand still while the game is paused.
    /// </summary>
    public class ProCamera2D : MonoBehaviour
    {
        const float ShakeTime = 0.3f;
        const float ShortGlitchTime = 0.2f;
        const float DoorGlitchTime = 0.5f;
        const float FinalGlitchTime = 1f;

        public List<CameraTarget> CameraTargets = new List<CameraTarget>();

        public string ShakeName;
        public float ShakeTimer;
        public float GlitchTimer;
        public float BlurTimer;
        public int Size;
        public float Fade;

        private Coroutine fade;

        void Awake()
        {
            GameManager.Instance.Camera = this;
        }

        void Update()
        {
            ShakeTimer = Mathf.Max(0f, ShakeTimer - Time.deltaTime);
            GlitchTimer = Mathf.Max(0f, GlitchTimer - Time.deltaTime);
            BlurTimer = Mathf.Max(0f, BlurTimer - Time.deltaTime);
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
            ShakeName = shakeName;
            ShakeTimer = ShakeTime;
        }

        /// <summary>The shake is named after the attack button.</summary>
        public void AddShakeWeapon(int butNum)
        {
            addShake("Weapon" + butNum);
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
            BlurTimer = time;
        }

        public void TestResizeCamera(int size)
        {
            Size = size;
        }

        public void DoFadeIn(float time)
        {
            DoFadeIn(time, 0f);
        }

        /// <summary>
        /// Black after time seconds; pause seconds later GameManager.ActionAfterFadeIn runs, which fades
        /// back out. A new fade replaces a running one.
        /// </summary>
        public void DoFadeIn(float time, float pause)
        {
            StartFade(FadeInThenAct(time, pause));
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

        IEnumerator FadeInThenAct(float time, float pause)
        {
            yield return FadeTo(1f, time);
            yield return new WaitForSeconds(pause);
            // Done before the call, so the fade-out it starts does not stop this routine.
            fade = null;
            GameManager.Instance.ActionAfterFadeIn();
        }

        IEnumerator FadeTo(float target, float time)
        {
            while (Fade != target)
            {
                yield return null;
                Fade = Mathf.MoveTowards(Fade, target, Time.deltaTime / time);
            }
        }

        /// <summary>
        /// Door.OnTriggerEnter hands play over here. The move happens at once, in this call: the room left
        /// is hidden and the next one shown (in that order, so a door into its own room leaves it shown),
        /// its manager becomes GameManager.roomManager, and a parent dream room also becomes
        /// parentRoomManager, the room that death hides and restart shows and that child rooms return
        /// to. The player and the camera stand at the exit point. The glitch covering the move runs on
        /// as a timed effect, shorter with shortGlitch.
        /// </summary>
        public void NextRoom(Door from, Door to, GameObject fromRoom, GameObject toRoom, RoomManager toManager, bool shortGlitch)
        {
            GlitchTimer = shortGlitch ? ShortGlitchTime : DoorGlitchTime;
            fromRoom.SetActive(false);
            toRoom.SetActive(true);
            GameManager.Instance.roomManager = toManager;
            DreamRoomManager dreamRoom = toManager as DreamRoomManager;
            if (dreamRoom != null && dreamRoom.ifParentRoom)
            {
                GameManager.Instance.parentRoomManager = dreamRoom;
            }

            Vector3 exit = to.ExitPoint.position;
            PlayerCotroller player = GameManager.Instance.Player;
            player.transform.position = exit;
            MoveCameraInstantlyToPosition(new Vector2(exit.x, exit.z));
            player.BehaviorState.InDoor = false;
        }
    }

    public class ProCamera2DTriggerZoom : MonoBehaviour
    {
        public float TargetZoom = 1f;
    }
}
