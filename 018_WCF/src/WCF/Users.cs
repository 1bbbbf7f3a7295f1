/*
 * Maps a user row keyed by the Username string itself, so a different username means a different
 * key; RoleTypeId is a plain int.
 */
using System;
using Castle.ActiveRecord;

namespace WCF
{
    [ActiveRecord]
    public class Users  : ActiveRecordBase<Users>
	{
        [PrimaryKey]
        public string Username { get; set; }

        [Property]
        public string Password { get; set; }

        [Property]
        public int RoleTypeId { get; set; }

        [Property]
        public bool IsActive { get; set; }

        [Property]
        public DateTime DateCreated { get; set; }

    }
}
