/*
 * A message card with an image, a title and a description.
 */
namespace DalvaRio.Models
{
    public class MyDoctorMessage
    {
        public string Image { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
    }
}
