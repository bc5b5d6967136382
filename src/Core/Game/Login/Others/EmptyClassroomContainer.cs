/*
 * Add-new tile that keeps the base container's no-op redraw behaviour.
 */
namespace Core.Game.Login.Others
{
    public class EmptyClassroomContainer : AbstractClassRoomContainer
    {

    }
}
