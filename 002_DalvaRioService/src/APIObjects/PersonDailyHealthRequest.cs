/*
 * Binds a flat JSON object whose keys are openEHR-style path strings to named string properties
 * for self-monitoring readings, an image with notes and an uploaded document. Each key runs from a
 * composition archetype through a section and an observation archetype down to node ids and a leaf
 * such as value, units, time or defining_code, so a path with any changed segment no longer binds.
 * Keys under three compositions, self_monitoring, encounter and health_summary, sit side by side,
 * so one instance can carry fields from all three at once. Every property is a string, so numbers,
 * units and timestamps pass through as text.
 */
using Newtonsoft.Json;

namespace DalvaRio.Service.APIObjects
{
    public class PersonDailyHealthRequest : CompositionBase
    {

        //Sleep

        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.empower_sleep.v0]/data[at0001]/events[at0002]:0/data[at0003]/items[at0005]/value")]
        public string SleepValue { get; set; }

        /// <summary>
        /// Same node path as SleepValue with only the final segment switched from value to units;
        /// every value/units pair in this class follows that pattern, so the two keys must change
        /// together.
        /// </summary>
        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.empower_sleep.v0]/data[at0001]/events[at0002]:0/data[at0003]/items[at0005]/units")]
        public string SleepUnit { get; set; }

        /// <summary>
        /// Differs from SleepValue at the item node (at0017 instead of at0005), not at the leaf, so
        /// it is a separate element of the same sleep event.
        /// </summary>
        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.empower_sleep.v0]/data[at0001]/events[at0002]:0/data[at0003]/items[at0017]/value")]
        public string SleepQuality { get; set; }

        /// <summary>
        /// Ends at the event's time rather than inside its data, so it holds the timestamp of event
        /// :0 of the sleep observation, kept as text.
        /// </summary>
        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.empower_sleep.v0]/data[at0001]/events[at0002]:0/time")]
        public string SleepRegisterDate { get; set; }

        //Hydration

        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.fluid_input.v0]/data[at0001]/events[at0002]:0/data[at0003]/items[at0036]/value")]
        public string LiquidType { get; set; }

        /// <summary>
        /// LiquidType reads item at0036 and LiquidValue reads item at0035 of the same event; only
        /// at0035 has a units key here.
        /// </summary>
        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.fluid_input.v0]/data[at0001]/events[at0002]:0/data[at0003]/items[at0035]/value")]
        public string LiquidValue { get; set; }

        /// <summary>
        /// Pairs with LiquidValue through the shared at0035 node.
        /// </summary>
        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.fluid_input.v0]/data[at0001]/events[at0002]:0/data[at0003]/items[at0035]/units")]
        public string LiquidUnit { get; set; }

        /// <summary>
        /// Each observation group carries its own time key, so readings taken at different moments
        /// in one request keep separate timestamps.
        /// </summary>
        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.fluid_input.v0]/data[at0001]/events[at0002]:0/time")]
        public string LiquidRegisterDate { get; set; }

        //Weight

        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.body_weight.v1]/data[at0002]/events[at0003]:0/data[at0001]/items[at0004]/value")]
        public string WeightValue { get; set; }

        /// <summary>
        /// Body weight nests its data and events under different node ids
        /// (data[at0002]/events[at0003]) than the sleep and fluid groups above, so a path cannot be
        /// copied between groups by swapping only the archetype name.
        /// </summary>
        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.body_weight.v1]/data[at0002]/events[at0003]:0/data[at0001]/items[at0004]/units")]
        public string WeightUnit { get; set; }

        /// <summary>
        /// Read from events[at0003]:0/time to match the weight-specific node layout.
        /// </summary>
        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.body_weight.v1]/data[at0002]/events[at0003]:0/time")]
        public string WeightRegisterDate { get; set; }

        //Physical Activity

        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.physical_activity.v0]/data[at0001]/events[at0002]:0/data[at0003]/items[at0022]/value")]
        public string PhysicalActivity { get; set; }

        /// <summary>
        /// Physical activity fields hang off one event and differ only in the item node: at0022,
        /// at0023, at0025, at0026, and at0027 for StepCount at the end of the class.
        /// </summary>
        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.physical_activity.v0]/data[at0001]/events[at0002]:0/data[at0003]/items[at0023]/value")]
        public string PhysicalActivityValue { get; set; }

        /// <summary>
        /// Only the at0025 and at0026 items have units keys; the at0022 and at0023 items carry a
        /// value alone.
        /// </summary>
        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.physical_activity.v0]/data[at0001]/events[at0002]:0/data[at0003]/items[at0025]/value")]
        public string PhysicalActivityAmountDistance { get; set; }

        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.physical_activity.v0]/data[at0001]/events[at0002]:0/data[at0003]/items[at0025]/units")]
        public string PhysicalActivityAmountDistanceUnit { get; set; }

        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.physical_activity.v0]/data[at0001]/events[at0002]:0/data[at0003]/items[at0026]/value")]
        public string PhysicalActivitySpentCalories { get; set; }

        /// <summary>
        /// Units companion of PhysicalActivitySpentCalories on the same at0026 node.
        /// </summary>
        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.physical_activity.v0]/data[at0001]/events[at0002]:0/data[at0003]/items[at0026]/units")]
        public string PhysicalActivityCaloriesUnit { get; set; }

        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.physical_activity.v0]/data[at0001]/events[at0002]:0/time")]
        public string PhysicalActivityRegisterDate { get; set; }

        //Height

        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.height.v1]/data[at0001]/events[at0002]:0/data[at0003]/items[at0004]/value")]
        public string HeightValue { get; set; }

        /// <summary>
        /// Height uses data[at0001]/events[at0002]:0/data[at0003], the same layout as sleep, not
        /// the weight layout.
        /// </summary>
        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.height.v1]/data[at0001]/events[at0002]:0/data[at0003]/items[at0004]/units")]
        public string HeightUnit { get; set; }

        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.height.v1]/data[at0001]/events[at0002]:0/time")]
        public string HeightRegisterDate { get; set; }

        //IMC

        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.body_mass_index.v1]/data[at0001]/events[at0002]:0/data[at0003]/items[at0004]/value")]
        public string IMCValue { get; set; }

        /// <summary>
        /// Body mass index is read as supplied under this key; no property here derives it from
        /// WeightValue and HeightValue.
        /// </summary>
        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.body_mass_index.v1]/data[at0001]/events[at0002]:0/data[at0003]/items[at0004]/units")]
        public string IMCUnit { get; set; }

        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.body_mass_index.v1]/data[at0001]/events[at0002]:0/time")]
        public string IMCRegisterDate { get; set; }

        //Glucose

        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.lab_test-blood_glucose.v1]/data[at0001]/events[at0002]:0/data[at0003]/items[at0078.2]/value")]
        public string GlucoseValue { get; set; }

        /// <summary>
        /// The item id at0078.2 contains a dot; dropping or changing it means the key no longer
        /// binds.
        /// </summary>
        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.lab_test-blood_glucose.v1]/data[at0001]/events[at0002]:0/data[at0003]/items[at0078.2]/units")]
        public string GlucoseUnit { get; set; }

        /// <summary>
        /// Read from the event's state branch rather than its data and ending in defining_code, so
        /// it carries a coded term instead of a measured value; the state node ids also use dotted
        /// forms.
        /// </summary>
        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.lab_test-blood_glucose.v1]/data[at0001]/events[at0002]:0/state[at0.89]/items[at0.90]/items[at0.91]/value/defining_code")]
        public string GlucoseCalorificIntake { get; set; }

        /// <summary>
        /// Glucose event timestamp; GlucoseCalorificIntake, read from the state branch, belongs to
        /// this same event :0.
        /// </summary>
        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.lab_test-blood_glucose.v1]/data[at0001]/events[at0002]:0/time")]
        public string GlucoseRegisterDate { get; set; }

        //device type

        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-EVALUATION.container.v0]/data[at0001]/items[at0004][openEHR-EHR-CLUSTER.free_text.v1]:0/items[at0001]/value")]
        public string ManualInputDevice { get; set; }

        //Temperature

        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.vital_signs.v1]/items[at0001][openEHR-EHR-OBSERVATION.body_temperature.v1]/data[at0002]/events[at0003]:0/data[at0001]/items[at0004]/value")]
        public string TemperatureValue { get; set; }

        /// <summary>
        /// Vital-sign groups sit in the vital_signs section and add items[at0001] before the
        /// observation archetype, a segment the adhoc-section groups above do not have.
        /// </summary>
        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.vital_signs.v1]/items[at0001][openEHR-EHR-OBSERVATION.body_temperature.v1]/data[at0002]/events[at0003]:0/data[at0001]/items[at0004]/units")]
        public string TemperatureUnit { get; set; }

        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.vital_signs.v1]/items[at0001][openEHR-EHR-OBSERVATION.body_temperature.v1]/data[at0002]/events[at0003]:0/time")]
        public string TemperatureRegisterDate { get; set; }

        //frequencia cardiaca

        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.vital_signs.v1]/items[at0001][openEHR-EHR-OBSERVATION.pulse.v1]/data[at0002]/events[at0003]:0/data[at0001]/items[at0004]/name/defining_code")]
        public string HeartRateType { get; set; }

        /// <summary>
        /// HeartRateType and HeartRateValue share the at0004 item; the type key reads that
        /// element's name/defining_code, while this key reads its value.
        /// </summary>
        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.vital_signs.v1]/items[at0001][openEHR-EHR-OBSERVATION.pulse.v1]/data[at0002]/events[at0003]:0/data[at0001]/items[at0004]/value")]
        public string HeartRateValue { get; set; }

        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.vital_signs.v1]/items[at0001][openEHR-EHR-OBSERVATION.pulse.v1]/data[at0002]/events[at0003]:0/data[at0001]/items[at0004]/units")]
        public string HeartRateUnit { get; set; }

        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.vital_signs.v1]/items[at0001][openEHR-EHR-OBSERVATION.pulse.v1]/data[at0002]/events[at0003]:0/time")]
        public string HeartRateRegisterDate { get; set; }

        //tensão arterial

        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.vital_signs.v1]/items[at0001][openEHR-EHR-OBSERVATION.blood_pressure.v1]/data[at0001]/events[at0006]:0/data[at0003]/items[at0004]/value")]
        public string BloodPressureSystolicValue { get; set; }

        /// <summary>
        /// Blood pressure events live under events[at0006] with data at data[at0003]; the systolic
        /// and diastolic fields differ only in item node at0004 versus at0005.
        /// </summary>
        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.vital_signs.v1]/items[at0001][openEHR-EHR-OBSERVATION.blood_pressure.v1]/data[at0001]/events[at0006]:0/data[at0003]/items[at0004]/units")]
        public string BloodPressureSystolicUnit { get; set; }

        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.vital_signs.v1]/items[at0001][openEHR-EHR-OBSERVATION.blood_pressure.v1]/data[at0001]/events[at0006]:0/data[at0003]/items[at0005]/value")]
        public string BloodPressureDiastolicValue { get; set; }

        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.vital_signs.v1]/items[at0001][openEHR-EHR-OBSERVATION.blood_pressure.v1]/data[at0001]/events[at0006]:0/data[at0003]/items[at0005]/units")]
        public string BloodPressureDiastolicUnit { get; set; }

        /// <summary>
        /// Position comes from the event's state branch as a coded term, so it belongs to the same
        /// event :0 as the pressure values.
        /// </summary>
        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.vital_signs.v1]/items[at0001][openEHR-EHR-OBSERVATION.blood_pressure.v1]/data[at0001]/events[at0006]:0/state[at0007]/items[at0008]/value/defining_code")]
        public string BloodPressureMeasurementPosition { get; set; }

        /// <summary>
        /// Read from the protocol branch, outside events, so its key carries no event index.
        /// </summary>
        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.vital_signs.v1]/items[at0001][openEHR-EHR-OBSERVATION.blood_pressure.v1]/protocol[at0011]/items[at1033]/items[at0014]/value/defining_code")]
        public string BloodPressureMeasurementLocal { get; set; }

        /// <summary>
        /// Blood pressure event time, under events[at0006]:0 like the pressure values.
        /// </summary>
        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.vital_signs.v1]/items[at0001][openEHR-EHR-OBSERVATION.blood_pressure.v1]/data[at0001]/events[at0006]:0/time")]
        public string BloodPressureRegisterDate { get; set; }

        //Picture

        [JsonProperty("[openEHR-EHR-COMPOSITION.encounter.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.image_capture.v0]/data[at0001]/events[at0002]:0/data[at0003]/items[at0004]/value/alternate_text")]
        public string ImageName { get; set; }

        /// <summary>
        /// Image fields switch to the encounter composition; ImageName, ImageType and ImageURL read
        /// the alternate_text, media_type and uri attributes of one multimedia value at item
        /// at0004.
        /// </summary>
        [JsonProperty("[openEHR-EHR-COMPOSITION.encounter.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.image_capture.v0]/data[at0001]/events[at0002]:0/data[at0003]/items[at0004]/value/media_type")]
        public string ImageType { get; set; }

        [JsonProperty("[openEHR-EHR-COMPOSITION.encounter.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.image_capture.v0]/data[at0001]/events[at0002]:0/data[at0003]/items[at0004]/value/uri")]
        public string ImageURL { get; set; }

        /// <summary>
        /// Taken from the origin of the data node rather than from an event, so it can differ from
        /// ImageEventDate below.
        /// </summary>
        [JsonProperty("[openEHR-EHR-COMPOSITION.encounter.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.image_capture.v0]/data[at0001]/origin/value")]
        public string ImageOriginDate { get; set; }

        [JsonProperty("[openEHR-EHR-COMPOSITION.encounter.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.image_capture.v0]/data[at0001]/events[at0002]:0/time")]
        public string ImageEventDate { get; set; }

        /// <summary>
        /// A separate item (at0005) of the same image event, distinct from the general note in the
        /// story observation that follows.
        /// </summary>
        [JsonProperty("[openEHR-EHR-COMPOSITION.encounter.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.image_capture.v0]/data[at0001]/events[at0002]:0/data[at0003]/items[at0005]/value")]
        public string ImageObservation { get; set; }

        /// <summary>
        /// Comes from a different observation archetype, story, inside the same encounter
        /// composition, so it shares no node path with the image fields.
        /// </summary>
        [JsonProperty("[openEHR-EHR-COMPOSITION.encounter.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.story.v1]/data[at0001]/events[at0002]:0/data[at0003]/items[at0004]/value")]
        public string ImageGeneralObservation { get; set; }

        /// <summary>
        /// As with the image, the story observation exposes both an origin value and an event time,
        /// bound to separate properties.
        /// </summary>
        [JsonProperty("[openEHR-EHR-COMPOSITION.encounter.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.story.v1]/data[at0001]/origin/value")]
        public string ImageGeneralObservationDate { get; set; }

        [JsonProperty("[openEHR-EHR-COMPOSITION.encounter.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.story.v1]/data[at0001]/events[at0002]:0/time")]
        public string GeneralObservationInsertionDate { get; set; }

        //Document
        [JsonProperty("[openEHR-EHR-COMPOSITION.health_summary.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.multimedia.v0]/data[at0001]/events[at0002]:0/data[at0003]/items[at0004]/value/uri")]
        public string FileDocsUpUri { get; set; }

        /// <summary>
        /// Document fields use the health_summary composition and the multimedia observation; the
        /// uri, alternate_text and media_type attributes of item at0004 feed FileDocsUpUri, this
        /// property and FileFormat.
        /// </summary>
        [JsonProperty("[openEHR-EHR-COMPOSITION.health_summary.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.multimedia.v0]/data[at0001]/events[at0002]:0/data[at0003]/items[at0004]/value/alternate_text")]
        public string FileNameAndExtension { get; set; }

        [JsonProperty("[openEHR-EHR-COMPOSITION.health_summary.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.multimedia.v0]/data[at0001]/events[at0002]:0/data[at0003]/items[at0004]/value/media_type")]
        public string FileFormat { get; set; }

        /// <summary>
        /// FileType through FileAnnotation read items at0005 to at0009 of the same event, each as a
        /// plain value.
        /// </summary>
        [JsonProperty("[openEHR-EHR-COMPOSITION.health_summary.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.multimedia.v0]/data[at0001]/events[at0002]:0/data[at0003]/items[at0005]/value")]
        public string FileType { get; set; }

        [JsonProperty("[openEHR-EHR-COMPOSITION.health_summary.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.multimedia.v0]/data[at0001]/events[at0002]:0/data[at0003]/items[at0006]/value")]
        public string FileTypei18n { get; set; }

        [JsonProperty("[openEHR-EHR-COMPOSITION.health_summary.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.multimedia.v0]/data[at0001]/events[at0002]:0/data[at0003]/items[at0007]/value")]
        public string FileSubtype { get; set; }

        [JsonProperty("[openEHR-EHR-COMPOSITION.health_summary.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.multimedia.v0]/data[at0001]/events[at0002]:0/data[at0003]/items[at0008]/value")]
        public string FileSubtypei18n { get; set; }

        [JsonProperty("[openEHR-EHR-COMPOSITION.health_summary.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.multimedia.v0]/data[at0001]/events[at0002]:0/data[at0003]/items[at0009]/value")]
        public string FileAnnotation { get; set; }

        /// <summary>
        /// Event time of the document observation; unlike the image, documents have no origin key
        /// here.
        /// </summary>
        [JsonProperty("[openEHR-EHR-COMPOSITION.health_summary.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.multimedia.v0]/data[at0001]/events[at0002]:0/time")]
        public string FileDateEvent { get; set; }

        /// <summary>
        /// Sits after the document fields but uses the physical activity path, differing from
        /// PhysicalActivityValue's key only in item node at0027.
        /// </summary>
        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.physical_activity.v0]/data[at0001]/events[at0002]:0/data[at0003]/items[at0027]/value")]
        public string StepCount { get; set; }


    }
}
