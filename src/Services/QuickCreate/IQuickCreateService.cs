namespace ZenbeRio.Services.QuickCreate;

/// <summary>
/// Creates one master row from the gate forms' quick-create dialog; Master is the key the
/// request names ("customer", "driver", ...).
/// </summary>
public interface IQuickCreateService
{
    string Master { get; }

    Task<QuickCreateResult> QuickCreateAsync(QuickCreateRequest request, string userName);
}
