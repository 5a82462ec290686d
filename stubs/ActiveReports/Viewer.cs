// Stand-in for the reporting engine's viewer control. Instead of the engine's preview with its
// toolbar and table of contents, it draws the document's pages one under another in a scrolling
// area, starting at ReportViewer.CurrentPage; the multiple-page, table-of-contents and toolbar
// settings are kept for the callers but have nothing to show.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DataDynamics.ActiveReports.Document;

namespace DataDynamics.ActiveReports.Viewer
{
	public class Viewer : UserControl
	{
		private const float Gap = 0.25f;
		private DataDynamics.ActiveReports.Document.Document document;
		private ReportViewer reportViewer = new ReportViewer();
		private TableOfContents tableOfContents = new TableOfContents();
		private DataDynamics.ActiveReports.Toolbar.Toolbar toolbar = new DataDynamics.ActiveReports.Toolbar.Toolbar();

		public Viewer()
		{
			AutoScroll = true;
			DoubleBuffered = true;
		}

		public DataDynamics.ActiveReports.Document.Document Document
		{
			get { return document; }
			set
			{
				document = value;
				using (Graphics g = CreateGraphics())
				{
					AutoScrollMinSize = new Size((int) ((Page.PageWidth + 2 * Gap) * g.DpiX),
						(int) ((Gap + document.Pages.Count * (Page.PageHeight + Gap)) * g.DpiY));
					AutoScrollPosition = new Point(0, (int) (reportViewer.CurrentPage * (Page.PageHeight + Gap) * g.DpiY));
				}
				Invalidate();
			}
		}

		public ReportViewer ReportViewer
		{
			get { return reportViewer; }
		}

		public TableOfContents TableOfContents
		{
			get { return tableOfContents; }
		}

		public DataDynamics.ActiveReports.Toolbar.Toolbar Toolbar
		{
			get { return toolbar; }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (document == null)
			{
				return;
			}
			Graphics g = e.Graphics;
			for (int i = 0; i < document.Pages.Count; i++)
			{
				float top = AutoScrollPosition.Y + (Gap + i * (Page.PageHeight + Gap)) * g.DpiY;
				if (top + Page.PageHeight * g.DpiY < e.ClipRectangle.Top || top > e.ClipRectangle.Bottom)
				{
					continue;
				}
				GraphicsState state = g.Save();
				g.TranslateTransform(AutoScrollPosition.X + Gap * g.DpiX, top);
				document.Pages[i].Draw(g);
				g.Restore(state);
			}
		}

		protected override void OnScroll(ScrollEventArgs se)
		{
			base.OnScroll(se);
			Invalidate();
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			Invalidate();
		}
	}

	public class ReportViewer
	{
		/// <summary>
		/// The page shown at the top when a document is set, counted from 0.
		/// </summary>
		public int CurrentPage { get; set; }
		public int MultiplePageCols { get; set; }
		public int MultiplePageRows { get; set; }
	}

	public class TableOfContents
	{
		public string Text { get; set; }
		public int Width { get; set; }
	}
}

namespace DataDynamics.ActiveReports.Toolbar
{
	public class Toolbar
	{
		public Font Font { get; set; }
	}
}
