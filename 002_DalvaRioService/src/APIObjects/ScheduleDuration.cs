/*
 * Describes a time slot: an integer Duration plus start, end and time zone values kept as strings,
 * none parsed here.
 */
namespace DalvaRio.Service.APIObjects
{
    public class ScheduleDuration
    {
        public int Duration { get; set; }

        public string StartDateTime { get; set; }

        public string TimeZoneZ { get; set; }

        public string StartTime { get; set; }

        public string EndTime { get; set; }

        public string EndDateTime { get; set; }
    }
}
