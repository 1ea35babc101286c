/*
 * Builds the visitor-statistics block: the current online count from application state plus counts
 * of recorded visits for today, yesterday, this and last week, and this and last month.
 * Listvisitor loads every visitor row and projects it to VisitorModel, and getTimeNow supplies the
 * day-of-month of this week's Monday, from which the week windows are built. Each count calls
 * Listvisitor again, and a row with no Time is counted at the current time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using MireTec.Models;
using MireTec.DAL;

namespace MireTec.Areas.Admin.Controllers
{
    public class VisitorController : BaseController
    {
        private UnitOfWork unitOfWork;
        public VisitorController() : this(new UnitOfWork()) { }
        public VisitorController(UnitOfWork uow)
        {
            unitOfWork = uow;
        }
        public ActionResult Block()
        {
            VisitorModel visitor = new VisitorModel();
            // Application["online_visitor"] must hold a value whose text parses as an integer; a
            // missing key makes ToString throw.
            visitor.Online = int.Parse(HttpContext.Application["online_visitor"].ToString());
            visitor.Total = Listvisitor().Count;
            // Day, month and year are compared separately, so any time during today's calendar
            // date counts.
            visitor.Today = Listvisitor().Where(p => p.Time.Day == DateTime.Now.Day && p.Time.Month == DateTime.Now.Month && p.Time.Year == DateTime.Now.Year).ToList().Count;
            DateTime yesterday = DateTime.Now.AddDays(-1);
            // AddDays(-1) rolls over months and years, so on 1 March yesterday is the last day of
            // February.
            visitor.Yesterday = Listvisitor().Where(p => p.Time.Day == yesterday.Day && p.Time.Month == yesterday.Month && p.Time.Year == yesterday.Year).ToList().Count;
            // The week starts on its Monday, which may lie in the month before.
            DateTime monday = DateTime.Today.AddDays(getTimeNow().FirstDaythisWeek - DateTime.Now.Day);
            // The offset is FirstDaythisWeek minus today's day, never positive. On Wednesday the
            // 3rd it is 1 - 3 = -2, giving Monday the 1st; on Sunday the 2nd it is -4 - 2 = -6.
            // The window includes Monday and excludes the next Monday.
            visitor.Thisweek = Listvisitor().Where(p => p.Time >= monday && p.Time < monday.AddDays(7)).ToList().Count;
            // Last week is the seven days just before this week's Monday, also end-exclusive.
            visitor.Lastweek = Listvisitor().Where(p => p.Time >= monday.AddDays(-7) && p.Time < monday).ToList().Count;
            visitor.Thismonth = Listvisitor().Where(p => p.Time.Month == DateTime.Now.Month && p.Time.Year == DateTime.Now.Year).ToList().Count;
            DateTime lastMonth = DateTime.Now.AddMonths(-1);
            // In January, AddMonths(-1) gives December of the previous year, so the year test
            // still matches.
            visitor.Lastmonth = Listvisitor().Where(p => p.Time.Month == lastMonth.Month && p.Time.Year == lastMonth.Year).ToList().Count;
            return View(visitor);
        }

        public List<VisitorModel> Listvisitor()
        {
            // Rows with a null Time get DateTime.Now at projection time, so they fall into today,
            // this week and this month.
            return unitOfWork.VisitorRepository.GetVisitors().Select(p => new VisitorModel()
            {
                Id = p.Id,
                Time = p.Time ?? DateTime.Now
            }).ToList();
        }
        // time now
        public TimeNowModel getTimeNow()
        {
            // FirstDaythisWeek is today's day number minus the days since Monday, so early in a
            // month it can be zero or negative; LastDaythisWeek can exceed the month's length.
            // FirstDaythisMonth is set only on Monday, to the month number. Block reads only
            // FirstDaythisWeek.
            TimeNowModel timenow = new TimeNowModel();
            timenow.Day = DateTime.Now.ToString("dd-MM-yyyy");
            switch (DateTime.Now.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    timenow.DayOfWeek = "Thứ 2";
                    timenow.FirstDaythisWeek = DateTime.Now.Day;
                    timenow.LastDaythisWeek = (DateTime.Now.Day + 6);
                    timenow.FirstDaythisMonth = DateTime.Now.Month;
                    break;
                case DayOfWeek.Tuesday:
                    timenow.DayOfWeek = "Thứ 3";
                    timenow.FirstDaythisWeek = (DateTime.Now.Day - 1);
                    timenow.LastDaythisWeek = (DateTime.Now.Day + 5);
                    break;
                case DayOfWeek.Wednesday:
                    timenow.DayOfWeek = "Thứ 4";
                    timenow.FirstDaythisWeek = (DateTime.Now.Day - 2);
                    timenow.LastDaythisWeek = (DateTime.Now.Day + 4);
                    break;
                case DayOfWeek.Thursday:
                    timenow.DayOfWeek = "Thứ 5";
                    timenow.FirstDaythisWeek = (DateTime.Now.Day - 3);
                    timenow.LastDaythisWeek = (DateTime.Now.Day + 3);
                    break;
                case DayOfWeek.Friday:
                    timenow.DayOfWeek = "Thứ sáu";
                    timenow.FirstDaythisWeek = (DateTime.Now.Day - 4);
                    timenow.LastDaythisWeek = (DateTime.Now.Day + 2);
                    break;
                case DayOfWeek.Saturday:
                    timenow.DayOfWeek = "Thứ 7";
                    timenow.FirstDaythisWeek = (DateTime.Now.Day - 5);
                    timenow.LastDaythisWeek = (DateTime.Now.Day + 1);
                    break;
                case DayOfWeek.Sunday:
                    timenow.DayOfWeek = "Chủ nhật";
                    timenow.FirstDaythisWeek = (DateTime.Now.Day - 6);
                    timenow.LastDaythisWeek = DateTime.Now.Day;
                    break;
                default:
                    break;
            }
            return timenow;
        }
    }
}
