/*
 * Defines a sqlite-net row holding a single FolderCompositionId string under a generated Id.
 */
using SQLite;

namespace DalvaRio.Service.AsyncOff.Models
{
    public class GlobalInfo
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string FolderCompositionId { get; set; }
    }
}
