using System.Text.RegularExpressions;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Data;
using ZenbeRio.Data.Tables;

namespace ZenbeRio.Pages.Functions
{
    /// <summary>
    /// Checks shared by the master pages and the gate forms' helpers.
    /// </summary>
    public class CommonFunctions
    {
        /// <summary>
        /// ISO 6346: three owner letters, category U/J/Z, six serial digits and a check digit.
        /// </summary>
        public static bool IsValidISOContainer(string containerNo)
        {
            var no = (containerNo ?? "").Trim().ToUpperInvariant();
            if (!Regex.IsMatch(no, "^[A-Z]{3}[UJZ][0-9]{7}$")) return false;
            var sum = 0;
            for (var i = 0; i < 10; i++)
            {
                // Letters count from A = 10 upwards, skipping the multiples of 11.
                var value = char.IsDigit(no[i]) ? no[i] - '0' : (no[i] - 'A' + 10) + (no[i] - 'A' + 10 - 1) / 10;
                sum += value << i;
            }
            return sum % 11 % 10 == no[10] - '0';
        }

        /// <summary>
        /// The container has an inward with no out-pass yet.
        /// </summary>
        public static bool CheckContainerInStock(string containerNo)
            => Exists("SELECT COUNT(1) FROM V_Inwards WHERE ContainerNo = @ContainerNo AND OutPassId = 0",
                new SqlParameter("@ContainerNo", containerNo.Trim()));

        /// <summary>
        /// The container is in stock and already tied to this booking number.
        /// </summary>
        public static bool CheckBookingIsExist(string containerNo, string bookingNo)
            => Exists("SELECT COUNT(1) FROM V_Inwards WHERE ContainerNo = @ContainerNo AND BookingNo = @BookingNo AND OutPassId = 0",
                new SqlParameter("@ContainerNo", containerNo.Trim()), new SqlParameter("@BookingNo", bookingNo.Trim()));

        /// <summary>
        /// Table and field are the callers' literals; only the value comes from the request.
        /// </summary>
        public static bool IsDuplicate(string table, string field, string value)
            => !string.IsNullOrWhiteSpace(value)
               && Exists($"SELECT COUNT(1) FROM [{table}] WHERE [{field}] = @Value", new SqlParameter("@Value", value.Trim()));

        /// <summary>
        /// Length in feet from the first character of an ISO size-type code (22G1 → 20, 45G1 → 40, L5G1 → 45).
        /// </summary>
        public static int GetContainerLength(string isoCode)
        {
            if (string.IsNullOrWhiteSpace(isoCode) || isoCode.Trim().Length != 4)
                throw new ArgumentException("ISO code must have 4 characters.", nameof(isoCode));
            return char.ToUpperInvariant(isoCode.Trim()[0]) switch
            {
                '2' => 20,
                '4' => 40,
                'L' => 45,
                _ => throw new ArgumentException($"Unknown container length in ISO code '{isoCode}'.", nameof(isoCode))
            };
        }

        public static bool IsValidNumberCommaInput(string input)
            => !string.IsNullOrWhiteSpace(input) && Regex.IsMatch(input, "^[0-9,]+$");

        /// <summary>
        /// Adds the common ISO size types that the table does not hold yet.
        /// </summary>
        public async Task SeedSizeAndTypesAsync(ZenbeRioDbContext db)
        {
            var standard = new (string Iso, string SizeType, string Desc, string Length, string Height)[]
            {
                ("22G1", "20GP", "20' General Purpose", "20", "8.6"), ("22R1", "20RF", "20' Reefer", "20", "8.6"),
                ("22U1", "20OT", "20' Open Top", "20", "8.6"), ("22P1", "20FR", "20' Flat Rack", "20", "8.6"),
                ("22T1", "20TK", "20' Tank", "20", "8.6"), ("42G1", "40GP", "40' General Purpose", "40", "8.6"),
                ("45G1", "40HC", "40' High Cube", "40", "9.6"), ("45R1", "40RH", "40' Reefer High Cube", "40", "9.6"),
                ("42U1", "40OT", "40' Open Top", "40", "8.6"), ("42P1", "40FR", "40' Flat Rack", "40", "8.6")
            };
            var existing = await db.SizeAndTypes.Select(x => x.IsoName).ToListAsync();
            var missing = standard.Where(x => !existing.Contains(x.Iso)).ToList();
            if (missing.Count == 0) return;
            db.SizeAndTypes.AddRange(missing.Select(x => new SizeAndType
            {
                IsoName = x.Iso, SizeType = x.SizeType, SizeTypeDesc = x.Desc, InLength = x.Length, InHeight = x.Height,
                UserCreated = "System", UserCreatedOn = DateTime.Now
            }));
            await db.SaveChangesAsync();
        }

        private static bool Exists(string sql, params SqlParameter[] parameters)
        {
            using var con = new SqlConnection(DbConfig.ConnString);
            using var cmd = new SqlCommand(sql, con);
            cmd.Parameters.AddRange(parameters);
            con.Open();
            return Convert.ToInt32(cmd.ExecuteScalar()) > 0;
        }
    }
}
