/*
 * Thin data-access methods on a partial class, each wrapping the sqlite-net async connection in
 * the shared `database` field to insert, update, delete or query one table of health, favorite and
 * notification records. Every method returns the library's task directly without awaiting it, so
 * callers await it and see any exception there. Inserts, updates and deletes return affected row
 * counts. Single-record lookups yield null when nothing matches, and list queries yield an empty
 * list. `database` must already refer to an open connection before any call.
 */
using DalvaRio.Service.AsyncOff.Models;
using SQLite;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

#pragma warning disable 1998

namespace DalvaRio.Service.AsyncOff
{
    public partial class DbAsync
    {
        #region Blood Type repository

        /// <summary>
        /// Returns null when the user has no blood type row. If several rows match, which one comes
        /// back is up to SQLite, since no ordering is given.
        /// </summary>
        public Task<BloodType> GetFirstOrDefaultBloodTypeAsync(string userUuid) =>
            database.Table<BloodType>().FirstOrDefaultAsync(x => x.UserUuid == userUuid);

        #endregion

        #region FcmToken

        /// <summary>
        /// The filter and the first-row pick both run as SQL inside the database, and the result is
        /// null when the user has no token row.
        /// </summary>
        public Task<FcmToken> GetFcmByUserUuidAsync(string UserUuid) =>
            database.Table<FcmToken>().Where(x => x.UserUuid == UserUuid).FirstOrDefaultAsync();

        #endregion

        #region Notification

        /// <summary>
        /// Inserts a new row. If the model has an auto-increment key, sqlite-net writes the
        /// generated id back onto the passed object.
        /// </summary>
        public Task<int> SaveNotificationsAsync(Notifications notifications) =>
            database.InsertAsync(notifications);

        /// <summary>
        /// The row is matched by primary key, so the object must carry the id of an existing row. A
        /// result of 0 means nothing was changed.
        /// </summary>
        public Task<int> UpdateNotificationsAsync(Notifications notifications) =>
            database.UpdateAsync(notifications);

        /// <summary>
        /// Returns the number of rows removed, which is 0 when the id is absent; that case raises
        /// no exception.
        /// </summary>
        public Task<int> DeleteNotificationByIdAsync(int id) =>
           database.Table<Notifications>().Where(x => x.Id == id).DeleteAsync();

        /// <summary>
        /// Exact, case-sensitive string comparison on NotificationValue. Returns null when nothing
        /// matches.
        /// </summary>
        public Task<Notifications> GetNotificationByValueAsync(string value) =>
            database.Table<Notifications>().Where(x => x.NotificationValue == value).FirstOrDefaultAsync();

        public Task<List<Notifications>> GetListOfNotificationsAsync() =>
            database.Table<Notifications>().ToListAsync();

        /// <summary>
        /// Active here means NotificationStatus is false. Rows with true are left out.
        /// </summary>
        public Task<List<Notifications>> GetListOfNotificationsActiveAsync() =>
            database.Table<Notifications>().Where(x => x.NotificationStatus == false).ToListAsync();

        #endregion

        #region Sleep

        public Task<int> SaveSleepInfoAsync(SleepInfo sleepInfo) =>
            database.InsertAsync(sleepInfo);

        public Task<int> UpdateSleepInfoAsync(SleepInfo sleepInfo) =>
            database.UpdateAsync(sleepInfo);

        /// <summary>
        /// Deleting an absent id returns 0. Contrast this with the IsDeleted flag used by the
        /// status query, which removes nothing.
        /// </summary>
        public Task<int> DeleteSleepInfoByIdAsync(int sleepInfoId) =>
          database.Table<SleepInfo>().Where(x => x.Id == sleepInfoId).DeleteAsync();

        public Task<List<SleepInfo>> GetListOfSleepInfoAsync() =>
            database.Table<SleepInfo>().ToListAsync();

        public Task<List<SleepInfo>> GetListOfSleepInfoByUserUuidAsync(string userUuid) =>
            database.Table<SleepInfo>().Where(x => x.UserUuid == userUuid).ToListAsync();

        /// <summary>
        /// status is compared with IsDeleted. Passing false returns the user's records not flagged
        /// as deleted, and passing true returns only the flagged ones.
        /// </summary>
        public Task<List<SleepInfo>> GetListOfSleepInfoByUserUuidAndStatusAsync(string userUuid, bool status) =>
            database.Table<SleepInfo>().Where(x => x.UserUuid == userUuid && x.IsDeleted == status).ToListAsync();

