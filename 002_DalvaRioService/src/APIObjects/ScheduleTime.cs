/*
 * Holds one schedule option: a name and date, a list of ScheduleDuration slots, price, the
 * provider professional, and text fields such as next schedule, response time and
 * concomitant-schedule limit.
 */
using System.Collections.Generic;

namespace DalvaRio.Service.APIObjects
{
    public class ScheduleTime
    {

        /// <summary>
        /// Starts ServiceSchedules as an empty list, so code can add slots or loop over it before
        /// anything assigns the property.
        /// </summary>
        public ScheduleTime()
        {
            ServiceSchedules = new List<ScheduleDuration>();
        }

        public string ScheduleName { get; set; }

        public string Date { get; set; }

        public List<ScheduleDuration> ServiceSchedules { get; set; }

        public string NextSchedule { get; set; }

        public string ResponseTime { get; set; }

        public PriceInfo Price { get; set; }

        public string AllowConcomitantSchedule { get; set; }

        public ProviderProfessional ProviderProfessional { get; set; }

        public string Uuid { get; set; }

        public string ConcomitantScheduleLimit { get; set; }
        public string Fitting { get; set; }
        public string Service { get; set; }

    }
}
