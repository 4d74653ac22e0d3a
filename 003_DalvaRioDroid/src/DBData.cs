/*
 * Keeps one SQLite connection to a database file in the personal folder and a table of Step rows
 * that both step counters read and write. The constructor opens the file and creates the table if
 * it is missing, and callers then insert or update rows and query them. The per-day lookups load
 * the whole table into memory and match rows whose RegisterDate prints as the same short date
 * string. MyStep and MyTime read the last row, and on an empty table they fall back to 0 and the
 * current time.
 */
using DalvaRio.Droid.Services;
using SQLite;
using System;
using System.IO;
using System.Linq;


namespace DalvaRio.Droid
{
    public class DbData
    {
        public SQLiteConnection db;

        public static readonly string DbFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "pedometerDataBase.db");

        public DbData()
        {
            // The true argument makes sqlite-net store DateTime values as ticks.
            db = new SQLiteConnection(DbFilePath, true);
            db.CreateTable<Step>();
        }

        public Step GetFirstStep()
        {
            if (db.Table<Step>().FirstOrDefault() == null)
            {
                return null;
            }
            else
            {
                return db.Table<Step>().FirstOrDefault();
            }
        }

        public Step GetLastStep()
        {
            return db.Table<Step>().LastOrDefault();
        }

        public void Clear()
        {
            db.Table<Step>().Delete();
        }

        public float PushStepPerDate(DateTime time)
        {
            var step = new Step();

            // Each match overwrites step, so the last row of that day wins. With no match, the
            // fresh Step's Value of 0 is returned.
            foreach (var st in db.Table<Step>().ToList())
            {
                if (st.RegisterDate.ToShortDateString().Equals(time.ToShortDateString()))
                {
                    step = st;
                }
            }
            if (step == null)
            {
                return 0;
            }
            return step.Value;
        }

        public float GetStepsByDay(DateTime time)
        {
            float soma = 0;

            // Every row dated that day adds to the sum, and an empty table gives 0.
            foreach (var st in db.Table<Step>().ToList())
            {
                if (st.RegisterDate.ToShortDateString().Equals(time.ToShortDateString()))
                {
                    soma += st.Value;
                }
            }
            return soma;
        }

        public void InsertStep(Step step)
        {
            db.Insert(step);
        }

        public void UpdateStepOfDay(Step step)
        {
            db.Update(step);
        }

        public float MyStep()
        {
            if (GetFirstStep() == null)
            {
                return 0;
            }
            else
            {
                return GetLastStep().Value;
            }
        }

        public DateTime MyTime()
        {
            if (GetFirstStep() == null)
            {
                return DateTime.Now;
            }

            else
            {
                return GetLastStep().RegisterDate;
            }
        }
    }

}
