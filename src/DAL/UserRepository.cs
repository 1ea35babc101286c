using System.Collections.Generic;
using System.Linq;

namespace MireTec.DAL
{
    public class UserRepository : GenericRepository<User>
    {
        public UserRepository(MireTecEntities context)
            : base(context)
        {
        }

        public IEnumerable<User> GetUsers()
        {
            return All();
        }

        public IEnumerable<User> GetUsers(int roleId)
        {
            return All().Where(u => u.RoleId == roleId).ToList();
        }

        public User GetUserByID(int id)
        {
            return Find(id);
        }

        public User GetUserByEmail(string email)
        {
            return All().FirstOrDefault(u => u.Email == email);
        }

        public User GetUserByUsername(string username)
        {
            return All().FirstOrDefault(u => u.Username == username);
        }

        public void InsertUser(User user)
        {
            Insert(user);
        }

        public void UpdateUser(User user)
        {
            Update(user);
        }

        public void DeleteUser(int id)
        {
            Delete(id);
        }
    }
}
