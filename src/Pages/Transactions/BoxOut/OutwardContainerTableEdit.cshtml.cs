#pragma warning disable 1591

namespace ZenbeRio.Pages.Transactions.BoxOut
{
    #line default
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    /// <summary>
    /// Renders the container rows of an outward entry being edited, bound to
    /// OutwardEntryViewModel.OutTranItems.
    /// </summary>
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Pages/Transactions/BoxOut/OutwardContainerTableEdit.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Pages_Transactions_BoxOut_OutwardContainerTableEdit : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<ZenbeRio.Pages.ViewModels.OutwardEntryViewModel>
    {
        #pragma warning disable 1998
        public override async global::System.Threading.Tasks.Task ExecuteAsync()
        {
// The toast starts with an empty body and no text of its own; it is found by the ids
// toast-container and toast-message.
WriteLiteral("\r\n<h5 style=\"background-color: #f0f0f0; text-align: center; padding: 4px;\">\r\n    Container Entries\r\n</h5>\r\n\r\n<div aria-live=\"polite\" aria-atomic=\"true\" style=\"position: relative;\">\r\n    <div id=\"toast-container\" style=\"position: fixed; top: 20px; right: 20px; z-index: 9999;\">\r\n        <div class=\"toast align-items-center text-white bg-danger border-0\" role=\"alert\">\r\n            <div class=\"d-flex\">\r\n                <div class=\"toast-body\" id=\"toast-message\"></div>\r\n                <button type=\"button\" class=\"btn-close btn-close-white me-2 m-auto\"\r\n                        data-bs-dismiss=\"toast\"></button>\r\n            </div>\r\n        </div>\r\n    </div>\r\n</div>\r\n\r\n<table class=\"table table-bordered\">\r\n    <thead>\r\n        <tr>\r\n            <th>Container No</th>\r\n            <th>Size</th>\r\n            <th>Payload (MT)</th>\r\n            <th>CBM</th>\r\n            <th>Seal No</th>\r\n            <th>Status</th>\r\n            <th>Remarks</th>\r\n        </tr>\r\n    </thead>\r\n    <tbody>\r\n");
#nullable restore
#line 31 "C:\JALVIRIA_Backup\ReMeWeb\Pages\Transactions\BoxOut\OutwardContainerTableEdit.cshtml"
         // A null list and an empty list both fall through to the single "no entries" row instead
         // of an empty table body.
         if (Model.OutTranItems != null && Model.OutTranItems.Count > 0)
        {
            // An indexed loop is used rather than foreach so each lambda yields names like
            // OutTranItems[0].Remarks; model binding needs those indexes to rebuild the list on
            // post.
            for (int i = 0; i < Model.OutTranItems.Count; i++)
            {

#line default
#line hidden
#nullable disable
WriteLiteral("                <tr>\r\n\r\n                    ");
#nullable restore
#line 38 "C:\JALVIRIA_Backup\ReMeWeb\Pages\Transactions\BoxOut\OutwardContainerTableEdit.cshtml"
               // OutTranId is never shown, so this hidden field is the only way the row's key
               // survives the round trip.
               Write(Html.HiddenFor(m => m.OutTranItems[i].OutTranId, new { type = "hidden" }));

#line default
#line hidden
#nullable disable
WriteLiteral("\r\n\r\n                    <!-- Container No -->\r\n                    <td>\r\n                        ");
#nullable restore
#line 42 "C:\JALVIRIA_Backup\ReMeWeb\Pages\Transactions\BoxOut\OutwardContainerTableEdit.cshtml"
                   Write(Html.TextBoxFor(m => m.OutTranItems[i].ContainerNo, new { @class = "form-control bg-light", @readonly = "readonly" }));

#line default
#line hidden
#nullable disable
WriteLiteral("\r\n\r\n                        ");
#nullable restore
#line 44 "C:\JALVIRIA_Backup\ReMeWeb\Pages\Transactions\BoxOut\OutwardContainerTableEdit.cshtml"
                   // ContainerNo is written twice under one name, as the read-only box and as this
                   // hidden field, so each post sends the value twice.
                   Write(Html.HiddenFor(m => m.OutTranItems[i].ContainerNo, new { type = "hidden" }));

#line default
#line hidden
#nullable disable
WriteLiteral("\r\n                        ");
#nullable restore
#line 45 "C:\JALVIRIA_Backup\ReMeWeb\Pages\Transactions\BoxOut\OutwardContainerTableEdit.cshtml"
                   // InPassId is carried the same way, hidden, so it is posted back with its row.
                   Write(Html.HiddenFor(m => m.OutTranItems[i].InPassId, new { type = "hidden" }));

#line default
#line hidden
#nullable disable
WriteLiteral("\r\n\r\n                        ");
#nullable restore
#line 47 "C:\JALVIRIA_Backup\ReMeWeb\Pages\Transactions\BoxOut\OutwardContainerTableEdit.cshtml"
                   // This shows only errors keyed under OutTranItems[i].ContainerNo, so a
                   // server-side error must use that exact indexed key to appear in this cell.
                   Write(Html.ValidationMessageFor(m => m.OutTranItems[i].ContainerNo, null, new { @class = "text-danger" }));

#line default
#line hidden
#nullable disable
WriteLiteral("\r\n                    </td>\r\n\r\n                    <!-- Size -->\r\n                    <td>\r\n                        ");
#nullable restore
#line 51 "C:\JALVIRIA_Backup\ReMeWeb\Pages\Transactions\BoxOut\OutwardContainerTableEdit.cshtml"
                   Write(Html.TextBoxFor(m => m.OutTranItems[i].SizeType, new { @class = "form-control bg-light", @readonly = "readonly" }));

#line default
#line hidden
#nullable disable
WriteLiteral("\r\n                        ");
#nullable restore
#line 52 "C:\JALVIRIA_Backup\ReMeWeb\Pages\Transactions\BoxOut\OutwardContainerTableEdit.cshtml"
                   // The box shows SizeType, but SizeTypeId is what goes back hidden, keeping the
                   // id with the row.
                   Write(Html.HiddenFor(m => m.OutTranItems[i].SizeTypeId));

#line default
#line hidden
#nullable disable
WriteLiteral("\r\n                    </td>\r\n\r\n                    <!-- Payload -->\r\n                    <td>\r\n                        ");
#nullable restore
#line 56 "C:\JALVIRIA_Backup\ReMeWeb\Pages\Transactions\BoxOut\OutwardContainerTableEdit.cshtml"
                   Write(Html.TextBoxFor(m => m.OutTranItems[i].PayLoad, new { @class = "form-control bg-light", @readonly = "readonly" }));

#line default
#line hidden
#nullable disable
WriteLiteral("\r\n                        ");
#nullable restore
#line 57 "C:\JALVIRIA_Backup\ReMeWeb\Pages\Transactions\BoxOut\OutwardContainerTableEdit.cshtml"
                   Write(Html.HiddenFor(m => m.OutTranItems[i].PayLoad));

#line default
#line hidden
#nullable disable
WriteLiteral("\r\n                    </td>\r\n\r\n                    <!-- CBM -->\r\n                    <td>\r\n                        ");
#nullable restore
#line 61 "C:\JALVIRIA_Backup\ReMeWeb\Pages\Transactions\BoxOut\OutwardContainerTableEdit.cshtml"
                   Write(Html.TextBoxFor(m => m.OutTranItems[i].Cbm, new { @class = "form-control bg-light", @readonly = "readonly" }));

#line default
#line hidden
#nullable disable
WriteLiteral("\r\n                        ");
#nullable restore
#line 62 "C:\JALVIRIA_Backup\ReMeWeb\Pages\Transactions\BoxOut\OutwardContainerTableEdit.cshtml"
                   Write(Html.HiddenFor(m => m.OutTranItems[i].Cbm));

#line default
#line hidden
#nullable disable
WriteLiteral("\r\n                    </td>\r\n\r\n                    <!-- Seal No -->\r\n                    <td>\r\n                        ");
#nullable restore
#line 66 "C:\JALVIRIA_Backup\ReMeWeb\Pages\Transactions\BoxOut\OutwardContainerTableEdit.cshtml"
                   Write(Html.TextBoxFor(m => m.OutTranItems[i].SealNo, new { @class = "form-control bg-light", @readonly = "readonly" }));

#line default
#line hidden
#nullable disable
WriteLiteral("\r\n                        ");
#nullable restore
#line 67 "C:\JALVIRIA_Backup\ReMeWeb\Pages\Transactions\BoxOut\OutwardContainerTableEdit.cshtml"
                   Write(Html.HiddenFor(m => m.OutTranItems[i].SealNo));

#line default
#line hidden
#nullable disable
WriteLiteral("\r\n                    </td>\r\n\r\n                    <!-- Status -->\r\n                    <td>\r\n                        ");
#nullable restore
#line 71 "C:\JALVIRIA_Backup\ReMeWeb\Pages\Transactions\BoxOut\OutwardContainerTableEdit.cshtml"
                   Write(Html.TextBoxFor(m => m.OutTranItems[i].Status, new { @class = "form-control bg-light", @readonly = "readonly" }));

#line default
#line hidden
#nullable disable
WriteLiteral("\r\n                        ");
#nullable restore
#line 72 "C:\JALVIRIA_Backup\ReMeWeb\Pages\Transactions\BoxOut\OutwardContainerTableEdit.cshtml"
                   Write(Html.HiddenFor(m => m.OutTranItems[i].Status));

#line default
#line hidden
#nullable disable
WriteLiteral("\r\n                    </td>\r\n\r\n                    <!-- Remarks -->\r\n                    <td>\r\n                        ");
#nullable restore
#line 76 "C:\JALVIRIA_Backup\ReMeWeb\Pages\Transactions\BoxOut\OutwardContainerTableEdit.cshtml"
                   // Remarks is the only editable field; every other cell is read-only and bound
                   // to the same index i, so its value stays tied to its row.
                   Write(Html.TextBoxFor(m => m.OutTranItems[i].Remarks, new { @class = "form-control" }));

#line default
#line hidden
#nullable disable
WriteLiteral("\r\n                    </td>\r\n\r\n                </tr>\r\n");
#nullable restore
#line 80 "C:\JALVIRIA_Backup\ReMeWeb\Pages\Transactions\BoxOut\OutwardContainerTableEdit.cshtml"
            }
        }
        else
        {

#line default
#line hidden
#nullable disable
// colspan 7 matches the seven header columns, so adding or removing a column means changing it
// too.
WriteLiteral("            <tr>\r\n                <td colspan=\"7\" class=\"text-center text-muted\">\r\n                    No container entries available\r\n                </td>\r\n            </tr>\r\n");
#nullable restore
#line 88 "C:\JALVIRIA_Backup\ReMeWeb\Pages\Transactions\BoxOut\OutwardContainerTableEdit.cshtml"
        }

#line default
#line hidden
#nullable disable
WriteLiteral("    </tbody>\r\n</table>");
        }
        #pragma warning restore 1998
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        /// <summary>
        /// Html is typed to OutwardEntryViewModel, so the m =&gt; m.OutTranItems[i] lambdas are
        /// checked against that model.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<ZenbeRio.Pages.ViewModels.OutwardEntryViewModel> Html { get; private set; }
    }
}
#pragma warning restore 1591
