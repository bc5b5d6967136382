/*
 * Wraps one A70Metric, initialized on construction, and forwards actions to it. It writes the
 * counters into a UserAppletMetrics as a dash-separated string.
 */
using Core.Game.Entities.SessionsModule;
using System.Collections.Generic;

namespace Contents.AppletControllers.DistributionDivision
{
    public class A70MetricsHandler
    {
      private List<A70Metric> _totalMetrics;
      private readonly A70Metric _metric = new A70Metric();

      public A70MetricsHandler()
      {
        _metric.Initialize();
      }
      
      public void TriggerAction(A70Metric.MetricAction action)
      {
        _metric.TriggerMetricAction(action);
      }

      public UserAppletMetrics CreateMetricsDictionary(UserAppletMetrics metric)
      {
        foreach (var pair in _metric.CurrentMetrics)
        {
          // Values are appended after any text already in metric.metric, in the dictionary's
          // enumeration order. The final trailing dash is then removed, giving a string such as
          // 1-0-12.
          metric.metric += pair.Value + "-";
        }
        metric.metric = metric.metric.Remove(metric.metric.Length - 1);
        return metric;
      }
    }
}
