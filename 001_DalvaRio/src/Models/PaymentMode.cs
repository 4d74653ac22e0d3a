/*
 * Payment option with a name, a group name, an integer group priority and an id.
 */
namespace DalvaRio.Models
{
    public class PaymentMode
    {
        public string PaymentName { get; set; }
        public string PaymentGroupName { get; set; }
        public int PaymentGroupPriority { get; set; }
        public int Id { get; set; }
    }
}
