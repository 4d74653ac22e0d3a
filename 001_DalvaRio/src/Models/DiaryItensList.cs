/*
 * A titled group of diary rows. It is itself a List<DiaryItens>, so rows are added directly.
 */
using System.Collections.Generic;

namespace DalvaRio.Models
{
    public class DiaryItensList : List<DiaryItens>
    {
        public string Title { get; set; }
        public bool Avaiable { get; set; }

        /// <summary>
        /// Avaiable stays false with this constructor.
        /// </summary>
        public DiaryItensList(string title)
        {
            this.Title = title;
        }
        public DiaryItensList(string title, bool avaiable)
        {
            this.Title = title;
            this.Avaiable = avaiable;
        }
    }
}
