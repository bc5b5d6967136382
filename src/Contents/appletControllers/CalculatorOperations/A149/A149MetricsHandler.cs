/*
 * Counts answer outcomes for the A149 exercise and turns them into a dash-separated metrics
 * string. The handler's constructor initializes one counter per metric type. Each controller
 * action then increments exactly one counter, and CreateMetricsDictionary appends every value
 * followed by a dash and trims the final dash.
 */
using System.Collections.Generic;
using Core.Game.Entities.SessionsModule;
using UnityEngine;

namespace Contents.AppletControllers.CalculatorOperations.A149
{
    public class A149Metrics
    {
        public enum MetricAction
        {
            CorrectOperation,
            HelpOperation,
            RemainingAnswer
        }

        public enum MetricType
        {
            CorrectAnswer,
            HelpAnswer,
            IncorrectAnswer,
            Extra
        }

        public Dictionary<MetricType, int> CurrentMetrics { get; private set; }

        public void Initialize()
        {
            // Extra starts at 14, and no action changes it.
            CurrentMetrics = new Dictionary<MetricType, int>
            {
                { MetricType.CorrectAnswer, 0 },
                { MetricType.HelpAnswer, 0 },
                { MetricType.IncorrectAnswer, 0 },
                { MetricType.Extra, 14 }
            };
        }

        /// <summary>
        /// Actions map one to one onto counters; RemainingAnswer counts as an incorrect answer.
        /// </summary>
        public void TriggerMetricAction(MetricAction action)
        {
            switch (action)
            {
                case A149Metrics.MetricAction.CorrectOperation:
                    CurrentMetrics[A149Metrics.MetricType.CorrectAnswer] += 1;
                    break;
                case A149Metrics.MetricAction.HelpOperation:
                    CurrentMetrics[A149Metrics.MetricType.HelpAnswer] += 1;
                    break;
                case A149Metrics.MetricAction.RemainingAnswer:
                    CurrentMetrics[A149Metrics.MetricType.IncorrectAnswer] += 1;
                    break;
            }
        }
    }

    public class A149MetricsHandler
    {
        private A149Metrics _metric = new A149Metrics();

        public A149MetricsHandler()
        {
            _metric.Initialize();
        }

        public void TriggerAction(A149Metrics.MetricAction action)
        {
            _metric.TriggerMetricAction(action);
        }

        /// <summary>
        /// Values are appended to the existing metric text in the dictionary's enumeration order;
        /// for example, counts of 3, 1 and 2 on empty text give "3-1-2-14".
        /// </summary>
        public UserAppletMetrics CreateMetricsDictionary(UserAppletMetrics metric)
        {
            foreach (var kvp in _metric.CurrentMetrics)
            {
                metric.metric += kvp.Value + "-";
            }

            // Removes the trailing dash; the dictionary always has four entries, so there is
            // always one to remove.
            metric.metric = metric.metric.Remove(metric.metric.Length - 1);
            return metric;
        }
    }
}
