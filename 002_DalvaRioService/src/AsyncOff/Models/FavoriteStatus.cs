using SQLite;

namespace DalvaRio.Service.AsyncOff.Models
{
    /// <summary>
    /// Defines a sqlite-net row storing a true/false status for each InfoType string per user.
    /// </summary>
    public class FavoriteStatus

    {

        [PrimaryKey, AutoIncrement]

        public int Id { get; set; }

        public bool Status { get; set; }

        /// <summary>
        /// Free text with no constraint, so callers must use matching strings when they query.
        /// </summary>
        public string InfoType { get; set; }

        //Id do Usuario

        public string UserUuid { get; set; }


    }

}
