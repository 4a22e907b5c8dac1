using System.Collections;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    /// <summary>
    /// The game's own members on the camera: it becomes GameManager.Camera, its fade-in ends in
    /// GameManager.ActionAfterFadeIn, and NextRoom hands play from room to room.
    /// </summary>
    public partial class ProCamera2D
    {
        const float DoorGlitchTime = 0.5f;

        void Awake()
        {
            GameManager.Instance.Camera = this;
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

        IEnumerator FadeInThenAct(float time, float pause)
        {
            yield return FadeTo(1f, time);
            yield return new WaitForSeconds(pause);
            // Done before the call, so the fade-out it starts does not stop this routine.
            fade = null;
            GameManager.Instance.ActionAfterFadeIn();
        }

        /// <summary>
        /// Door.OnTriggerEnter hands play over here. The move happens at once, in this call: the room left
        /// is hidden and the next one shown (in that order, so a door into its own room leaves it shown),
        /// its manager becomes GameManager.roomManager, and a parent dream room also becomes
        /// parentRoomManager, the room that death hides and restart shows and that child rooms return
        /// to. The player and the camera stand at the exit point. A glitch covers the move, shorter
        /// with shortGlitch.
        /// </summary>
        public void NextRoom(Door from, Door to, GameObject fromRoom, GameObject toRoom, RoomManager toManager, bool shortGlitch)
        {
            StartLongGlitch(shortGlitch ? ShortGlitchTime : DoorGlitchTime);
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
}
