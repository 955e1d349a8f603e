namespace ZenbeRio.DataAccess
{
    /// <summary>
    /// Request-independent access to the signed-in user's session values.
    /// </summary>
    public static class Helper
    {
        public static IHttpContextAccessor? HttpContextAccessor { get; set; }

        // The depot chosen at sign-in, or null when nobody is signed in or no depot exists.
        public static int? GetDepotIdOrDefault() => HttpContextAccessor?.HttpContext?.Session.GetInt32("DepotId");
    }
}
