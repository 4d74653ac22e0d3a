/*
 * Carries one lowercase uuid string that binds by the property name.
 */
namespace DalvaRio.Service.APIObjects
{
    public class PersonInfo
    {
        public string uuid { get; set; }
    }
}
