using Xamarin.Essentials;
using DalvaRio.Service.AsyncOff.Models;
using SQLite;

namespace DalvaRio.Service.AsyncOff
{
    public partial class DbAsync
    {
    }
}
