/*
 * Toggles two lists of GameObjects for a phase. While the phase plays, the first list is shown and
 * the second hidden; in every other state the reverse holds. The constructor already applies that
 * resting state, so building the subphase in CinematicPhase.Setup changes the scene at once.
 * Finish and RebootState both return to the resting state.
 */
namespace Cinematic.Director
{
    using UnityEngine;
    using static CinematicPhase;

    public class GameObjectManagementSubphase : ICinematicSubphase, IPlayable, IRebootable, IFinishable
    {
        private GameObjectList _gameObjectsToActivate;
        private GameObjectList _gameObjectsToDeactivate;

        private int _sequenceNumber;
        private int _phaseNumber;

        public GameObjectManagementSubphase(
            GameObjectList gameObjectsToActivate,
            GameObjectList gameObjectsToDeactivate,
            int sequenceNumber,
            int phaseNumber)
        {
            _gameObjectsToActivate = gameObjectsToActivate;
            _gameObjectsToDeactivate = gameObjectsToDeactivate;

            _sequenceNumber = sequenceNumber;
            _phaseNumber = phaseNumber;

            // Applying the resting state here means the objects of every phase are already set
            // before the sequence plays.
            SetAllGOs(_gameObjectsToActivate, activate: false);
            SetAllGOs(_gameObjectsToDeactivate, activate: true);
        }

        public void Play()
        {
            SetAllGOs(_gameObjectsToActivate, activate: true);
            SetAllGOs(_gameObjectsToDeactivate, activate: false);
        }

        public void RebootState()
        {
            SetAllGOs(_gameObjectsToActivate, activate: false);
            SetAllGOs(_gameObjectsToDeactivate, activate: true);
        }

        public void Finish()
        {
            SetAllGOs(_gameObjectsToActivate, activate: false);
            SetAllGOs(_gameObjectsToDeactivate, activate: true);
        }

        private void SetAllGOs(GameObjectList goList, bool activate)
        {
            foreach (var go in goList)
            {
                // A null entry is logged and skipped, so the other objects in the list still
                // toggle.
                if (go == null)
                {
                    Debug.LogError("null reference found at gameObjectsToActivate/Deactivate!");
                }
                else
                {
                    go.SetActive(activate);
                }
            }
        }
    }
}
