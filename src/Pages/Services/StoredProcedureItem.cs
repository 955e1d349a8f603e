namespace ZenbeRio.Pages.Services
{
    /// <summary>
    /// One database object the install page writes: its name, the optional drop batch and the
    /// create batch.
    /// </summary>
    public class StoredProcedureItem
    {
        public string ProcedureName { get; set; } = "";
        public string? DropScript { get; set; }
        public string CreateScript { get; set; } = "";
    }
}
