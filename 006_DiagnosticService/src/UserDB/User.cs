/*
 * Maps the Users table, keyed by username, with password, an optional role ID and an optional
 * active flag.
 */
using Castle.ActiveRecord;

namespace DiagnosticService.UserDB
{
    [ActiveRecord("Users")]
    public class User : ActiveRecordBase<User>
    {
        [PrimaryKey]
        public string Username { get; set; }

        [Property]
        public string Password { get; set; }

        [Property]
        public int? RoleTypeId { get; set; }

        [Property]
        public bool? IsActive { get; set; }
    }
}
