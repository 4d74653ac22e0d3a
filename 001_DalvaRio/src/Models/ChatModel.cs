/*
 * Holds one chat message, its date and whether the team sent it.
 */
using System;

namespace DalvaRio.Models
{
    public class ChatModel
    {
        public string Message { get; set; }
        public DateTime Date { get; set; }
        public bool IsByTeam { get; set; }
    }
}
