// Stands in for the legend click event data of Syncfusion.SfChart.XForms: the clicked legend
// item and its index, which a page hands on as the selected chart index.
using System;

namespace Syncfusion.SfChart.XForms
{
    public class ChartLegendItem
    {
        public ChartLegendItem(int index) => Index = index;

        public int Index { get; }
    }

    public class ChartLegendItemClickedEventArgs : EventArgs
    {
        public ChartLegendItemClickedEventArgs(ChartLegendItem legendItem) => LegendItem = legendItem;

        public ChartLegendItem LegendItem { get; }
    }
}
