/*
 * Replaces the A146 counters for the second A150 part with five per-outcome counts that include
 * ACCEPTABLE and ignore help use.
 */
using System.Collections.Generic;
using Core.Game.Entities.SessionsModule;
using UnityEngine;

namespace Contents.AppletControllers.A146
{
    public class A150Part2Metrics : A146Metrics
    {
        /// <summary>
        /// No with-help keys exist here, so AddMetric must not use them; Empty again gets a slot
        /// that no case increments.
        /// </summary>
        public override void InitializeDictionary()
        {
            _metrics = new Dictionary<EstimationMetricType, int>
            {
                {EstimationMetricType.Great,         0},
                {EstimationMetricType.Good,          0},
                {EstimationMetricType.Acceptable,    0},
                {EstimationMetricType.Bad,           0},
                {EstimationMetricType.Empty,         0}
            };
        }

        /// <summary>
        /// helpUsed is ignored; each of the four outcome types raises its own counter, and any
        /// other type is skipped.
        /// </summary>
        public override void AddMetric(StatementValidator.EstimationType estimationType, bool helpUsed)
        {
            switch (estimationType)
            {
                case StatementValidator.EstimationType.BAD:
                    _metrics[EstimationMetricType.Bad]++;
                    break;
                case StatementValidator.EstimationType.ACCEPTABLE:
                    _metrics[EstimationMetricType.Acceptable]++;
                    break;
                case StatementValidator.EstimationType.GOOD:
                    _metrics[EstimationMetricType.Good]++;
                    break;
                case StatementValidator.EstimationType.GREAT:
                    _metrics[EstimationMetricType.Great]++;
                    break;
            }
        }
        
        /// <summary>
        /// Declared without override, so it hides the base method; the controller calls through an
        /// A146Metrics reference and gets the base version, which builds the same string, such as
        /// "1-0-2-1-0" for Great 1, Acceptable 2 and Bad 1.
        /// </summary>
        public UserAppletMetrics CreateMetricsDictionary(UserAppletMetrics metric)
        {
            foreach (var metricType in _metrics)
            {
                metric.metric += metricType.Value + "-";
            }

            metric.metric = metric.metric.Remove(metric.metric.Length - 1);

            return metric;
        }
    }
}
