/*
 * Keeps the Prism event aggregator passed to its constructor in a private field.
 */
using DalvaRio.Service.Infra;
using DalvaRio.Service.Services;
using Prism.Events;

namespace DalvaRio.Utils
{
    public class SaveNotifications
    {
        IEventAggregator _eventAggregator;

        public SaveNotifications(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }
    }
}
