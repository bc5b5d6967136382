using Core.Analytics;

namespace Core.Reports
{
    using static EvolutionPanel;

    /// <summary>
    /// Tracks which report a family opens, as one analytics event per report type.
    /// </summary>
    public class ReportsEventSender : IReportsEventSender
    {
        public void SendTrackingEvent(ReportType reportType)
        {
            if (System.Enum.TryParse("family_reports_" + reportType, out AnalyticsHelper.EventType eventType))
            {
                AnalyticsHelper.LogEvent(TrackEventServicesType.Everything, eventType);
            }
        }
    }
}
