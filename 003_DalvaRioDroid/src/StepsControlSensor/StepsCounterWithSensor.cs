/*
 * Counts steps from the hardware step-counter sensor, which reports a running total. Each event
 * sends "RefreshSteps". Once 7 seconds or more have passed since the row's RegisterDate, the event
 * works out how many steps came in since the stored reading, stores the new reading, and through
 * DateCompare passes that figure to SaveDataFromServices.SaveStep. Every event then sets Value to
 * the reading minus the StartValue taken from the first event. When the reading has dropped below
 * the stored one, the stored reading is added back first and a reset is flagged. DateCompare
 * reloads step from the last table row, so in-memory changes last only once UpdateStepOfDay writes
 * them.
 */
using Android.App;
using Android.Hardware;
using Android.Runtime;
using System;
using Xamarin.Forms;
using DalvaRio;
using DalvaRio.Utils;

namespace DalvaRio.Droid.StepsControlSensor

{
    public class StepsCounterWithSensor : Activity, ISensorEventListener
    {
        public static Sensor _countSensor;
        public static SensorManager _sensorManager;
        public static bool running;
        public static bool tog;
        public bool _resetBoot;
        public float _backSteps;
        public static float _register;

        public Step step = new Step();
        public DbData db = new DbData();
        public Step stepEvent = new Step();

        public bool _firstApp = true;
        public StepsCounterWithSensor()
        {
        }

        /// <summary>
        /// RegisterDate is set just before the listener is registered, so the 7-second branch stays
        /// closed until 7 seconds after construction.
        /// </summary>
        public StepsCounterWithSensor(Sensor sensor, SensorManager manager) : this()
        {
            step.RegisterDate = DateTime.Now;
            _sensorManager = manager;
            _countSensor = sensor;
            _sensorManager.RegisterListener(this, _countSensor, SensorDelay.Ui);
        }

        public void OnAccuracyChanged(Sensor sensor, [GeneratedEnum] SensorStatus accuracy)
        {
        }

        public void OnSensorChanged(SensorEvent e)
        {
            MessagingCenter.Send<string>("SensorStepCount", "RefreshSteps");

            // The flag is copied because DateCompare can replace step and set _firstApp again. The
            // copy lets StartValue be set once more, on the reloaded object, below.
            bool firstReading = _firstApp;
            if (_firstApp)
            {
                step.StartValue = e.Values[0];
                _firstApp = false;
            }

            if (DateTime.Now >= step.RegisterDate.AddSeconds(7))
            {
                if (Convert.ToInt32(step.EventValue) != 0 && !_resetBoot)
                {
                    // Steps since the stored reading. For example, a stored EventValue of 1000 and
                    // a reading of 1030 give 30.
                    _register = e.Values[0] - step.EventValue;
                }
                else if (_resetBoot && Math.Abs(e.Values[0]) - Math.Abs(step.Value) > 0)
                {
                    // After a flagged reset, this compares the reading with the stored count. For
                    // example, a reading of 40 and a Value of 25 give 15, while a result of 0 or
                    // less falls through to 0.
                    _register = Math.Abs(e.Values[0]) - Math.Abs(step.Value);
                }
                else
                {
                    _register = 0;
                }

                step.EventValue = e.Values[0];
                // The row is written before DateCompare reloads it from the table, so the new
                // EventValue survives the reload.
                if (db != null) db.UpdateStepOfDay(step);
            }
            // _register is static and keeps its last value between events, but DateCompare uses it
            // only inside its own 7-second branch.
            DateCompare(e, _register);
            if (firstReading)
                step.StartValue = e.Values[0];

            // This can hold only when the 7-second branch did not run in this event, since that
            // branch sets EventValue to the reading. Example: EventValue 1000, reading 20 and
            // StartValue 900 give 1020 - 900 = 120.
            if (e.Values[0] < step.EventValue)
            {
                _backSteps = step.EventValue + e.Values[0];
                step.Value = _backSteps - step.StartValue;
                db.UpdateStepOfDay(step);
                _resetBoot = true;
            }
            else
            {
                step.Value = e.Values[0] - step.StartValue;
                db.UpdateStepOfDay(step);
            }
        }

        public void DateCompare(SensorEvent e, float register)
        {
            if (db.GetFirstStep() != null)
            {
                step = db.GetLastStep();

                //  2- segunda vez -->compara a data
                if (DateTime.Now >= step.RegisterDate.AddSeconds(7))
                {  //se for data maior que a da ultima gravação, segurar os valores  na base de dados e voltar ou não a guardar, para segurar o valor para o dia seguinte
                    stepEvent.Value = register;
                    stepEvent.StartValue = e.Values[0];
                    stepEvent.RegisterDate = DateTime.Now;

                    step = db.GetLastStep();
                    // The new RegisterDate lives only in memory until one of the UpdateStepOfDay
                    // calls at the end of OnSensorChanged writes it. That write restarts the
                    // 7-second window.
                    step.RegisterDate = DateTime.Now;

                    try
                    {
                        var newstep = new Models.Step()
                        {
                            RegisterDate = stepEvent.RegisterDate,
                            Value = Convert.ToInt32(register),
                        };

                        SaveDataFromServices.SaveStep(newstep);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    }
                }

                else
                {
                    step = db.GetLastStep(); //-->ultimo resto do dia
                    return;
                }
            }
            else if (db.GetFirstStep() == null)  //DB está a nulo
            {
                step.StartValue = 0;
                step.RegisterDate = step.StartDate = DateTime.Now;
                // The inserted row gets its auto-increment Id, and reloading it puts step on that
                // stored row.
                db.InsertStep(step);

                step = db.GetLastStep();

                // Setting the flag again makes the next event take its reading as StartValue for
                // the new row.
                _firstApp = true;
            }
        }
    }
}
