/*
 * Lists the three export actions for the export page. Each one carries an id constant from
 * ExportMenuItem, plus a title, icon text and description.
 */
using System;
using System.Collections.Generic;
using StudyPlanner.Models;

namespace StudyPlanner.ViewModels
{
    public class ExportViewModel : BaseViewModel
    {
        public List<ExportMenuItem> items;

        public List<ExportMenuItem> Items { get => items; set => SetProperty(ref items, value); }

        public ExportViewModel()
        {
            // As their descriptions say, two entries send an HTML attachment by email and one adds
            // exams to the device calendar.
            Items = new List<ExportMenuItem>
            {
                new ExportMenuItem {id = ExportMenuItem.exportHtml, Title="Export My Plan by Email", Icon = "\uf0e0", Description="Generate your plan as a HTML attachment and send by email" },
                new ExportMenuItem {id = ExportMenuItem.exportHtmlProgress, Title="Export My Progress by Email", Icon = "\uf0e0", Description = "Generate progress exams as a HTML attachment and send by email" },
                new ExportMenuItem {id = ExportMenuItem.exportToCalendar, Title="Export to Calendar", Icon = "\uf073", Description = "Add your exams to your calendar on your device" }
            };
        }
    }
}
