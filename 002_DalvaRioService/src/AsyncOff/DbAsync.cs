/*
 * Stores health, pedometer, contact and sync records in a local SQLite file through sqlite-net and
 * reads them back. The constructor opens the connection and creates every table. Each method after
 * it is a thin wrapper that returns the connection's task without awaiting it, so errors show up
 * only when the caller awaits. The connection lives in a static field, so every DbAsync instance
 * uses the file from the most recent construction. A constructor must run before any method; until
 * then the field is null and each call throws NullReferenceException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DalvaRio.Service.AsyncOff.Models;
using SQLite;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DalvaRio.Service.AsyncOff
{
    public partial class DbAsync
    {
        /// <summary>
        /// Shared by all instances and replaced on each construction; not disposed or closed here.
        /// </summary>
        static SQLiteAsyncConnection database;

        public DbAsync(string path)
        {
            try
            {
                // The second argument stores DateTime values as ticks, so files opened with a
                // different setting would read the stored dates differently.
                database = new SQLiteAsyncConnection(path, true);
                // Wait blocks until each table exists; CreateTableAsync also adds columns that a
                // model gained since the file was made. If one call fails, the tables after it in
                // this sequence are not created and no error reaches the caller, because the catch
                // below discards it.
                database.CreateTableAsync<PhysicalActivitiesInfo>().Wait();
                database.CreateTableAsync<LiquidInfo>().Wait();
                database.CreateTableAsync<WeightInfo>().Wait();
                database.CreateTableAsync<AttachmentInfo>().Wait();
                database.CreateTableAsync<AttachmentFile>().Wait();
                database.CreateTableAsync<AnaliticalScoring>().Wait();
                database.CreateTableAsync<Scoring>().Wait();
                database.CreateTableAsync<SleepInfo>().Wait();
                database.CreateTableAsync<GlucoseInfo>().Wait();
                database.CreateTableAsync<MedicineInfo>().Wait();
                database.CreateTableAsync<BloodPressureInfo>().Wait();
                database.CreateTableAsync<TemperatureInfo>().Wait();
                database.CreateTableAsync<HeartRateInfo>().Wait();
                database.CreateTableAsync<GlobalInfo>().Wait();
                database.CreateTableAsync<FavoriteStatus>().Wait();
                database.CreateTableAsync<FcmToken>().Wait();
                database.CreateTableAsync<Notifications>().Wait();
                database.CreateTableAsync<HealthHistoryTable>().Wait();
                database.CreateTableAsync<DiseaseTable>().Wait();
                database.CreateTableAsync<AllergyTable>().Wait();
                database.CreateTableAsync<BloodType>().Wait();
                database.CreateTableAsync<StepTable>().Wait();
                database.CreateTableAsync<HeightTable>().Wait();
                database.CreateTableAsync<EthnicityTable>().Wait();
                database.CreateTableAsync<SocialTable>().Wait();
                database.CreateTableAsync<PersonToNotifyTable>().Wait();

                database.CreateTableAsync<ConfigPedometerTable>().Wait();
                database.CreateTableAsync<DistanceTable>().Wait();

                database.CreateTableAsync<SyncDataToAnalize>().Wait();
                database.CreateTableAsync<SyncDataToAnalizeItemsList>().Wait();


                database.CreateTableAsync<ConfigConnectionTable>().Wait();

            }
            catch (Exception)
            {
            }
        }

        #region SyncData
        public Task<ConfigConnectionTable> GetConnectionAsync(string personId)
        {
            // Resolves to null when the person has no stored connection row.
            return database.Table<ConfigConnectionTable>().Where(arg => arg.PersonUuid == personId).FirstOrDefaultAsync();
        }

        public Task<int> InsertConnectionAsync(ConfigConnectionTable configConnection)
        {
            return database.InsertAsync(configConnection);
        }

        public Task<int> UpdateConnectionAsync(ConfigConnectionTable configConnection)
        {
            return database.UpdateAsync(configConnection);
        }

        public Task<List<SyncDataToAnalize>> GetListOfSyncDataToAnalizes()
        {
            return database.Table<SyncDataToAnalize>().ToListAsync();
        }

        public Task<List<SyncDataToAnalizeItemsList>> GetListOfSyncDataToAnalize()
        {
            return database.Table<SyncDataToAnalizeItemsList>().ToListAsync();
        }
        public Task<int> PersistListOfSyncDataToAnalizes(List<SyncDataToAnalize> listOfSyncDataToAnalizes)
        {
            // The true flag runs all inserts in one transaction, so a failing row rolls back the
            // whole list; the result is the count inserted, for example 3 for a three-item list.
            return database.InsertAllAsync(listOfSyncDataToAnalizes, true);
        }
        public Task<int> PersistSyncDataToAnalizes(SyncDataToAnalize SyncDataToAnalizes)
        {
            return database.InsertAsync(SyncDataToAnalizes);
        }

        public Task<int> UpdateSyncDataToAnalizes(SyncDataToAnalize SyncDataToAnalizes)
        {
            // Matches the row by primary key; the result is the number of rows changed, 0 when no
            // row has that key.
            return database.UpdateAsync(SyncDataToAnalizes);
        }


        #endregion


        #region ConfigPedometerTable
        /// <summary>
        /// Hands back the delete's task, so callers can wait until the rows are gone and see any
        /// failure.
        /// </summary>
        public Task<int> DeleteConfigTableAsync()
        {
            // The predicate Id > 0 covers every row with a positive key, which empties the table
            // of usual auto-assigned rows.
            return database.Table<ConfigPedometerTable>().DeleteAsync(arg => arg.Id > 0);
        }

        /// <summary>
        /// DistanceTable is created in the constructor along with the other tables, so these
        /// distance queries can run on a new database file.
        /// </summary>
        public Task<List<DistanceTable>> GetListOfDistanceTableAsync(string userUuid)
        {
            return database.Table<DistanceTable>().Where(arg => arg.UserUuid == userUuid).ToListAsync();
        }

        public Task<ConfigPedometerTable> GetConfigTableAsync()
        {
            // Takes whichever row comes first, with no user filter; use the UserUuid variant when
            // several users share the file.
            return database.Table<ConfigPedometerTable>().FirstOrDefaultAsync();
        }

        public Task<ConfigPedometerTable> GetConfigTableByUserUuidAsync(string UserUuid)
        {
            return database.Table<ConfigPedometerTable>().Where(arg => arg.UserUuid == UserUuid).FirstOrDefaultAsync();
        }

        public Task<DistanceTable> GetDistanceTableByUserUuidAsync(string UserUuid)
        {
            return database.Table<DistanceTable>().Where(arg => arg.UserUuid == UserUuid).FirstOrDefaultAsync();
        }

        public Task<int> DeleteDistanceTableByIdAsync(int id)
        {
            // Resolves to 0 when no row has this id and to 1 when one does.
            return database.Table<DistanceTable>().Where(arg => arg.Id == id).DeleteAsync();
        }

        public Task<int> UpdateConfigTableAsync(ConfigPedometerTable configPedometer)
        {
            return database.UpdateAsync(configPedometer);
        }

        public Task<int> UpdateDistanceTableAsync(DistanceTable distanceTable)
        {
            return database.UpdateAsync(distanceTable);
        }

        public Task<int> SaveDistanceTableAsync(DistanceTable distanceTable)
        {
            // Resolves to 1 for the inserted row; an auto-increment key, if the model has one, is
            // written back into distanceTable.
            return database.InsertAsync(distanceTable);
        }
        #endregion

        public Task<int> InsertObjectAsync(object obj)
        {
            // sqlite-net picks the table from the object's runtime type, so obj should be one of
            // the model types created in the constructor.
            return database.InsertAsync(obj);
        }

        public Task<int> UpdateObjectAsync(object obj)
        {
            // Like the typed updates, this finds the row through the runtime type's primary key.
            return database.UpdateAsync(obj);
        }


        public Task<int> SaveSocialTableAsync(SocialTable socialTable)
        {
            return database.InsertAsync(socialTable);
        }

        public Task<int> UpdateSocialTableAsync(SocialTable socialTable)
        {
            return database.UpdateAsync(socialTable);
        }

        public Task<int> UpdateConfig(ConfigPedometerTable configPedometer)
        {

            // Performs the same update as UpdateConfigTableAsync.
            return database.UpdateAsync(configPedometer);
        }

        public Task<int> SaveConfigTableAsync(ConfigPedometerTable configPedometer)
        {
            return database.InsertAsync(configPedometer);
        }

        public Task<int> SavePersonToNotifyTableAsync(PersonToNotifyTable personToNotifyTable)
        {
            return database.InsertAsync(personToNotifyTable);
        }

        public Task<int> UpdatePersonToNotifyTableAsync(PersonToNotifyTable personToNotifyTable)
        {

            return database.UpdateAsync(personToNotifyTable);
        }

        public Task<PersonToNotifyTable> GetFirstOrDefaultPersonToNotifyTableAsync()
        {
            // Ignores the user, so with several users this can return another user's contact.
            return database.Table<PersonToNotifyTable>().FirstOrDefaultAsync();
        }

        public Task<PersonToNotifyTable> GetFirstOrDefaultPersonToNotifyTableAsync(string userUuid)
        {
            // Resolves to null when this user has no contact row.
            return database.Table<PersonToNotifyTable>().FirstOrDefaultAsync(arg => arg.UserUuid == userUuid);
        }

        public Task<List<PersonToNotifyTable>> GetListOfPersonToNotifyTableAsync(string userUuid)
        {
            // Resolves to an empty list, not null, when nothing matches.
            return database.Table<PersonToNotifyTable>().Where(arg => arg.UserUuid == userUuid).ToListAsync();
        }

        public Task<List<PersonToNotifyTable>> GetListOfPersonToNotifyTableAsync()
        {
            return database.Table<PersonToNotifyTable>().ToListAsync();
        }

        public Task<PersonToNotifyTable> GetPersonToNotifyTableAsync(string UserUuid, string id)
        {
            // Both the user and the string id must match, so an id stored under another user gives
            // null.
            return database.Table<PersonToNotifyTable>().Where(arg => arg.UserUuid == UserUuid && arg.Id == id).FirstOrDefaultAsync();
        }

        public Task<int> DeletePersonToNotifyByIdAsync(string personEmergencyId)
        {
            // Deletes by id alone, for any user; the result counts the rows removed.
            return database.Table<PersonToNotifyTable>().Where(arg => arg.Id == personEmergencyId).DeleteAsync();
        }

        public Task<SocialTable> GetFirstOrDefaultSocialTableByUserUuidAsync(string userUuid)
        {
            return database.Table<SocialTable>().FirstOrDefaultAsync(arg => arg.UserUuid == userUuid);
        }

        public Task<SocialTable> GetSocialTableByIdAsync(int id)
        {
            // Unlike the string ids of PersonToNotifyTable, this key is an int.
            return database.Table<SocialTable>().Where(arg => arg.Id == id).FirstOrDefaultAsync();
        }

        public Task<List<SocialTable>> GetListOfSocialTableAsync()
        {
            return database.Table<SocialTable>().ToListAsync();
        }

        public Task<int> SaveEthnicityTableAsync(EthnicityTable ethnicityTable)
        {
            return database.InsertAsync(ethnicityTable);
        }

        public Task<int> UpdateEthnicityTableAsync(EthnicityTable ethnicityTable)
        {
            return database.UpdateAsync(ethnicityTable);
        }

        public Task<EthnicityTable> GetFirstOrDefaultEthnicityTableByUserUuidAsync(string userUuid)
        {
            // Resolves to null until SaveEthnicityTableAsync has stored a row for this user.
            return database.Table<EthnicityTable>().FirstOrDefaultAsync(arg => arg.UserUuid == userUuid);
        }
    }
}
