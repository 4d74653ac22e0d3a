/*
 * Query for compositions by template, with no JsonProperty attributes; the dates are plain
 * strings, and the int fields IsPartySelf, ContentJson, Page and Size cannot be null, so any unset
 * one is 0.
 */
namespace DalvaRio.Service.APIRequest
{
    public class CompositionByTemplateRequest
    {
        #region Public Properties
        public string EhrId { get; set; }
        public string Namespace { get; set; }
        public string StartPeriod { get; set; }
        public string EndPeriod { get; set; }
        public string Status { get; set; }
        public string AfterDateComposition { get; set; }
        public string PeriodAttribute { get; set; }
        public int IsPartySelf { get; set; }
        public int ContentJson { get; set; }
        public int Page { get; set; }
        public int Size { get; set; }
        #endregion
    }
}
