namespace ZenbeRio.Data.Tables
{
    /// <summary>
    /// Kind of stock item; stored as its name (StockItems.Category, nvarchar(15)).
    /// </summary>
    public enum ItemCategory
    {
        Material,
        Spare,
        Consumable,
        Service,
        Labour
    }
}
