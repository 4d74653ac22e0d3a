/*
 * Local SQLite storage for attachments, analytical scoring, scores, heart-rate info, physical
 * activities and liquid entries, all through the shared database connection held elsewhere in the
 * partial DbAsync class. Each method makes a single sqlite-net call and returns its task without
 * awaiting it, so the caller awaits, and any database error surfaces only then. Writes pass back
 * sqlite-net's affected-row count, while reads build a table query filtered by Id, user uuid,
 * person uuid, score kind or deletion flag. The same person-uuid filter recurs for analytical
 * scoring and for scores.
 */
using DalvaRio.Service.AsyncOff.Models;
using SQLite;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace DalvaRio.Service.AsyncOff
{
    public partial class DbAsync
    {
        #region AttachmentInfo

        /// <summary>
        /// Inserts the row and returns the inserted-row count from InsertAsync.
        /// </summary>
        public Task<int> SaveAttachmentAsync(AttachmentInfo attachment)
        {
            return database.InsertAsync(attachment);
        }

        public Task<int> SaveAttachmentFileAsync(AttachmentFile attachment)
        {
            return database.InsertAsync(attachment);
        }

        /// <summary>
        /// Loads every AttachmentInfo row unfiltered, so the list grows with the table and is
        /// empty, not null, when nothing is stored.
        /// </summary>
        public Task<List<AttachmentInfo>> GetAttachmentInfoAsync()
        {
            return database.Table<AttachmentInfo>().ToListAsync();
        }

        public Task<List<AttachmentFile>> GetAttachmentFileAsync()
        {
            return database.Table<AttachmentFile>().ToListAsync();
        }

        /// <summary>
        /// Deletes from the AttachmentFile table by Id; a missing Id deletes nothing and yields 0.
        /// </summary>
        public Task<int> DeleteAttachmentAsync(int id)
        {
            return database.Table<AttachmentFile>().Where(i => i.Id == id).DeleteAsync();
        }
        #endregion

        #region AnaliticalScoringState

        public Task<int> SaveAnaliticalScoringAsync(AnaliticalScoring analiticalScoringcore)
        {
            return database.InsertAsync(analiticalScoringcore);
        }
        /// <summary>
        /// UpdateAsync matches the stored row by primary key, so the object must come from a
        /// previous load or insert; otherwise 0 rows change.
        /// </summary>
        public Task<int> UpdateAnaliticalScoringAsync(AnaliticalScoring analiticalScoringcore)
        {
            return database.UpdateAsync(analiticalScoringcore);
        }
        public Task<int> GetAnaliticalScoringAsync(AnaliticalScoring analiticalScoringcore)
        {
            return database.UpdateAsync(analiticalScoringcore);
        }
        public Task<List<AnaliticalScoring>> GetListOfAnaliticalScoringAsync()
        {
            return database.Table<AnaliticalScoring>().ToListAsync();
        }
        /// <summary>
        /// Comparing with the literal null selects rows whose PersonUuid column holds no value.
        /// </summary>
        public Task<List<AnaliticalScoring>> GetListOfAnaliticalScoringWithoutPersonUuidAsync()
        {
            return database.Table<AnaliticalScoring>().Where(x => x.PersonUuid == null).ToListAsync();
        }
        /// <summary>
        /// Returns only the first match, or null when no row has this user uuid, so callers must
        /// check for null.
        /// </summary>
        public Task<AnaliticalScoring> GetAnaliticalScoringAsyncByUserUuid(string userUuid)
        {
            return database.Table<AnaliticalScoring>().Where(x => x.UserUuid == userUuid).FirstOrDefaultAsync();
        }
        /// <summary>
        /// Unlike the user lookup above, a person can own several rows, so all matches come back as
        /// a list.
        /// </summary>
        public Task<List<AnaliticalScoring>> GetAnaliticalScoringAsyncByPersonUuid(string personUuid)
        {
            return database.Table<AnaliticalScoring>().Where(x => x.PersonUuid == personUuid).ToListAsync();
        }
        #endregion
        #region Scoring
        public Task<int> UpdateScoreAsync(Scoring score)
        {
            return database.UpdateAsync(score);
        }

        public Task<int> SaveScoreAsync(Scoring score)
        {
            return database.InsertAsync(score);
        }

        /// <summary>
        /// Yields null rather than throwing when no score has this Id.
        /// </summary>
        public Task<Scoring> GetScoreAsyncById(int scoreId)
        {
            return database.Table<Scoring>().Where(x => x.Id == scoreId).FirstOrDefaultAsync();
        }

        public Task<List<Scoring>> GetScoreAsyncByScoreOf(string scoreOf)
        {
            return database.Table<Scoring>().Where(x => x.ScoreOf == scoreOf).ToListAsync();
        }
        /// <summary>
        /// Both conditions must hold, e.g. scoreOf "A" with user "u1" skips an "A" score of user
        /// "u2".
        /// </summary>
        public Task<List<Scoring>> GetScoreAsyncByScoreOfByUserUuid(string scoreOf, string UserUuid)
        {
            return database.Table<Scoring>().Where(x => x.ScoreOf == scoreOf && x.UserUuid == UserUuid).ToListAsync();
        }
        public Task<List<Scoring>> GetScoreAsyncByScoreWhitoutPersonUuidAsync()
        {
            return database.Table<Scoring>().Where(i => i.PersonUuid == null).ToListAsync();
        }
        /// <summary>
        /// Same kind filter as the user version, but keyed on the person uuid instead.
        /// </summary>
        public Task<List<Scoring>> GetScoreAsyncByScoreOfByPersonUuid(string scoreOf, string personUuid)
        {
            return database.Table<Scoring>().Where(x => x.ScoreOf == scoreOf && x.PersonUuid == personUuid).ToListAsync();
        }
        public Task<List<Scoring>> GetListOfScoresAsync()
        {
            return database.Table<Scoring>().ToListAsync();
        }
        #endregion

        #region HeartRateInfo

        public Task<HeartRateInfo> GetHeartRateInfoByIdAsync(int heartRateInfoId)
        {
            return database.Table<HeartRateInfo>().Where(x => x.Id == heartRateInfoId).FirstOrDefaultAsync();
        }

        #endregion

        #region Activities

        public Task<List<PhysicalActivitiesInfo>> GetPhysicalActiviesAsync()
        {
            return database.Table<PhysicalActivitiesInfo>().ToListAsync();
        }

        public Task<List<PhysicalActivitiesInfo>> GetListOfPhysicalActiviesAsyncByUserUuid(string UserUuid)
        {
            return database.Table<PhysicalActivitiesInfo>().Where(x => x.UserUuid == UserUuid).ToListAsync();
        }

        /// <summary>
        /// Passing status true returns the soft-deleted activities of the user, false the live
        /// ones, since IsDeleted is compared with status directly.
        /// </summary>
        public Task<List<PhysicalActivitiesInfo>> GetListOfPhysicalActiviesByUserUuidAndStatus(string UserUuid, bool status)
        {
            return database.Table<PhysicalActivitiesInfo>().Where(x => x.UserUuid == UserUuid && x.IsDeleted == status).ToListAsync();
        }

        public Task<int> SavePhysicalActivitiesAsync(PhysicalActivitiesInfo p)
        {
            return database.InsertAsync(p);
        }
        public Task<int> UpdatePhysicalActivitiesAsync(PhysicalActivitiesInfo physicalActivities)
        {
            return database.UpdateAsync(physicalActivities);
        }

        /// <summary>
        /// Removes the row outright instead of setting IsDeleted, and returns how many rows were
        /// deleted.
        /// </summary>
        public Task<int> DeletePhysicalActivitiesByIdAsync(int physicalActivitiesId)
        {
            return database.Table<PhysicalActivitiesInfo>().Where(x => x.Id == physicalActivitiesId).DeleteAsync();
        }
        #endregion

        #region Liquid

        public Task<int> SaveLiquidAsync(LiquidInfo liquid)
        {
            return database.InsertAsync(liquid);
        }
        public Task<int> UpdateLiquidAsync(LiquidInfo liquidInfo)
        {
            return database.UpdateAsync(liquidInfo);
        }
        /// <summary>
        /// Hard delete by Id; returns 0 when no liquid entry has that Id.
        /// </summary>
        public Task<int> DeleteLiquidByIdAsync(int liquidInfoId)
        {
            return database.Table<LiquidInfo>().Where(x => x.Id == liquidInfoId).DeleteAsync();
        }
        public Task<List<LiquidInfo>> GetLiquidInfoAsync()
        {
            return database.Table<LiquidInfo>().ToListAsync();
        }

        public Task<List<LiquidInfo>> GetListOfLiquidInfoAsyncByUserUuid(string UserUuid)
        {
            return database.Table<LiquidInfo>().Where(x => x.UserUuid == UserUuid).ToListAsync();
        }


        /// <summary>
        /// Works like the activity filter: status true gives rows flagged deleted, false the rest,
        /// for the one user.
        /// </summary>
        public Task<List<LiquidInfo>> GetListOfLiquidInfoByUserUuidAndStatusAsync(string UserUuid, bool status)
        {
            return database.Table<LiquidInfo>().Where(x => x.UserUuid == UserUuid && x.IsDeleted == status).ToListAsync();
        }
        #endregion

    }
}
