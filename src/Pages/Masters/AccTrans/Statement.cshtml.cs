/*
 * Builds a paged account statement for one customer over a date range. It loads the customer and
 * derives an opening balance from the customer's opening debit and credit plus every transaction
 * dated before the range. It then totals the range and lists one page of transactions with a
 * running balance. The same in-range query feeds the totals, the count, the pre-page sum and the
 * page rows. Balances are positive for debit, and FormatBalance turns them into DR or CR text.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using ZenbeRio.Data;
using ZenbeRio.Pages.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ZenbeRio.Pages.Masters.AccTrans
{
	public class StatementModel : PageModel
	{
		private readonly ZenbeRioDbContext _context;
		public StatementModel(ZenbeRioDbContext context)
		{
			_context = context;
			// PageNumber starts at 1 so a request without it shows the first page; OnGetAsync
			// clamps whatever value is bound.
			PageNumber = 1; PageSize = 20;
			CustomerName = ""; Rows = new List<LedgerRow>();
		}

		[BindProperty(SupportsGet = true)] public int Id { get; set; }        // CustId
		[BindProperty(SupportsGet = true)] public DateTime FromDate { get; set; }  // optional
		[BindProperty(SupportsGet = true)] public DateTime ToDate { get; set; }    // optional
		[BindProperty(SupportsGet = true)] public int PageNumber { get; set; }
		public int PageSize { get; } = 20;
		public int TotalPages { get; set; }

		public string CustomerName { get; set; }
		public decimal PeriodOpening { get; set; }
		public decimal TotalCredit { get; set; }
		public decimal TotalDebit { get; set; }
		/// <summary>
		/// Positive means a debit balance, e.g. opening 100, debit 50 and credit 30 give 120.
		/// </summary>
		public decimal ClosingBalance => PeriodOpening + TotalDebit - TotalCredit;
		public IList<LedgerRow> Rows { get; set; }

		public PaginationViewModel Pagination => new()
		{
			PageNumber = PageNumber,
			TotalPages = TotalPages
		};

		public async Task<IActionResult> OnGetAsync(int id)
		{
			Id = id;

			// Default period = current month
			if (FromDate == default)
				FromDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
			if (ToDate == default)
				ToDate = DateTime.Today;

			// normalize inclusive dates
			FromDate = FromDate.Date;
			ToDate = ToDate.Date;
			// A reversed range is swapped rather than rejected, so backwards dates still produce a
			// statement.
			if (ToDate < FromDate) (FromDate, ToDate) = (ToDate, FromDate);

			// customer
			var cust = await _context.Customers.AsNoTracking()
						  .FirstOrDefaultAsync(x => x.CustId == id);
			if (cust == null) return NotFound();
			CustomerName = cust.CustName ?? "";

			// Opening = cust.OpDr - cust.OpCr  +  sum(before FromDate: Debit - Credit)
			var endExclusive = ToDate.AddDays(1);
			var baseTrans = _context.AccTrans.AsNoTracking()
								 .Where(x => x.CustId == id &&
											 x.TransDate >= FromDate &&
											 x.TransDate < endExclusive);

			// Grouping on a constant returns both sums from one query; with no earlier
			// transactions the result is null, and the null checks below turn that into zero.
			var openAdj = await _context.AccTrans.AsNoTracking()
				.Where(x => x.CustId == id && x.TransDate < FromDate)
				.GroupBy(_ => 1)
				.Select(g => new { Credit = g.Sum(x => x.Credit), Debit = g.Sum(x => x.Debit) })
				.FirstOrDefaultAsync();

			PeriodOpening = cust.OpDr - cust.OpCr + (openAdj?.Debit ?? 0m) - (openAdj?.Credit ?? 0m);

			// Totals for period
			TotalCredit = await baseTrans.SumAsync(x => (decimal?)x.Credit) ?? 0m;
			TotalDebit = await baseTrans.SumAsync(x => (decimal?)x.Debit) ?? 0m;

			// paging
			var count = await baseTrans.CountAsync();
			// E.g. 45 transactions give 3 pages, and zero transactions still give 1, so the clamp
			// below always has a valid upper bound.
			TotalPages = Math.Max(1, (int)Math.Ceiling((double)count / PageSize));
			PageNumber = Math.Clamp(PageNumber, 1, TotalPages);

			// running sum before this page: from FromDate..(page start-1)
			var beforePage = await baseTrans
				.OrderBy(x => x.TransDate).ThenBy(x => x.TransId)
				.Take((PageNumber - 1) * PageSize)
				.GroupBy(_ => 1)
				.Select(g => new { Credit = g.Sum(x => x.Credit), Debit = g.Sum(x => x.Debit) })
				.FirstOrDefaultAsync();

			decimal running = PeriodOpening + (beforePage?.Debit ?? 0m) - (beforePage?.Credit ?? 0m);

			// page rows
			var rows = await baseTrans
				.OrderBy(x => x.TransDate).ThenBy(x => x.TransId)
				.Skip((PageNumber - 1) * PageSize)
				.Take(PageSize)
				.ToListAsync();

			// The projection runs in order over the loaded list, so each row's balance already
			// includes its own debit minus credit.
			Rows = rows.Select(x => {
				running += (x.Debit - x.Credit);
				return new LedgerRow
				{
					Date = x.TransDate,
					Description = x.Description,
					Reference = x.Reference ?? "",
					Credit = x.Credit,
					Debit = x.Debit,
					RunningBalance = running
				};
			}).ToList();

			return Page();
		}

		public string FormatBalance(decimal value)
		{
			// returns "1,234.00 DR/CR"
			var abs = Math.Abs(value);
			// Zero shows as DR; e.g. -1234.5 formats as 1,234.50 CR where the culture groups with
			// commas.
			var side = value < 0 ? "CR" : "DR";  // negative => CR
			return $"{abs:N2} {side}";
		}

		public sealed class LedgerRow
		{
			public DateTime Date { get; set; }
			public string Description { get; set; } = "";
			public string Reference { get; set; } = "";
			public decimal Credit { get; set; }
			public decimal Debit { get; set; }

			// positive = DR, negative = CR
			public decimal RunningBalance { get; set; }
		}


	}
}
