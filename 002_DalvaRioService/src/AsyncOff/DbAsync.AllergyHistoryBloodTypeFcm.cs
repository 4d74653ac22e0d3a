/*
 * Part of DbAsync that reads and writes the local tables of allergies, health history, diseases,
 * blood types and push tokens through the shared database field. Each method hands back the
 * connection's pending task without awaiting it, so errors surface where the caller awaits. Rows
 * belong to a user through UserUuid, which most queries filter on; the status variants also match
 * IsDeleted. Saving and updating are separate calls, so the caller must know whether a row already
 * exists.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DalvaRio.Service.AsyncOff.Models;

namespace DalvaRio.Service.AsyncOff
{
    public partial class DbAsync
    {
        #region AllergyTable

        public Task<int> SaveAllergyAsync(AllergyTable allergy)
        {
            return database.InsertAsync(allergy);
        }

        public Task<int> UpdateAllergyAsync(AllergyTable allergy)
        {
            return database.UpdateAsync(allergy);
        }

        public Task<int> DeleteAllergyByIdAsync(int id)
        {
            // Matches Id alone, so it removes the row whoever owns it, unlike the lookup below,
            // which also checks UserUuid.
            return database.Table<AllergyTable>().Where(a => a.Id == id).DeleteAsync();
        }

        public Task<AllergyTable> GetAllergyByUserUuidAndIdAsync(string userUuid, int id)
        {
            // Both owner and Id must match; an Id that exists only under another user gives null,
            // as does no row at all.
            return database.Table<AllergyTable>().Where(a => a.UserUuid == userUuid && a.Id == id).FirstOrDefaultAsync();
        }

        public Task<List<AllergyTable>> GetListOfAllergyAsync()
        {
            // Every user's allergies, with any IsDeleted value.
            return database.Table<AllergyTable>().ToListAsync();
        }

        public Task<List<AllergyTable>> GetListOfAllergyAsync(string userUuid)
        {
            // All of the user's rows, including those with IsDeleted true.
            return database.Table<AllergyTable>().Where(a => a.UserUuid == userUuid).ToListAsync();
        }

        /// <summary>
        /// status is the IsDeleted value to match, so false lists the live rows.
        /// </summary>
        public Task<List<AllergyTable>> GetListOfAllergyAsync(bool status, string userUuid)
        {
            return database.Table<AllergyTable>().Where(a => a.UserUuid == userUuid && a.IsDeleted == status).ToListAsync();
        }

        public Task<List<AllergyTable>> GetListOfAllergyAndStatusAsync(string userUuid, bool status)
        {
            // Same query as GetListOfAllergyAsync(bool, string); only the order of the arguments
            // differs.
            return database.Table<AllergyTable>().Where(a => a.UserUuid == userUuid && a.IsDeleted == status).ToListAsync();
        }

        #endregion

        #region HealthHistoryTable

        public Task<HealthHistoryTable> GetHealthHistoryByUserUuidAndIdAsync(string userUuid, int id)
        {
            // Null when no row matches, including when the Id belongs to another user.
            return database.Table<HealthHistoryTable>().Where(a => a.UserUuid == userUuid && a.Id == id).FirstOrDefaultAsync();
        }

        /// <summary>
        /// status is the IsDeleted value to match, so false lists the live rows.
        /// </summary>
        public Task<List<HealthHistoryTable>> GetHealthHistoryByUserUuidAndStatusAsync(string userUuid, bool status)
        {
            return database.Table<HealthHistoryTable>().Where(a => a.UserUuid == userUuid && a.IsDeleted == status).ToListAsync();
        }

        public Task<List<HealthHistoryTable>> GetListOfHealthHistoryAsync(string userUuid)
        {
            // Rows with any IsDeleted value.
            return database.Table<HealthHistoryTable>().Where(a => a.UserUuid == userUuid).ToListAsync();
        }

        public Task<List<HealthHistoryTable>> GetListOfHealthHistoryAsync(bool status, string userUuid)
        {
            // Same filter as GetHealthHistoryByUserUuidAndStatusAsync, with the arguments in the
            // other order.
            return database.Table<HealthHistoryTable>().Where(a => a.UserUuid == userUuid && a.IsDeleted == status).ToListAsync();
        }

        #endregion

        #region DiseaseTable

        public Task<List<DiseaseTable>> GetListOfDiseasesAsync(string userUuid)
        {
            // Every disease row of the user, with no other filter.
            return database.Table<DiseaseTable>().Where(a => a.UserUuid == userUuid).ToListAsync();
        }

        #endregion

        #region BloodType

        public Task<List<BloodType>> GetListOfBloodTypeByUserUuidAsync(string userUuid)
        {
            // Every matching row comes back as a list, empty when the user has none.
            return database.Table<BloodType>().Where(a => a.UserUuid == userUuid).ToListAsync();
        }

        public Task<int> SaveBloodTypeAsync(BloodType bloodType)
        {
            // No upsert exists here: the caller must choose between this and UpdateBloodTypeAsync.
            return database.InsertAsync(bloodType);
        }

        public Task<int> UpdateBloodTypeAsync(BloodType bloodType)
        {
            return database.UpdateAsync(bloodType);
        }

        #endregion

        #region FcmToken

        public Task<int> SaveFcmAsync(FcmToken fcm)
        {
            // As with blood types, the caller chooses between inserting and UpdateFcmAsync.
            return database.InsertAsync(fcm);
        }

        public Task<int> UpdateFcmAsync(FcmToken fcm)
        {
            return database.UpdateAsync(fcm);
        }

        #endregion
    }
}
