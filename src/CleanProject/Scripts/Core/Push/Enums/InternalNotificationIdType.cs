/*
 * Internal notification identifiers with explicit values 200 to 205: four day-based entries and
 * two test entries.
 */
namespace CleanProject.Scripts.Core.Push.Enums
{
    public enum InternalNotificationIdType
    {
        FirstDay = 200,
        ThirdDay = 201,
        EighthDay = 202,
        FourteenDay = 203,
        ImmediateTEST = 204,
        ScheduledTEST = 205
    }
}
