/*
 * Gives async data access to a SQLite database through the shared `database` connection, grouped
 * by table: ethnicity, height, step, disease and health-history rows. Each method builds one
 * sqlite-net query or insert, update or delete, and returns its Task without awaiting it, so the
 * caller awaits the result. Single-row lookups come back as null when nothing matches. Writes and
 * deletes return a row count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SQLite;
using DalvaRio.Service.AsyncOff.Models;

namespace DalvaRio.Service.AsyncOff
{
    public partial class DbAsync
    {
        #region EthinicityTable

        public Task<EthnicityTable> GetEthnicityTableByIdAsync(int id)
        {
            return database.Table<EthnicityTable>().Where(a => a.Id == id).FirstOrDefaultAsync();
        }

        public Task<List<EthnicityTable>> GetListOfEthnicityTableAsync()
        {
            return database.Table<EthnicityTable>().ToListAsync();
        }

        #endregion

        #region HeightTable

        /// <summary>
        /// Adds the row as a new record, and the task yields the number of rows inserted.
        /// </summary>
        public Task<int> SaveHeigthAsync(HeightTable heigth)
        {

            return database.InsertAsync(heigth);

        }

        /// <summary>
        /// Finds the row to change by the model's mapped primary key, and yields the number of rows
        /// changed, which is 0 when no row has that key.
        /// </summary>
        public Task<int> UpdateHeigthAsync(HeightTable heigth)
        {

            return database.UpdateAsync(heigth);

        }

        public Task<HeightTable> GetFirstOrDefaultHeigthTableByUserUuidAsync(string userUuid)
        {
            // No ordering is applied, so when a user has several height rows, the one returned is
            // whichever SQLite yields first.
            return database.Table<HeightTable>().FirstOrDefaultAsync(a => a.UserUuid == userUuid);
        }

        public Task<HeightTable> GetHeigthTableByIdAsync(int id)
        {
            return database.Table<HeightTable>().Where(a => a.Id == id).FirstOrDefaultAsync();
        }

        public Task<List<HeightTable>> GetListOfHeigthTableAsync()
        {
            return database.Table<HeightTable>().ToListAsync();
        }

        public Task<List<HeightTable>> GetListOfHeightTableByUserUuidAsync(string userUuid)
        {
            return database.Table<HeightTable>().Where(a => a.UserUuid == userUuid).ToListAsync();
        }

        /// <summary>
        /// The status value is compared with IsDeleted, so true returns the user's rows marked
        /// deleted and false returns the others.
        /// </summary>
        public Task<List<HeightTable>> GetListOfHeightTableByUserUuidAsync (bool status, string userUuid)
        {    
            return database.Table<HeightTable>().Where(a => a.UserUuid == userUuid && a.IsDeleted == status).ToListAsync();
        }

        /// <summary>
        /// Matching on both user and id means an id that belongs to another user yields null rather
        /// than that row.
        /// </summary>
        public Task<HeightTable> GetHeightByUserUuidAndIdAsync(string UserUuid, int id)
        {
            return database.Table<HeightTable>().Where(a => a.UserUuid == UserUuid && a.Id == id).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Removes the rows outright instead of setting IsDeleted, and yields how many were
        /// removed, which is 0 for an unknown id.
        /// </summary>
        public Task<int> DeleteHeightByIdAsync(int id)
        {
            return database.Table<HeightTable>().Where(a => a.Id == id).DeleteAsync();
        }

        public Task<List<HeightTable>> GetListOfHeightByUserUuidAndStatusAsync(bool status, string userUuid)
        {
            return database.Table<HeightTable>().Where(a => a.UserUuid == userUuid && a.IsDeleted == status).ToListAsync();
        }

        #endregion

        #region StepTable

        public Task<int> SaveStepTableAsync(StepTable stepTable)
        {

            return database.InsertAsync(stepTable);

        }

        public Task<int> UpdateStepTableAsync(StepTable stepTable)
        {

            return database.UpdateAsync(stepTable);

        }

        public Task<int> DeleteStepTableByIdAsync(int id)
        {
            return database.Table<StepTable>().Where(a => a.Id == id).DeleteAsync();
        }

        /// <summary>
        /// Returns only the first step row for the user, with no ordering.
        /// </summary>
        public Task<StepTable> GetStepTableByUserUuidAsync(string UserUuid)
        {
            return database.Table<StepTable>().Where(a => a.UserUuid == UserUuid).FirstOrDefaultAsync();
        }

        public Task<List<StepTable>> GetListOfStepTableAsync(string userUuid)
        {
            return database.Table<StepTable>().Where(a => a.UserUuid == userUuid).ToListAsync();
        }

        #endregion

        #region DiseaseTable

        public Task<int> SaveDiseaseAsync(DiseaseTable disease)
        {

            return database.InsertAsync(disease);

        }

        /// <summary>
        /// Health-history rows are written here alongside diseases but go to their own table.
        /// </summary>
        public Task<int> SaveHealthHistoryAsync(HealthHistoryTable disease)
        {

            return database.InsertAsync(disease);

        }

        /// <summary>
        /// Empties whatever table T maps to and yields the number of rows removed.
        /// </summary>
        public Task<int> TruncateTable<T>()
        {
            return database.DeleteAllAsync<T>();
        }

        public Task<int> UpdateDiseaseAsync(DiseaseTable disease)
        {

            return database.UpdateAsync(disease);

        }

        public Task<int> UpdateHealthHistoryAsync(HealthHistoryTable disease)
        {

            return database.UpdateAsync(disease);

        }
        /// <summary>
        /// Only rows with a positive Id go: with ids 0, 1 and 2 stored, rows 1 and 2 are deleted,
        /// the count is 2, and row 0 stays.
        /// </summary>
        public Task<int> DeleteAllRowsInDiseaseTableAsync()
        {
            return database.Table<DiseaseTable>().DeleteAsync(a => a.Id > 0);
        }

        public Task<int> DeleteDiseaseByIdAsync(int id)
        {
            return database.Table<DiseaseTable>().Where(a => a.Id == id).DeleteAsync();
        }

        public Task<int> DeleteHealthHistoryByIdAsync(int id)
        {
            return database.Table<HealthHistoryTable>().Where(a => a.Id == id).DeleteAsync();
        }

        public Task<DiseaseTable> GetDiseaseByUserUuidAsync(string UserUuid)
        {
            return database.Table<DiseaseTable>().Where(a => a.UserUuid == UserUuid).FirstOrDefaultAsync();
        }

        public Task<DiseaseTable> GetDiseaseByUserUuidAndDescriptionAsync(string UserUuid, string description)
        {
            // Lowering both sides makes the match ignore case, so a stored "Asthma" is found by
            // "asthma"; SQLite's built-in lower() folds only ASCII letters.
            return database.Table<DiseaseTable>().Where(a => a.UserUuid == UserUuid && a.DiseaseDescription.ToLower() == description.ToLower() ).FirstOrDefaultAsync();
        }

        /// <summary>
        /// A null result here means the id is absent or belongs to another user.
        /// </summary>
        public Task<DiseaseTable> GetDiseaseByUserUuidAndIdAsync(string UserUuid, int id)
        {
            return database.Table<DiseaseTable>().Where(a => a.UserUuid == UserUuid && a.Id == id).FirstOrDefaultAsync();
        }

        #endregion
    }
}
