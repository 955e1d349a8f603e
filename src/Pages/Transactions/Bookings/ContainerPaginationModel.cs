namespace ZenbeRio.Pages
{
    /// <summary>
    /// Model of the _ContainerPagination partial: one pager of a booking's container grids. The
    /// links keep the other grid's page, the booking id and the search text.
    /// </summary>
    public class ContainerPaginationModel
    {
        public int PageNumber { get; set; }
        public int TotalPages { get; set; }
        public string PageParameter { get; set; } = "";
        public string OtherPageParameter { get; set; } = "";
        public int OtherPageNumber { get; set; }
        public int BookingId { get; set; }
        public string? SearchContainer { get; set; }
    }
}
