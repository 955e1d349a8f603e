/*
 * Holds the current page and the page count of a paged list.
 */
namespace ZenbeRio.Pages.ViewModels
{
    public class PaginationViewModel
    {
        public int PageNumber { get; set; }
        public int TotalPages { get; set; }
    }
}
