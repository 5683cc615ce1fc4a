/*
 * A ZedGraph pane plots one curve of time against value for one data item. The name, units and
 * colour come from the item's settings and are re-read when data is reloaded. Points are either
 * appended one at a time or replaced in bulk, and each change rescales the axes and repaints.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;
using ZedGraph;

namespace PelneRex.ReefStatus
{
    /// <summary>
    /// MDI child showing one data item's values over time. The frame keeps it in its table of graphs,
    /// so closing it by hand only hides it; ForceClose really closes it.
    /// </summary>
    class GraphForm : Form
    {
        private ZedGraphControl graph;
        private IContainer components;
        private GraphSettings settings;
        /// <summary>
        /// The curve keeps a reference to this list. Adding to or clearing the list therefore
        /// changes the plot without rebuilding the curve.
        /// </summary>
        private PointPairList points = new PointPairList();
        private LineItem curve;
        /// <summary>
        /// This is set only by ForceClose. While it is false, a user close only hides the form.
        /// </summary>
        private bool forceClose;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.graph = new ZedGraph.ZedGraphControl();
            this.SuspendLayout();
            // 
            // graph
            // 
            this.graph.Dock = System.Windows.Forms.DockStyle.Fill;
            this.graph.Location = new System.Drawing.Point(0, 0);
            this.graph.Name = "graph";
            this.graph.Size = new System.Drawing.Size(600, 300);
            this.graph.TabIndex = 0;
            // 
            // GraphForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(600, 300);
            this.Controls.Add(this.graph);
            this.Name = "GraphForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Graph";
            this.ResumeLayout(false);
        }

        public GraphForm(GraphSettings settings, ReefStatusFrame parent)
        {
            InitializeComponent();

            this.settings = settings;
            MdiParent = parent;

            GraphPane pane = graph.GraphPane;
            pane.XAxis.Type = AxisType.Date;
            pane.Legend.IsVisible = false;
            // The curve gets no label because the legend is hidden.
            curve = pane.AddCurve(string.Empty, points, settings.Data.Colour, SymbolType.None);

            InitializeLanguageSettings();
            ApplySettings();
        }

        /// <summary>
        /// Setting the state brings the graph back: shown again if hidden, and made the active child
        /// (under Mono an inactive child holding a ZedGraphControl does not maximize otherwise).
        /// </summary>
        public new FormWindowState WindowState
        {
            get { return base.WindowState; }
            set
            {
                Visible = true;
                Activate();
                base.WindowState = value;
            }
        }

        public void AddPoint(DateTime time, double value)
        {
            // XDate turns the DateTime into the number the Date axis expects. Each point triggers
            // a full rescale and repaint.
            points.Add(new XDate(time), value);
            Redraw();
        }

        public void AddPoints(Collection<DataPoint> data)
        {
            // Settings are re-applied first, so a renamed or recoloured item shows the change when
            // its data is reloaded.
            ApplySettings();
            points.Clear();
            foreach (DataPoint point in data)
            {
                points.Add(new XDate(point.Time), point.Value);
            }
            Redraw();
        }

        public void InitializeLanguageSettings()
        {
            graph.GraphPane.XAxis.Title.Text = Language.GetString("Time");
            Redraw();
        }

        public void ForceClose()
        {
            forceClose = true;
            Close();
            // The close above is allowed because forceClose is set.
            Dispose();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Only closes the user starts are cancelled. A closing MDI parent or owner still
            // closes the graph, so the application can exit.
            if (!forceClose && e.CloseReason != CloseReason.MdiFormClosing && e.CloseReason != CloseReason.FormOwnerClosing)
            {
                e.Cancel = true;
                Visible = false;
            }
            base.OnFormClosing(e);
        }

        private void ApplySettings()
        {
            Text = settings.Data.DisplayName;
            graph.GraphPane.Title.Text = settings.Data.DisplayName;
            graph.GraphPane.YAxis.Title.Text = settings.Data.Units;
            curve.Color = settings.Data.Colour;
        }

        private void Redraw()
        {
            // This recomputes the axis ranges to fit the current points before the control
            // repaints.
            graph.AxisChange();
            graph.Invalidate();
        }
    }
}
