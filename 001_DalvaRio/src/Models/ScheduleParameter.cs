/*
 * Bundles a Schedule, a duration and a time in public fields. None is initialized, so each stays
 * null until assigned.
 */
using DalvaRio.Service.APIObjects;

namespace DalvaRio.Models
{
    public class ScheduleParameter
    {
        public Schedule TheScheduleParameter;
        public ScheduleDuration TheScheduleDurationParameter;
        public ScheduleTime TheScheduleTimes;
    }
}
