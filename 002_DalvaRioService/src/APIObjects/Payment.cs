/*
 * Holds one payment option: id, group, group order, text, type and uuid.
 */
using System;

namespace DalvaRio.Service.APIObjects
{
    public class Payment
    {
        public int Id { get; set; }
        public string GroupOrder { get; set; }
        public string Text { get; set; }
        public string Type { get; set; }
        public string Uuid { get; set; }
        public string Group { get; set; }
    }
}
