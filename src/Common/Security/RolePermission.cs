namespace ZenbeRio.Common.Security
{
    /// <summary>
    /// What each user role may do: Admin creates, edits and deletes; Supervisor creates and
    /// edits; Operator only creates.
    /// </summary>
    public static class RolePermission
    {
        public static bool CanCreate(string role) => role is "Admin" or "Supervisor" or "Operator";

        public static bool CanEdit(string role) => role is "Admin" or "Supervisor";

        public static bool CanDelete(string role) => role == "Admin";
    }
}
