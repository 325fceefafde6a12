using UnityEngine;

namespace Obbera.IcoBitZip.IngameScene.Doors
{
    /// <summary>
    /// The exit of a room. It asks for Requirement pieces, and only while the player is in its
    /// room and has not passed it yet.
    /// </summary>
    public class Door : MonoBehaviour
    {
        public int Requirement { get; private set; }
        public bool PlayerInRoom { get; private set; }
        public bool Passed { get; private set; }

        public bool IsActive => PlayerInRoom && !Passed;

        public void Init(int requirement)
        {
            Requirement = requirement;
        }

        public void OnPlayerEnteredRoom()
        {
            PlayerInRoom = true;
        }

        public void OnPlayerLeftRoom()
        {
            PlayerInRoom = false;
        }

        public void OnPassed()
        {
            Passed = true;
        }
    }
}
