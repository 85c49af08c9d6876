/*
 * Draws a point chart of the bills in the billing account selected in the shared main view model's
 * top menu. It runs once, when the page is built, and adds one point per bill in BillId order.
 */
using AutoServicio.ViewModels;
using Microcharts;
using Microcharts.Forms;
using SkiaSharp;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Entry = Microcharts.Entry;

namespace AutoServicio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BalancePage : ContentPage
    {
        private List<Entry> entries = new List<Entry>();

        public BalancePage()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because ChartView is created by the compiled XAML.
            loadchart();
        }

        private void loadchart()
        {
            var accountSelect =  MainViewModel.GetInstance().MenuTop.BillingAccountSelect;

            var symbol = accountSelect.SymbolicRepresentation.Trim();

            // Sorting by BillId, not by BillDate, sets the left-to-right order of the points.
            foreach (var bill in accountSelect.Bills.OrderBy(b => b.BillId))
            {
                entries.Add(new Entry(float.Parse(bill.Total.ToString()))
                {
                    Color = SKColor.Parse("#008AC2"),
                    Label = (bill.BillDate.Month )+ "-"+ bill.BillDate.Year,
                    ValueLabel = bill.Total.ToString("n2"),
                }); 


            }

            // The chart uses the same entries list that the loop above filled.
            ChartView.Chart = new PointChart { Entries = entries, LabelTextSize = 38, PointMode = PointMode.Circle, PointSize = 48, LabelOrientation = Orientation.Horizontal, ValueLabelOrientation = Orientation.Horizontal, BackgroundColor = SKColor.Parse("#FFFFFF"), PointAreaAlpha = 150, Margin = 30 };
        }
    }
}
