/*
 * Counts submitted estimations per outcome for the A146 applet and turns the counts into the
 * session metric string. The controller calls InitializeDictionary once, AddMetric after every
 * submit, and CreateMetricsDictionary when the base class asks for metrics.
 */
using System.Collections.Generic;
using Core.Game.Entities.SessionsModule;

namespace Contents.AppletControllers.A146
{
    public class A146Metrics
    {
        protected enum EstimationMetricType
        {
            Great = 0, GreatWithHelp = 1,
            Good = 2, GoodWithHelp = 3,
            Acceptable = 4,
            Bad = 5,
            Empty = 6
        };

        /// <summary>
        /// Six keys are filled: Acceptable has no entry, and AddMetric here never uses it; Empty
        /// has an entry that no case below increments.
        /// </summary>
        protected Dictionary<EstimationMetricType, int> _metrics;

        public virtual void InitializeDictionary()
        {
            _metrics = new Dictionary<EstimationMetricType, int>
            {
                {EstimationMetricType.Great,         0},
                {EstimationMetricType.GreatWithHelp, 0},
                {EstimationMetricType.Good,          0},
                {EstimationMetricType.GoodWithHelp,  0},
                {EstimationMetricType.Bad,           0},
                {EstimationMetricType.Empty,         0}
            };
        }

        /// <summary>
        /// GOOD and GREAT are split by helpUsed and BAD is counted alone; ACCEPTABLE and any other
        /// type fall through the switch unrecorded.
        /// </summary>
        public virtual void AddMetric(StatementValidator.EstimationType estimationType, bool helpUsed)
        {
            switch (estimationType)
            {
                case StatementValidator.EstimationType.BAD:

                    _metrics[EstimationMetricType.Bad]++;
                    break;

                case StatementValidator.EstimationType.GOOD:

                    if (helpUsed)
                    {
                        _metrics[EstimationMetricType.GoodWithHelp]++;
                    }
                    else
                    {
                        _metrics[EstimationMetricType.Good]++;
                    }
                    break;

                case StatementValidator.EstimationType.GREAT:

                    if (helpUsed)
                    {
                        _metrics[EstimationMetricType.GreatWithHelp]++;
                    }
                    else
                    {
                        _metrics[EstimationMetricType.Great]++;
                    }
                    break;
            }
        }

        /// <summary>
        /// Appends each count followed by a dash, in the dictionary's enumeration order, then drops
        /// the last dash; counts 2,0,1,0,3,0 add "2-0-1-0-3-0" to whatever metric.metric already
        /// held.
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
