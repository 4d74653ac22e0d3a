/*
 * One step in a service's progress: an optional timestamp, description texts, a step number, and
 * Completed kept as an int rather than a bool.
 */
using System;



using Newtonsoft.Json;

namespace DalvaRio.Service.APIObjects
{
    public class ServiceStatus
    {

        public DateTime? DateTime { get; set; }

        public string Description { get; set; }

        public string StepDescription { get; set; }

        public int Step { get; set; }

        public int Completed { get; set; }

        public string Complement { get; set; }

    }
}
