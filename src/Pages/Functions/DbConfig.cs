/*
 * Holds the connection string every page uses in a static property, filled from the
 * "BaseConnection" entry when Initialize runs.
 */
using Microsoft.Extensions.Configuration;

namespace ZenbeRio.Pages.Functions
{
    public static class DbConfig
    {
        public static string ConnString { get; set; }

        public static void Initialize(IConfiguration configuration)
        {
            ConnString = configuration.GetConnectionString("BaseConnection");
            
        }

    }
}
