/*
 * Wraps the shared SQLite connection in async queries for two tables: attachment files and weight
 * records. Each method builds one sqlite-net query and returns its task without awaiting it, so
 * callers await the result and see any database error there. Attachment rows are filtered by
 * owner, health record, file type and persisted flag. Weight rows are filtered by owner and
 * deleted flag. No state is kept between calls beyond the connection.
 */
using DalvaRio.Service.AsyncOff.Models;
using SQLite;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DalvaRio.Service.AsyncOff
{
    public partial class DbAsync
    {
        //// ATTACHMENT FILES

        // SELECT

        public Task<AttachmentFile> GetAttachmentFileByCompositionUuidAsync(string compositionUuid)
        {
            // Gives the first matching row, or null when no row matches.
            return database.Table<AttachmentFile>().FirstOrDefaultAsync(arg => arg.CompositionUuid == compositionUuid);
        }

        public Task<List<AttachmentFile>> GetAttachmentFileAsync(Boolean situation, string uuid)
        {
            return database.Table<AttachmentFile>().Where(arg => arg.IsPersisted == situation && arg.UserUuid == uuid).ToListAsync();
        }

        public Task<List<AttachmentFile>> GetAttachmentFileByTypeAsync(string type)
        {
            // Both sides are lowercased, so a stored "PDF" matches a requested "pdf".
            return database.Table<AttachmentFile>().Where(x => x.FileType.ToLower() == type.ToLower()).ToListAsync();
        }

        public Task<List<AttachmentFile>> GetAttachmentFileByTypeAsyncByUserUuid(string type, string UserUuid)
        {
            // Only the user id is compared without regard to case; the file type must match
            // exactly.
            return database.Table<AttachmentFile>().Where(x => x.FileType == type && x.UserUuid.ToLower() == UserUuid.ToLower()).ToListAsync();
        }
        public Task<List<AttachmentFile>> GetAttachmentFileByTypeAsyncByEhrId(string type, string EhrId)
        {
            // Both the type and the record id match regardless of case.
            return database.Table<AttachmentFile>().Where(x => x.FileType.ToLower() == type.ToLower() && x.EhrID.ToLower() == EhrId.ToLower()).ToListAsync();
        }

        // SELECT ESPECIFICO

        public Task<List<AttachmentFile>> GetAttachmentFileBySituationAndEhrAsync(Boolean situation, string EhrId)
        {
            // Here the record id is compared exactly, so it must match the stored id's case.
            return database.Table<AttachmentFile>().Where(arg => arg.IsPersisted == situation && arg.EhrID == EhrId).ToListAsync();
        }

        // DELETE

        public Task<int> ClearAttachmentFileListAsync()
        {
            // The delete's task is handed back, so callers can wait for it and see its errors. Only
            // rows with Id above zero are removed.
            return database.Table<AttachmentFile>().DeleteAsync(arg => arg.Id > 0);
        }

        ////// WEIGHT INFO

        // INSERT

        public Task<int> SaveWeightInfoAsync(WeightInfo weight)
        {
            // The task yields the number of rows inserted.
            return database.InsertAsync(weight);
        }

        // UPDATE

        public Task<int> UpdateWeightInfoAsync(WeightInfo weightInfo)
        {
            // The row to change is found by the object's primary key. The task yields the number
            // of rows updated, which is 0 if none matched.
            return database.UpdateAsync(weightInfo);
        }

        // DELETE

        public Task<int> DeleteWeightByIdAsync(int weightInfoId)
        {
            // Yields 0 when no row has this id, rather than failing.
            return database.Table<WeightInfo>().Where(arg => arg.Id == weightInfoId).DeleteAsync();
        }

        // SELECT'S

        public Task<List<WeightInfo>> GetListOfWeightInfoAsync()
        {
            return database.Table<WeightInfo>().ToListAsync();
        }

        public Task<WeightInfo> GetFirstOrDefaultWeightInfoByUserUuidAsync(string userUuid)
        {
            // Yields null when the user has no weight row.
            return database.Table<WeightInfo>().FirstOrDefaultAsync(arg => arg.UserUuid == userUuid);
        }

        public Task<List<WeightInfo>> GetListOfWeightInfoAsyncByUserUuid(string UserUuid)
        {
            return database.Table<WeightInfo>().Where(arg => arg.UserUuid == UserUuid).ToListAsync();
        }

        public Task<List<WeightInfo>> GetListOfWeightInfoByUserUuidAndStatus(string UserUuid, Boolean status)
        {
            // A status of true returns deleted rows, and false returns rows not marked deleted.
            return database.Table<WeightInfo>().Where(arg => arg.UserUuid == UserUuid && arg.IsDeleted == status).ToListAsync();
        }
    }
}
