/*
 * Stores and reads blood pressure, medicine, temperature and heart rate records through the async
 * SQLite connection kept in the `database` field of the partial DbAsync class. Each method starts
 * a query with database.Table<T>(), may narrow it with a Where filter, and ends with ToListAsync,
 * FirstOrDefaultAsync or DeleteAsync, or it calls InsertAsync or UpdateAsync directly. The Task is
 * returned without awaiting, so callers await it. Filters compare UserUuid and, where a status
 * flag is passed, IsDeleted, and no query sorts its results. Two generic methods build their Id
 * filter at run time so they work for any table type.
 */
using SQLite;
using System;
using System.Linq;
using DalvaRio.Service.AsyncOff.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using DalvaRio.Service.AsyncOff;

namespace DalvaRio.Service.AsyncOff
{
    public partial class DbAsync
    {
        #region Blood Pressure Info
        public Task<List<BloodPressureInfo>> GetListOfBloodPressureInfoByUserUuidAsync(string bloodPressureInfoUserUuid)
        {
            return database.Table<BloodPressureInfo>()
                           .Where(arg => arg.UserUuid == bloodPressureInfoUserUuid)
                           .ToListAsync();
        }
        /// <summary>
        /// The status argument is compared with IsDeleted. Passing false returns rows not flagged
        /// as deleted, and true returns only flagged rows. Flagged rows stay in the table, unlike
        /// the Delete methods below, which remove rows.
        /// </summary>
        public Task<List<BloodPressureInfo>> GetListOfBloodPressureInfoByUserUuidAndStatusAsync(string bloodPressureInfoUserUuid, bool status)
        {
            return database.Table<BloodPressureInfo>()
                           .Where(arg => arg.UserUuid == bloodPressureInfoUserUuid && arg.IsDeleted == status)
                           .ToListAsync();
        }
        #endregion

        #region Medicine Info
        public Task<int> SaveMedicineInfoAsync(MedicineInfo medicineInfo)
        {
            return database.InsertAsync(medicineInfo);
        }

        /// <summary>
        /// sqlite-net matches the row by the object's primary key. The result is the number of rows
        /// changed, which is 0 when no stored row has that key.
        /// </summary>
        public Task<int> UpdateMedicineInfoAsync(MedicineInfo medicineInfo)
        {
            return database.UpdateAsync(medicineInfo);
        }

        /// <summary>
        /// Removes every row whose Id matches and returns how many were removed, so a missing Id
        /// gives 0 rather than an error.
        /// </summary>
        public Task<int> DeleteMedicineInfoByIdAsync(int medicineInfoId)
        {
            return database.Table<MedicineInfo>()
                            .Where(arg => arg.Id == medicineInfoId)
                            .DeleteAsync();
        }

        /// <summary>
        /// The constraint only promises a parameterless constructor, so a typed lambda cannot refer
        /// to Id. Instead the filter p =&gt; p.Id == InfoId is built by hand. PropertyOrField
        /// throws when T has no member named Id, and Equal throws unless Id is typed int, because
        /// the constant is an int.
        /// </summary>
        public Task<int> DeleteInfoByIdAsync<T>(int InfoId) where T : new()
        {
            var param = System.Linq.Expressions.Expression.Parameter(typeof(T), "p");
            var whereClause = System.Linq.Expressions.Expression.Lambda<Func<T, bool>>(
                System.Linq.Expressions.Expression.Equal(
                    System.Linq.Expressions.Expression.PropertyOrField(param, "Id"),
                    System.Linq.Expressions.Expression.Constant(InfoId)
                ),
                param
            );

            // sqlite-net turns the built expression into a SQL WHERE clause, just as it does for
            // the written lambdas in the other methods.
            return database.Table<T>().Where(whereClause).DeleteAsync();
        }

