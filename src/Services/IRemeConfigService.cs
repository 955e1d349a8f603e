namespace ZenbeRio.Services
{
    /// <summary>
    /// Reads on/off switches from the remeconfig table: the depot's own row first, then the
    /// row for all depots.
    /// </summary>
    public interface IRemeConfigService
    {
        bool IsEnabled(string group, string module, string key, int? depotId = null);
    }
}
