/*
 * Plain exam record with an integer id, a name and a description.
 */
namespace DalvaRio.Models
{
    public class Exam
    {
        public Exam()
        {

        }

        public int IdExam { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }
    }
}
