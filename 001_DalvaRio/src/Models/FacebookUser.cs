/*
 * Holds a user's id, token, name, email, optional birthday and picture link.
 */
namespace DalvaRio.Models
{
    public class FacebookUser
    {
        //Construtor
        public FacebookUser(string id, string token, string name, string email, string birthday, string imageUrl)
        {
            Id = id;
            Token = token;
            Name = name;
            Email = email;
            BirthDay = birthday;
            Picture = imageUrl;

        }

        /// <summary>
        /// Used when no birthday is known. BirthDay stays null and every other value is filled,
        /// with imageUrl stored as Picture.
        /// </summary>
        public FacebookUser(string id, string token, string name, string email, string imageUrl)
        {
            Id = id;
            Token = token;
            Name = name;
            Email = email;
            Picture = imageUrl;

        }

        public string Id { get; set; }
        public string Token { get; set; }
        public string Name { get; set; }
        public string BirthDay { get; set; }
        public string Email { get; set; }
        public string Picture { get; set; }

    }
}
