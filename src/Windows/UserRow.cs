/*
 * Carries one user's id, username, role and Active value, the last as text.
 */
namespace SelreTia.Windows
{
    public class UserRow
    {
        public int Id { get; set; }
        public string Username { get; set; }
        public string Role { get; set; }
        public string Active { get; set; }
    }
}
