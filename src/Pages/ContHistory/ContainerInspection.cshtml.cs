using Microsoft.AspNetCore.Mvc.RazorPages;
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;

namespace ZenbeRio.Pages.ContHistory
{
    /// <summary>
    /// 進場檢查項目瀏覽 (Inspection View Model)
    /// ==========================================================================
    /// 功能描述：
    /// 顯示特定進場單 (InPass) 的所有對應 SurveyItem。
    /// </summary>
    public class ContainerInspectionModel : PageModel
    {
        private readonly ZenbeRioDbContext _context;

        public ContainerInspectionModel(ZenbeRioDbContext context)
        {
            _context = context;
            // Starts as an empty list, so the page never finds SurveyList null.
            SurveyList = new List<SurveyItem>();
        }
        
        /// <summary>
        /// 調查項目清單
        /// </summary>
        public List<SurveyItem> SurveyList { get; set; }
        
        /// <summary>
        /// 處理 GET 請求
        /// </summary>
        /// <param name="inPassId">進場單編號</param>
        public void OnGet(int inPassId)
        {
            // A missing inPassId binds as 0. An id with no survey items leaves the list empty.
            // Items are sorted by SerialNo.
            SurveyList = _context.SurveyItems
                .Where(x => x.InPassId == inPassId)
                .OrderBy(x => x.SerialNo) // 依序號排序
                .ToList();
        }
    }
}
