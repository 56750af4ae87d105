// Stand-in for the InteractiveDataDisplay.WPF chart library (not served by NuGet).
// It holds only what BravoNia calls: a Chart whose Content is a Grid of graphs,
// and a LineGraph that draws its Points as a plain line fitted to its own size,
// redrawn whenever Points is set or changed.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace InteractiveDataDisplay.WPF
{
    public class Chart : ContentControl
    {
    }

    public class LineGraph : FrameworkElement
    {
        private PointCollection points = new PointCollection();

        public PointCollection Points
        {
            get { return points; }
            set
            {
                points.Changed -= Points_Changed;
                points = value ?? new PointCollection();
                // Redrawn when the collection changes too (added points, Clear)
                points.Changed += Points_Changed;
                InvalidateVisual();
            }
        }

        private void Points_Changed(object sender, EventArgs e)
        {
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (points.Count < 2 || ActualWidth <= 0 || ActualHeight <= 0)
            {
                return;
            }
            double minX = points[0].X, maxX = minX, minY = points[0].Y, maxY = minY;
            foreach (Point point in points)
            {
                if (point.X < minX) minX = point.X;
                if (point.X > maxX) maxX = point.X;
                if (point.Y < minY) minY = point.Y;
                if (point.Y > maxY) maxY = point.Y;
            }
            double width = maxX > minX ? maxX - minX : 1, height = maxY > minY ? maxY - minY : 1;
            Pen pen = new Pen(Brushes.SteelBlue, 1);
            for (int i = 1; i < points.Count; i++)
            {
                drawingContext.DrawLine(pen,
                    new Point((points[i - 1].X - minX) / width * ActualWidth, ActualHeight - (points[i - 1].Y - minY) / height * ActualHeight),
                    new Point((points[i].X - minX) / width * ActualWidth, ActualHeight - (points[i].Y - minY) / height * ActualHeight));
            }
        }
    }
}
