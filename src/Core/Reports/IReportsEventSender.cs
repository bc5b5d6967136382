/*
 * Sends a tracking event for a ReportType nested in EvolutionPanel.
 */
namespace Core.Reports
{
    using static EvolutionPanel;

    public interface IReportsEventSender
    {
        void SendTrackingEvent(ReportType reportType);
    }
}
