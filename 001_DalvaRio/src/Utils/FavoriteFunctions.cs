/*
 * Applies one favorite flag to a whole list of diary records and saves each change through the
 * shared App.Database. The caller passes a string key that picks the record type and a list typed
 * as object, which is cast to the matching model list. Each record gets Favorite set and is
 * written back with its own awaited update, one after another.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DalvaRio.Service.AsyncOff.Models;

namespace DalvaRio.Utils
{
    public class FavoriteFunctions
    {
        /// <summary>
        /// _globalList must be a List of the model that _type names; for example, "Water" expects
        /// List&lt;LiquidInfo&gt;. A different list type makes the cast throw InvalidCastException,
        /// and a null list passes the cast but makes the foreach throw.
        /// </summary>
        public async Task SetFavoriteStatus(String _type, Object _globalList, Boolean _isToogled)
        {
            // A null key skips the switch, so the call completes without touching anything.
            if (_type != null)
            {
                // Keys are matched exactly and case-sensitively. A key with no case, such as
                // "water", falls through, and the method returns with nothing saved.
                switch (_type)
                {
                    case "Medicine":
                        List<MedicineInfo> listOfMedicines = (List<MedicineInfo>)_globalList;
                        foreach (var medicine in listOfMedicines)
                        {
                            medicine.Favorite = _isToogled;
                            // Updates run sequentially. If one throws, the records before it stay
                            // saved and the rest are never written, and the exception reaches the
                            // caller. An empty list saves nothing.
                            await App.Database.UpdateObjectAsync(medicine);
                        }
                        break;
                    case "Water":
                        // The "Water" key reads the list as LiquidInfo records.
                        List<LiquidInfo> listOfLiquids = (List<LiquidInfo>)_globalList;

                        foreach (var liquid in listOfLiquids)
                        {
                            liquid.Favorite = _isToogled;
                            await App.Database.UpdateObjectAsync(liquid);
                        }
                        break;
                    case "Weight":
                        List<WeightInfo> listOfWeights = (List<WeightInfo>)_globalList;

                        foreach (var weight in listOfWeights)
                        {
                            weight.Favorite = _isToogled;
                            await App.Database.UpdateObjectAsync(weight);
                        }
                        break;
                    // The key is "PhysicalExercises" while the model is PhysicalActivitiesInfo, so
                    // callers must pass this exact string.
                    case "PhysicalExercises":
                        List<PhysicalActivitiesInfo> listOfActivities = (List<PhysicalActivitiesInfo>)_globalList;

                        foreach (var physical in listOfActivities)
                        {
                            physical.Favorite = _isToogled;
                            await App.Database.UpdateObjectAsync(physical);
                        }
                        break;

                    case "Glucose":
                        List<GlucoseInfo> listOfGlucose = (List<GlucoseInfo>)_globalList;

                        foreach (var glucose in listOfGlucose)
                        {
                            glucose.Favorite = _isToogled;
                            await App.Database.UpdateObjectAsync(glucose);
                        }
                        break;
                    case "BloodPressure":
                        List<BloodPressureInfo> listOfBloodPressures = (List<BloodPressureInfo>)_globalList;

                        foreach (var blood in listOfBloodPressures)
                        {
                            blood.Favorite = _isToogled;
                            await App.Database.UpdateObjectAsync(blood);
                        }
                        break;
                    case "Sleep":
                        List<SleepInfo> listOfSleep = (List<SleepInfo>)_globalList;

                        foreach (var sleep in listOfSleep)
                        {
                            sleep.Favorite = _isToogled;
                            await App.Database.UpdateObjectAsync(sleep);
                        }
                        break;
                    case "Temperature":
                        List<TemperatureInfo> listOfTemperature = (List<TemperatureInfo>)_globalList;

                        foreach (var temperature in listOfTemperature)
                        {
                            temperature.Favorite = _isToogled;
                            await App.Database.UpdateObjectAsync(temperature);
                        }
                        break;

                    case "HeartRate":
                        List<HeartRateInfo> listOfHeartRate = (List<HeartRateInfo>)_globalList;

                        foreach (var heart in listOfHeartRate)
                        {
                            heart.Favorite = _isToogled;
                            await App.Database.UpdateObjectAsync(heart);
                        }
                        break;

                    case "Steps":
                        // "Steps" is the only key whose model is StepTable rather than an ...Info
                        // class; its records are flagged and saved the same way.
                        List<StepTable> listOfSteps = (List<StepTable>)_globalList;

                        foreach (var steps in listOfSteps)
                        {
                            steps.Favorite = _isToogled;
                            await App.Database.UpdateObjectAsync(steps);
                        }
                        break;
                }
            }
        }
    }
}
