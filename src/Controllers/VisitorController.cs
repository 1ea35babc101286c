/*
 * Builds the visitor-statistics block. Each figure reloads every visitor row through Listvisitor
 * and counts the rows whose time falls in one period, while getTimeNow supplies the day of month
 * of this week's Monday, which places the week windows. Rows with no recorded time are treated as
 * the current moment, so they count toward today, this week and this month.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using MireTec.Models;
using MireTec.DAL;
namespace MireTec.Controllers
{
    public class VisitorController : BaseController
    {
        public ActionResult Block()
        {
            var model = new VisitorModel();
            // The online count is the text of an application-wide value, which must parse as an
            // integer.
            model.Online = Int32.Parse(HttpContext.Application["online_visitor"].ToString());
            model.Total = Listvisitor().Count();
            model.Today = Listvisitor().Where(p => p.Time.Day == DateTime.Now.Day && p.Time.Month == DateTime.Now.Month && p.Time.Year == DateTime.Now.Year).ToList().Count;
            DateTime yesterday = DateTime.Now.AddDays(-1);
            // Yesterday compares calendar dates, so month and year boundaries work: on 1 March it
            // counts the rows from the last day of February.
            model.Yesterday = Listvisitor().Where(p => p.Time.Date == yesterday.Date).ToList().Count;
            // This week runs seven days from the date of its Monday, the day number getTimeNow gives,
            // so days that fall in another month are counted too; last week is the seven days before.
            DateTime monday = DateTime.Today.AddDays(getTimeNow().FirstDaythisWeek - DateTime.Now.Day);
            // The subtraction cancels the day number. On Wednesday the 2nd, FirstDaythisWeek is 0,
            // so AddDays(0 - 2) lands on the previous month's last Monday. Both windows are
            // half-open, from Monday 00:00 up to but not including the next Monday.
            model.Thisweek = Listvisitor().Where(p => p.Time >= monday && p.Time < monday.AddDays(7)).ToList().Count;
            model.Lastweek = Listvisitor().Where(p => p.Time >= monday.AddDays(-7) && p.Time < monday).ToList().Count;
            model.Thismonth = Listvisitor().Where(p => p.Time.Month == DateTime.Now.Month && p.Time.Year == DateTime.Now.Year).ToList().Count;
            // Matching month and year together keeps years apart; in January, AddMonths(-1)
            // selects December of the previous year.
            DateTime lastMonth = DateTime.Now.AddMonths(-1);
            model.Lastmonth = Listvisitor().Where(p => p.Time.Month == lastMonth.Month && p.Time.Year == lastMonth.Year).ToList().Count;

            return View(model);
        }
        /// <summary>
        /// Projects every stored visitor into an id and a time and holds the whole list in memory;
        /// each call in Block runs this query again.
        /// </summary>
        public List<VisitorModel> Listvisitor()
        {
            return unitOfWork.VisitorRepository.GetVisitors().Select(p => new VisitorModel
            {
                Id = p.Id,
                Time = p.Time ?? DateTime .Now
            }).ToList();
            
        }
        /// <summary>
        /// Labels today's weekday and offsets today's day number to get this week's Monday and
        /// Sunday as day-of-month numbers. The results are not clamped to the month, so near its
        /// start or end they can fall below 1 or past its last day.
        /// </summary>
        public TimeNowModel getTimeNow()
        {
            var model = new TimeNowModel();
            model.Day = DateTime.Now.ToString("dd-MM-yyyy");
            switch (DateTime.Now.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    model.DayOfWeek = "Thứ 2";
                    model.FirstDaythisWeek = DateTime.Now.Day;
                    model.LastDaythisWeek = DateTime.Now.Day + 6;
                    model.FirstDaythisMonth = DateTime.Now.Month;
                    break;
                case DayOfWeek.Tuesday:
                    model.DayOfWeek = "Thứ 3";
                    model.FirstDaythisWeek = DateTime.Now.Day - 1;
                    model.LastDaythisWeek = DateTime.Now.Day + 5;
                    break;
                case DayOfWeek.Wednesday:
                    model.DayOfWeek = "Thứ 4";
                    model.FirstDaythisWeek = DateTime.Now.Day - 2;
                    model.LastDaythisWeek = DateTime.Now.Day + 4;
                    break;
                case DayOfWeek.Thursday:
                    model.DayOfWeek = "Thứ 5";
                    model.FirstDaythisWeek = DateTime.Now.Day - 3;
                    model.LastDaythisWeek = DateTime.Now.Day + 3;
                    break;
                case DayOfWeek.Friday:
                    model.DayOfWeek = "Thứ sáu";
                    model.FirstDaythisWeek = DateTime.Now.Day - 4;
                    model.LastDaythisWeek = DateTime.Now.Day + 2;
                    break;
                case DayOfWeek.Saturday:
                    model.DayOfWeek = "Thứ 7";
                    model.FirstDaythisWeek = DateTime.Now.Day - 5;
                    model.LastDaythisWeek = DateTime.Now.Day + 1;
                    break;
                case DayOfWeek.Sunday:
                    model.DayOfWeek = "Chủ nhật";
                    model.FirstDaythisWeek = DateTime.Now.Day - 6;
                    model.LastDaythisWeek = DateTime.Now.Day;
                    break;
            }
            return model;
        }
    }
}
