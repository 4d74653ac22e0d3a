/*
 * Price is an empty class with only an empty constructor. PriceInfo carries discount, normal,
 * final and client-visibility values, all kept as strings.
 */
namespace DalvaRio.Service.APIObjects
{
    public class Price
    {
        public Price()
        {

        }
    }

    public class PriceInfo
    {
        public string DiscountPercent { get; set; }
        public string NormalPrice { get; set; }
        public string FinalPrice { get; set; }
        public string DiscountMoney { get; set; }
        public string ShowToClientValue { get; set; }
        public string MsgToClientValueHide { get; set; }
    }
}
