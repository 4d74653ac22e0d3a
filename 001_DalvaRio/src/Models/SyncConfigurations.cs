/*
 * Class with no members; its constructor does nothing.
 */
namespace DalvaRio.Models
{
    public class SyncConfigurations
    {
        public SyncConfigurations()
        {
        }
    }
}
