#pragma warning disable 1591

namespace ZenbeRio.Pages
{
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;

    /// <summary>
    /// Ties this class to /Pages/Error.cshtml, which is how the error route finds it.
    /// </summary>
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Pages/Error.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Pages_Error : global::Microsoft.AspNetCore.Mvc.RazorPages.Page
    {
        #pragma warning disable 1998
        public override async global::System.Threading.Tasks.Task ExecuteAsync()
        {
            // Sets the title the layout reads from ViewData.
            ViewData["Title"] = "Error";
            WriteLiteral("\n<div class=\"container py-5\">\n    <div class=\"card shadow-sm mx-auto\" style=\"max-width: 620px;\">\n        <div class=\"card-body text-center p-5\">\n            <h1 class=\"text-danger h3\">Unable to complete the request</h1>\n            <p class=\"mb-3\">Please try again. If the problem continues, contact support.</p>\n");
            // The reference line is written only when ShowRequestId is true. Otherwise no request
            // id appears.
            if (Model.ShowRequestId)
            {
                WriteLiteral("                <p class=\"text-muted small mb-4\">\n                    Reference: <code>");
                // Write HTML-encodes the request id, unlike WriteLiteral, which emits its text
                // unchanged.
                Write(Model.RequestId);
                WriteLiteral("</code>\n                </p>\n");
            }
            // The button goes back in the browser history instead of to a fixed page, so it
            // depends on there being an earlier page.
            WriteLiteral("            <a href=\"javascript:history.back()\" class=\"btn btn-primary\">Go Back</a>\n        </div>\n    </div>\n</div>\n");
        }

        #pragma warning restore 1998
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<ErrorModel> Html { get; private set; } = default!;
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<ErrorModel> ViewData => (global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<ErrorModel>)PageContext?.ViewData;
        /// <summary>
        /// This is null when PageContext is unset, and reading ShowRequestId then throws.
        /// </summary>
        public ErrorModel Model => ViewData.Model;
    }
}
#pragma warning restore 1591
