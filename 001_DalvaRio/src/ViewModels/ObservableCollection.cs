/*
 * Wraps the items of one IGrouping in an observable collection and exposes the group's key through
 * a read-only Key property.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace DalvaRio.ViewModels
{
    public class ObservableCollection<S,T> : ObservableCollection<T>
    {
        private readonly S _key;

        public ObservableCollection(IGrouping<S, T> group) : base(group)
        {
            _key = group.Key;
        }

        public S Key
        {
            get { return _key; }
        }
    }
}
