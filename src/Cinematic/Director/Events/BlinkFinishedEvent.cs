/*
 * Game event that carries one CharacterFaceDirector reference as its payload.
 */
using Core.EventManager;

namespace Cinematic.Director.Events
{
    public class BlinkFinishedEvent : GameEvent
    {
        public CharacterFaceDirector FaceDirector { get; set; }
    }
}
