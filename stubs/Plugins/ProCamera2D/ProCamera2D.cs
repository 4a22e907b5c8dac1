// Stand-in for the ProCamera2D asset and the game's own calls on it. SKELETON: signatures only, bodies to be written.
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2D : MonoBehaviour
    {
        public void AddCameraTarget(Transform targetTransform, float targetInfluenceH = 1f, float targetInfluenceV = 1f, float duration = 0f, Vector2 targetOffset = default) { }

        public void RemoveCameraTarget(Transform targetTransform, float duration = 0f) { }

        public void RemoveAllCameraTargets() { }

        public void MoveCameraInstantlyToPosition(Vector2 cameraPos) { }

        public void addShake(string shakeName) { }

        public void AddShakeWeapon(int butNum) { }

        public void StartLongGlitch(float time) { }

        public void DoOnlyGlitch() { }

        public void FinalGlitch() { }

        public void BlurIn(float time) { }

        public void TestResizeCamera(int size) { }

        public void DoFadeIn(float time) { }

        public void DoFadeIn(float time, float pause) { }

        public void DoFadeOut(float time) { }

        public void NextRoom(Door from, Door to, GameObject fromRoom, GameObject toRoom, RoomManager toManager, bool shortGlitch) { }
    }

    public class ProCamera2DTriggerZoom : MonoBehaviour
    {
        public float TargetZoom = 1f;
    }
}
