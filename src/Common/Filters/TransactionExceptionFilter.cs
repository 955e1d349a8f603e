using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace ZenbeRio.Common.Filters
{
    /// <summary>
    /// Page filter of the gate-in and gate-out entry pages: an exception a handler lets escape
    /// (for example an unknown container size) is logged and shown as TempData "Error" on a fresh
    /// copy of the same page, instead of an error page.
    /// </summary>
    public class TransactionExceptionFilter : IPageFilter
    {
        private readonly ILogger<TransactionExceptionFilter> _logger;

        public TransactionExceptionFilter(ILogger<TransactionExceptionFilter> logger) => _logger = logger;

        public void OnPageHandlerSelected(PageHandlerSelectedContext context) { }

        public void OnPageHandlerExecuting(PageHandlerExecutingContext context) { }

        public void OnPageHandlerExecuted(PageHandlerExecutedContext context)
        {
            if (context.Exception == null || context.ExceptionHandled)
                return;

            _logger.LogError(context.Exception, "Transaction page {Page} failed", context.ActionDescriptor.ViewEnginePath);
            if (context.HandlerInstance is PageModel page)
                page.TempData["Error"] = context.Exception.Message;
            context.Result = new RedirectToPageResult(null);
            context.ExceptionHandled = true;
        }
    }
}

namespace ZenbeRio.Common
{
    /// <summary>Puts <see cref="Filters.TransactionExceptionFilter"/> on a page model.</summary>
    public class TransactionExceptionFilterAttribute : TypeFilterAttribute
    {
        public TransactionExceptionFilterAttribute() : base(typeof(Filters.TransactionExceptionFilter)) { }
    }
}
