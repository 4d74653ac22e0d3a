/*
 * Software pedometer built on accelerometer readings. Each accelerometer event goes to a
 * StepDetector, which calls back Step for every step it detects. Step sends "RefreshSteps", runs
 * CheckAndSave, then adds one to the in-memory Step and updates its row. On an empty table,
 * CheckAndSave inserts a first row. Otherwise, once 7 seconds or more have passed since
 * RegisterDate, it sends the count so far as a Models.Step under "Step" and restarts the count at
 * 0 with fresh dates.
 */
using Android.App;
using Android.Hardware;
using Android.Runtime;
using Xamarin.Forms;
using DalvaRio.Droid;
using DalvaRio;
using DalvaRio.Models;
using DalvaRio.Utils;
using System;
using SensorDelay = Android.Hardware.SensorDelay;

namespace DalvaRio.Droid.StepControlNoSensor
{
    public class StartNoSensor : Activity, StepListener, ISensorEventListener
    {
        public StepDetector simpleStepDetector;
        public SensorManager sensorManager;
        public Step step = new Step();
        public DbData db = new DbData();

        public StartNoSensor()
        {

        }
        /// <summary>
        /// The detector's listener is set before the sensor is registered, so the first event
        /// already has a callback. CheckAndSave here inserts the first row when the table is empty,
        /// before any step arrives.
        /// </summary>
        public StartNoSensor(Sensor sensor, SensorManager manager) : this()
        {
            sensorManager = manager;
            simpleStepDetector = new StepDetector();
            simpleStepDetector.registerListener(this);
            sensorManager.RegisterListener(this, sensor, SensorDelay.Normal);
            CheckAndSave();
        }

        public void OnSensorChanged(SensorEvent e)
        {
            if (e.Sensor.Type == SensorType.Accelerometer)
            {
                simpleStepDetector.updateAccel(e.Timestamp, e.Values[0], e.Values[1], e.Values[2]);
            }
        }

        public void Step(long timeNs)
        {
            MessagingCenter.Send<string>("SensorStepCount", "RefreshSteps");
            CheckAndSave();

            // The increment follows CheckAndSave, so a step that closes a window counts as the
            // first of the next one. For example, a total of 12 is sent, reset to 0, and then
            // becomes 1 here.
            step.Value++;
            db.UpdateStepOfDay(step);
        }

        public void CheckAndSave()
        {
            if (db.GetFirstStep() != null)
            {
                DateTime localDate = DateTime.Now;
                // A step 6.9 s after RegisterDate keeps adding to the current count, while one at
                // 7.0 s or later sends it and resets.
                if ((localDate.Subtract(step.RegisterDate).TotalSeconds) >= 7)
                {
                    try
                    {
                        var st = new Models.Step()
                        {
                            RegisterDate = step.RegisterDate,
                            Value = Convert.ToInt32(step.Value),
                        };

                        MessagingCenter.Send<Models.Step>(st, "Step");
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    }
                    step.Value = 0;

                    step.RegisterDate = step.StartDate = DateTime.Now;

                }
            }
            else if (db.GetFirstStep() == null)
            {
                step.Value = 0;
                step.RegisterDate = step.StartDate = DateTime.Now;
                db.InsertStep(step);
            }
        }

        /// <summary>
        /// Left empty; accuracy changes do not affect step detection here.
        /// </summary>
        public void OnAccuracyChanged(Sensor sensor, [GeneratedEnum] SensorStatus accuracy)
        {
        }
    }
    //podometro por software
}
