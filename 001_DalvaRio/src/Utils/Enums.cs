/*
 * Collects the app's enumerations and two static lookup tables in one class, so callers reach them
 * as Enums.X. The tables map each ImputPoints and each FolderType value to a fixed code string.
 * Enum members number from zero in declaration order unless a value is set explicitly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Microcharts;
using SkiaSharp;

namespace DalvaRio.Utils
{
    public class Enums
    {
        public enum ChartInformations
        {
            BloodPressure,
            ManyLines,
            StepsAndDistance,
            Sleep
        }

        /// <summary>
        /// In declaration order, SendError is 0, ReceiveError 1, Error 2, Ok 3 and NeverUsed 4. A
        /// default or zero-initialized SyncStatus therefore reads as SendError, not NeverUsed.
        /// </summary>
        public enum SyncStatus
        {
            SendError,
            ReceiveError,
            Error,
            Ok,
            NeverUsed,
            /// <summary>
            /// These three are aliases, not new states: Failed equals Error (2), so comparing them
            /// gives true, and ToString on such a value may return either name.
            /// </summary>
            Failed = Error,
            SendFailed = SendError,
            ReceiveFailed = ReceiveError
        }

        /// <summary>
        /// All ten ImputPoints values have an entry. The listing order here differs from the enum
        /// but has no effect on lookups, and the initializer throws if a key is repeated.
        /// </summary>
        public static Dictionary<ImputPoints, String> ImputPointsAndTXAs = new Dictionary<ImputPoints, String>() {
                {ImputPoints.DailyHealth, "TXA-1340" },
                {ImputPoints.Blood, "TXA-1341" },
                {ImputPoints.Medication, "TXA-1342" },
                {ImputPoints.Allergy, "TXA-1343" },
                {ImputPoints.HealthHistory, "TXA-1344" },
                {ImputPoints.Multimidia, "TXA-1345"},
                {ImputPoints.Image, "TXA-1346"},
                {ImputPoints.AccountCreation, "TXA-1347" },
                {ImputPoints.DailyLogin, "TXA-1348" },
                {ImputPoints.Scheduling, "TXA-1349" },
        };


        /// <summary>
        /// Covers all five FolderType values; indexing with an int cast outside 0 to 4 throws
        /// KeyNotFoundException.
        /// </summary>
        public static Dictionary<FolderType, String> FolderDictionary = new Dictionary<FolderType, string>()
        {
                        {FolderType.PersonDailyHealth, "TXA-0803" },
            {FolderType.BloodMatch, "TXA-0922"},
            {FolderType.HealthHistory, "TXA-1319"},
            {FolderType.Medicine, "TXA-0898"},
            {FolderType.Allergy, "TXA-0917"},
        };

        public enum DiaryType
        {
            Water,
            Weight,
            PhysicalActivitie,
            Glucose,
            BloodPressure,
            Sleep,
            Temperature,
            HeartRate
        }

        public enum ImputPoints
        {
            DailyHealth,
            Blood,
            Medication,
            Allergy,
            HealthHistory,
            Multimidia,
            AccountCreation,
            DailyLogin,
            Scheduling,
            Image
        }

        public enum NetworkOptions
        {
            WiFiOnly,
            PhoneOnly,
            WifiAndPhone
        }

        public enum FolderType
        {
            PersonDailyHealth,
            BloodMatch,
            HealthHistory,
            Medicine,
            Allergy,
        }

        public enum FileType
        {
            ProfileTemporaryImage,
            Exam,
            Recipe,
            SickNote,
            Others,
            SharedWithMe,
            Report
        }

        public enum FileSubType
        {
            Laboratory,
            Image,
            Personalized_Medicine_Genome,
            Others
        }

        public enum Circle
        {
            ThreeMonths,
            Year,
            Calendar
        }

        /// <summary>
        /// Casting to int gives 1, 7 or 30. There is no zero member, so default(PeriodOptions) is 0
        /// and matches no name.
        /// </summary>
        public enum PeriodOptions
        {
            Daily = 1,
            Weekly = 7,
            Monthly = 30,
        }
    }
}
