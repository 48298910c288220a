/*
 * Exposes a user's email, name and Id for reading, leaving out the stored password; a null user
 * leaves all three at their defaults.
 */
namespace ThriftToWebService.Domain.DTOs.ViewModels.UserVMs
{
    public class UserOnGetVM
    {
        public UserOnGetVM(User user)
        {
            if (user != null)
            {
                this.Email = user.Email;
                this.Name = user.Name;
                this.Id = user.Id;
            }
        }

        public string Email { get; set; }

        public string Name { get; set; }

        public long Id { get; set; }
    }
}