        /// <summary>
        /// Both conditions must hold, so an Id that belongs to another user yields null.
        /// </summary>
        public Task<MedicineInfo> GetMedicineInfoByUserUuidAndIdAsync(string UserUuid, int id)
        {
            return database.Table<MedicineInfo>()
                .Where(arg => arg.UserUuid == UserUuid && arg.Id == id)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Despite the name, this method takes no user argument and filters on Id alone. It returns
        /// default(T), which is null for class types, when no row matches.
        /// </summary>
        public Task<T> GetInfoByUserUuidAndIdAsync<T>(int id) where T : new()
        {
            var param = System.Linq.Expressions.Expression.Parameter(typeof(T), "p");

            var whereClause = System.Linq.Expressions.Expression.Lambda<Func<T, bool>>(
                System.Linq.Expressions.Expression.Equal(
                    System.Linq.Expressions.Expression.PropertyOrField(param, "Id"),
                    System.Linq.Expressions.Expression.Constant(id)
                ),
                param
            );

            return database.Table<T>().Where(whereClause).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Returns the rows of every user, including those flagged as deleted.
        /// </summary>
        public Task<List<MedicineInfo>> GetListOfMedicineInfoAsync()
        {
            return database.Table<MedicineInfo>()
                            .ToListAsync();
        }

        /// <summary>
        /// Uses the same filter as GetListOfMedicineInfoByUuidAndStatusAsync, but with the
        /// parameters in reverse order.
        /// </summary>
        public Task<List<MedicineInfo>> GetListOfMedicineInfoAsync(bool status, string userUuid)
        {
            return database.Table<MedicineInfo>()
                            .Where(arg => arg.UserUuid == userUuid && arg.IsDeleted == status)
                            .ToListAsync();
        }

        /// <summary>
        /// No IsDeleted filter is applied, so rows flagged as deleted are included.
        /// </summary>
        public Task<List<MedicineInfo>> GetListOfMedicineInfoByUuidAsync(string uuid)
        {
            return database.Table<MedicineInfo>()
                            .Where(arg => arg.UserUuid == uuid)
                            .ToListAsync();
        }

        public Task<List<MedicineInfo>> GetListOfMedicineInfoByUuidAndStatusAsync(string uuid, bool status)
        {
            return database.Table<MedicineInfo>()
                            .Where(arg => arg.UserUuid == uuid && arg.IsDeleted == status)
                            .ToListAsync();
        }

        /// <summary>
        /// Returns null when no row has this Id.
        /// </summary>
        public Task<MedicineInfo> GetMedicineInfoByIdAsync(int medicineInfoId)
        {
            return database.Table<MedicineInfo>()
                            .Where(arg => arg.Id == medicineInfoId)
                            .FirstOrDefaultAsync();
        }
        #endregion

        #region Temperature Info
        public Task<int> SaveTemperatureInfoAsync(TemperatureInfo temperatureInfo)
        {
            return database.InsertAsync(temperatureInfo);
        }

        public Task<int> UpdateTemperatureInfoAsync(TemperatureInfo temperatureInfo)
        {
            return database.UpdateAsync(temperatureInfo);
        }

        /// <summary>
        /// As with medicine, the row is removed outright and the result counts the removed rows.
        /// </summary>
        public Task<int> DeleteTemperatureInfoByIdAsync(int temperatureInfoId)
        {
            return database.Table<TemperatureInfo>()
                            .Where(arg => arg.Id == temperatureInfoId)
                            .DeleteAsync();
        }

        public Task<List<TemperatureInfo>> GetListOfTemperatureInfoAsync()
        {
            return database.Table<TemperatureInfo>()
                            .ToListAsync();
        }

        public Task<List<TemperatureInfo>> GetListOfTemperatureInfoByUserUuidAsync(string userUuid)
        {
            return database.Table<TemperatureInfo>()
                            .Where(arg => arg.UserUuid == userUuid)
                            .ToListAsync();
        }

        /// <summary>
        /// Passing false for status excludes rows flagged IsDeleted, and passing true returns only
        /// those rows.
        /// </summary>
        public Task<List<TemperatureInfo>> GetListOfTemperatureInfoByUserUuidAndStatusAsync(string userUuid, bool status)
        {
            return database.Table<TemperatureInfo>()
                            .Where(arg => arg.UserUuid == userUuid && arg.IsDeleted == status)
                            .ToListAsync();
        }

        /// <summary>
        /// Returns null when no row has this Id.
        /// </summary>
        public Task<TemperatureInfo> GetTemperatureInfoByIdAsync(int temperatureInfoId)
        {
            return database.Table<TemperatureInfo>()
                            .Where(arg => arg.Id == temperatureInfoId)
                            .FirstOrDefaultAsync();
        }
        #endregion

        #region Heart Rate Info
        public Task<int> SaveHeartRateInfoAsync(HeartRateInfo heartRateInfo)
        {
            return database.InsertAsync(heartRateInfo);
        }

        public Task<int> UpdateHeartRateInfoAsync(HeartRateInfo heartRateInfo)
        {
            return database.UpdateAsync(heartRateInfo);
        }

        /// <summary>
        /// The row is removed outright, and the result is 0 when nothing matched.
        /// </summary>
        public Task<int> DeleteHeartRateInfoByIdAsync(int heartRateInfoId)
        {
            return database.Table<HeartRateInfo>()
                            .Where(arg => arg.Id == heartRateInfoId)
                            .DeleteAsync();
        }

        public Task<List<HeartRateInfo>> GetListOfHeartRateInfoAsync()
        {
            return database.Table<HeartRateInfo>()
                            .ToListAsync();
        }

        public Task<List<HeartRateInfo>> GetListOfHeartRateInfoByUserUuidAsync(string userUuid)
        {
            return database.Table<HeartRateInfo>()
                            .Where(arg => arg.UserUuid == userUuid)
                            .ToListAsync();
        }

        /// <summary>
        /// Filters on both UserUuid and IsDeleted, like the temperature and blood pressure
        /// versions.
        /// </summary>
        public Task<List<HeartRateInfo>> GetListOfHeartRateInfoByUserUuidAndStatusAsync(string userUuid, bool status)
        {
            return database.Table<HeartRateInfo>()
                            .Where(arg => arg.UserUuid == userUuid && arg.IsDeleted == status)
                            .ToListAsync();
        }
        #endregion
    }
}