        public Task<SleepInfo> GetSleepInfoByIdAsync(int sleepInfoId) =>
            database.Table<SleepInfo>().Where(x => x.Id == sleepInfoId).FirstOrDefaultAsync();

        #endregion

        #region Glucose

        public Task<int> SaveGlucoseInfoAsync(GlucoseInfo glucoseInfo) =>
            database.InsertAsync(glucoseInfo);

        public Task<int> UpdateGlucoseInfoAsync(GlucoseInfo glucoseInfo) =>
            database.UpdateAsync(glucoseInfo);

        public Task<int> DeleteGlucoseInfoByIdAsync(int glucoseInfoId) =>
          database.Table<GlucoseInfo>().Where(x => x.Id == glucoseInfoId).DeleteAsync();

        public Task<List<GlucoseInfo>> GetListOfGlucoseInfoAsync() =>
            database.Table<GlucoseInfo>().ToListAsync();

        public Task<List<GlucoseInfo>> GetListOfGlucoseInfoByUserUuidAsync(string userUuid) =>
            database.Table<GlucoseInfo>().Where(x => x.UserUuid == userUuid).ToListAsync();

        /// <summary>
        /// Same IsDeleted rule as the sleep query: false returns the user's live readings.
        /// </summary>
        public Task<List<GlucoseInfo>> GetListOfGlucoseInfoByUserUuidAndStatusAsync(string userUuid, bool status) =>
            database.Table<GlucoseInfo>().Where(x => x.UserUuid == userUuid && x.IsDeleted == status).ToListAsync();

        public Task<GlucoseInfo> GetGlucoseInfoByIdAsync(int glucoseInfoId) =>
            database.Table<GlucoseInfo>().Where(x => x.Id == glucoseInfoId).FirstOrDefaultAsync();

        #endregion

        #region Favorite Status

        public Task<List<FavoriteStatus>> GetListOfFavoriteStatusByUserUuidAsync(string userUuid) =>
            database.Table<FavoriteStatus>().Where(x => x.UserUuid == userUuid).ToListAsync();

        /// <summary>
        /// Looks up one user and InfoType pair. A null result means the pair has no row yet, and
        /// calling the update method then would change nothing.
        /// </summary>
        public Task<FavoriteStatus> GetFavoriteStatusByUserUuidandTypeAsync(string userUuid, string type) =>
            database.Table<FavoriteStatus>().Where(x => x.UserUuid == userUuid && x.InfoType == type).FirstOrDefaultAsync();

        public Task<int> SaveFavoriteStatusAsync(FavoriteStatus favoriteStatus) =>
            database.InsertAsync(favoriteStatus);

        public Task<int> UpdateFavoriteStatusAsync(FavoriteStatus favoriteStatus) =>
            database.UpdateAsync(favoriteStatus);

        public Task<int> DeleteFavoriteStatusByIdAsync(int favoriteStatusId) =>
          database.Table<FavoriteStatus>().Where(x => x.Id == favoriteStatusId).DeleteAsync();


        #endregion

        #region Blood Pressure

        public Task<int> SaveBloodPressureInfoAsync(BloodPressureInfo bloodPressureInfo) =>
          database.InsertAsync(bloodPressureInfo);

        public Task<int> UpdateBloodPressureInfoAsync(BloodPressureInfo bloodPressureInfo) =>
           database.UpdateAsync(bloodPressureInfo);

        public Task<int> DeleteBloodPressureInfoByIdAsync(int bloodPressureInfoId) =>
            database.Table<BloodPressureInfo>().Where(x => x.Id == bloodPressureInfoId).DeleteAsync();

        /// <summary>
        /// Returns blood pressure rows for every user. Unlike the sleep and glucose regions, this
        /// region has no per-user filter.
        /// </summary>
        public Task<List<BloodPressureInfo>> GetListOfBloodPressureInfoAsync() =>
            database.Table<BloodPressureInfo>().ToListAsync();

        public Task<BloodPressureInfo> GetBloodPressureInfoByIdAsync(int bloodPressureInfoId) =>
            database.Table<BloodPressureInfo>().Where(x => x.Id == bloodPressureInfoId).FirstOrDefaultAsync();

        #endregion
    }
}
