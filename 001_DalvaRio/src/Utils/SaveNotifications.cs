using DalvaRio.Events;
using DalvaRio.Events.Base;
using DalvaRio.Resources;
using DalvaRio.Service.Infra;
using DalvaRio.Service.Services;
using DalvaRio.Services;
using DalvaRio.Services.Enum;
using Prism.Events;

namespace DalvaRio.Utils
{
    /// <summary>
    /// Holds the event aggregator passed in; no other members are shown.
    /// </summary>
    public class SaveNotifications
    {
        IEventAggregator _eventAggregator;

        public SaveNotifications(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }
    }
}
