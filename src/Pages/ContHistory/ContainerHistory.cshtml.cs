using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Data;
using ZenbeRio.Data.Views;

namespace ZenbeRio.Pages.ContHistory
{
    /// <summary>
    /// 貨櫃歷史查詢頁面 (Container History)
    /// ==========================================================================
    /// 功能描述：
    /// 此頁面用於查詢單一貨櫃的完整進出場歷史紀錄，包含：
    /// 1. 進場 (Inward)
    /// 2. 出場 (Outward)
    /// 
    /// 流程說明：
    /// 用戶輸入櫃號 -> 系統查詢 V_Inwards 與 V_Outwards (使用 Database View) -> 
    /// 分頁顯示結果
    /// </summary>
    public class ContainerHistoryModel : PageModel
    {
        private readonly ZenbeRioDbContext _context;

        /// <summary>
        /// 進場記錄分頁號碼 (Query String: InPage)
        /// 預設值為 1。
        /// </summary>
        [BindProperty(SupportsGet = true)]
        public int InPage { get; set; } = 1;

        /// <summary>
        /// 出場記錄分頁號碼 (Query String: OutPage)
        /// 預設值為 1。
        /// </summary>
        [BindProperty(SupportsGet = true)]
        public int OutPage { get; set; } = 1;

        /// <summary>
        /// 每頁顯示筆數 (固定為 6)
        /// </summary>
        public int PageSize { get; } = 6;


        /// <summary>
        /// 進場記錄清單 (來自 View)
        /// </summary>
        public List<V_Inwards> InwardList { get; set; } = new();

        /// <summary>
        /// 出場記錄清單 (來自 View)
        /// </summary>
        public List<V_Outwards> OutwardList { get; set; } = new();

        public ContainerHistoryModel(ZenbeRioDbContext context)
        {
            _context = context;
        }

        [BindProperty(SupportsGet = true)]
        public string ContainerNo { get; set; }
        public int InTotalPages { get; set; }
        public int OutTotalPages { get; set; }

        /// <summary>
        /// 處理查詢請求 (OnGet)
        /// 讀取參數櫃號，從資料庫撈取資料並分頁。
        /// </summary>
        public async Task OnGet()
        {
            // With no container number nothing is queried, so both lists stay empty and both page
            // totals stay 0.
            if (string.IsNullOrWhiteSpace(ContainerNo)) return;

            // 查進場
            var inQuery = _context.V_Inwards.Where(x => x.ContainerNo == ContainerNo);
            // The count covers every matching row, not just one page, so the page total is right.
            var inTotal = await inQuery.CountAsync();
            // Example: 13 rows at 6 per page gives Math.Ceiling(13 / 6.0) = 3 pages, and 0 rows
            // gives 0.
            InTotalPages = (int)Math.Ceiling(inTotal / (double)PageSize);

            // Ordering by InPassId keeps the pages from overlapping. Page 2 skips 6 rows and takes
            // the next 6, and a page past the last one returns an empty list.
            InwardList = await inQuery
                .OrderBy(x => x.InPassId)
                .Skip(Math.Max(InPage - 1, 0) * PageSize)
                .Take(PageSize)
                .ToListAsync();

            // 查出場
            var outQuery = _context.V_Outwards.Where(x => x.ContainerNo == ContainerNo);
            var outTotal = await outQuery.CountAsync();
            OutTotalPages = (int)Math.Ceiling(outTotal / (double)PageSize);

            // Paged by OutPage alone, so the outward list moves to a new page without the inward
            // list moving.
            OutwardList = await outQuery
                .OrderBy(x => x.OutPassId)
                .Skip(Math.Max(OutPage - 1, 0) * PageSize)
                .Take(PageSize)
                .ToListAsync();
        }
    }
}
