/*
 * Defines two sqlite-net rows for sync timing: a parent row with text fields and a start and end
 * time, and item rows with their own start and end times and a text Bodylength. Items point to
 * their parent by storing its Id.
 */
using System;
using SQLite;
using DalvaRio.Service.AsyncOff.Models;

namespace DalvaRio.Service.AsyncOff.Models
{
    public class SyncDataToAnalize
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string Ambiente { get; set; }
        public string Dispositivo { get; set; }
        public string Rede { get; set; }
        public string QualProcesso { get; set; }
        public DateTime InicioProcesso { get; set; }
        public DateTime TerminoProcesso { get; set; }
    }

    /// <summary>
    /// Item rows are tied to a parent only by the IdSyncDataToAnalize value, and no foreign key is
    /// declared, so the database does not check the link or clean up items when a parent is
    /// deleted.
    /// </summary>
    public class SyncDataToAnalizeItemsList
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int IdSyncDataToAnalize { get; set; }
        public string NomeRequisicao { get; set; }
        public DateTime InicioRequisicao { get; set; }
        public DateTime TerminoRequisicao { get; set; }
        /// <summary>
        /// Kept as a string, so any numeric total needs parsing first.
        /// </summary>
        public string Bodylength { get; set; }
    }
}
