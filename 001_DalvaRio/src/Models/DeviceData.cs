/*
 * A pair of strings, a type and its information, both set by the constructor.
 */
using System;

namespace DalvaRio.Models
{
    public class DeviceData
    {
        public string Type { get; set; }
        public string Information { get; set; }

        public DeviceData(string type, string information)
        {
            Type = type;
            Information = information;
        }
    }
}
