using MireTec.DAL;

namespace MireTec.Models
{
    /// <summary>
    /// The admin user kept in Session["User"]; the login form binds Username and Password.
    /// </summary>
    public class UserModel
    {
        public int Id { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public int? RoleId { get; set; }
        public bool? IsActive { get; set; }
        public string LanguageAbbreviation { get; set; }

        public UserModel()
        {
        }

        public UserModel(User user)
        {
            Id = user.Id;
            Username = user.Username;
            Password = user.Password;
            RoleId = user.RoleId;
            IsActive = user.IsActive;
            LanguageAbbreviation = string.IsNullOrEmpty(user.LanguageAbbreviation) ? "vi-VN" : user.LanguageAbbreviation;
        }
    }
}
