using System.ComponentModel.DataAnnotations.Schema;

namespace ZenbeRio.Pages.ViewModels
{
    public class ZimEdiRow
    {
        public string? MoveType { get; set; }

        public DateTime Dt { get; set; }

        public string? ContainerNo { get; set; }

        public string? MoveName { get; set; }

        public string? Type { get; set; }

        public string? RefNo { get; set; }

        public string? BookingNo { get; set; }

        public string? SealNo { get; set; }

        public int? Id { get; set; }

        /// <summary>
        /// Owner code and category letter of the container number: the first four characters
        /// ("ABCU1234567" gives "ABCU"). Not a column: derived from ContainerNo.
        /// </summary>
        [NotMapped]
        public string Prefix =>
            string.IsNullOrEmpty(ContainerNo) ? "" : ContainerNo.Length <= 4 ? ContainerNo : ContainerNo.Substring(0, 4);

        /// <summary>
        /// Serial number and check digit: what follows the first four characters
        /// ("ABCU1234567" gives "1234567"). Not a column: derived from ContainerNo.
        /// </summary>
        [NotMapped]
        public string Number =>
            string.IsNullOrEmpty(ContainerNo) || ContainerNo.Length <= 4 ? "" : ContainerNo.Substring(4);
    }
}
