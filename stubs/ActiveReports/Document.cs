// Stand-in for the reporting engine's document: the pages of a run report, each holding lines
// of text at positions in inches on a letter page. Instead of the engine's document format,
// Save writes this stand-in's own XML. There is no printer here: Print stands in for the
// printer device by writing the pages as text to Printer.txt in the temp folder, replacing the
// last job; its dialog and threading arguments have nothing to act on.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace DataDynamics.ActiveReports.Document
{
	public enum RdfFormat
	{
		Rdf2004
	}

	public class Document
	{
		private List<Page> pages = new List<Page>();

		public List<Page> Pages
		{
			get { return pages; }
		}

		public void Save(string fileName, RdfFormat format)
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			using (XmlWriter writer = XmlWriter.Create(fileName, settings))
			{
				writer.WriteStartElement("Document");
				writer.WriteAttributeString("Format", format.ToString());
				foreach (Page page in pages)
				{
					writer.WriteStartElement("Page");
					writer.WriteAttributeString("Width", Page.PageWidth.ToString(CultureInfo.InvariantCulture));
					writer.WriteAttributeString("Height", page.Height.ToString(CultureInfo.InvariantCulture));
					foreach (PageText text in page.Texts)
					{
						writer.WriteStartElement("Text");
						writer.WriteAttributeString("X", text.X.ToString(CultureInfo.InvariantCulture));
						writer.WriteAttributeString("Y", text.Y.ToString(CultureInfo.InvariantCulture));
						writer.WriteString(text.Text);
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
		}

		public void Print(bool showPrintDialog, bool showStatusDialog, bool usePrintingThread)
		{
			File.WriteAllText(Path.Combine(Path.GetTempPath(), "Printer.txt"), Text(), Encoding.UTF8);
		}

		/// <summary>
		/// The pages' lines, a form feed between pages.
		/// </summary>
		internal string Text()
		{
			StringBuilder text = new StringBuilder();
			foreach (Page page in pages)
			{
				if (text.Length > 0)
				{
					text.Append('\f');
				}
				foreach (string line in page.Lines())
				{
					text.Append(line).Append(Environment.NewLine);
				}
			}
			return text.ToString();
		}
	}

	/// <summary>
	/// A letter page with one-inch margins. Text is set in a 12 point fixed-pitch font: ten
	/// characters to the inch and six lines to the inch, so the text exports lay it on that grid.
	/// </summary>
	public class Page
	{
		internal const float PageWidth = 8.5f, PageHeight = 11f, Margin = 1f;
		internal const int CharsPerInch = 10, LinesPerInch = 6;
		private List<PageText> texts = new List<PageText>();

		public float Height
		{
			get { return PageHeight; }
		}

		internal List<PageText> Texts
		{
			get { return texts; }
		}

		/// <summary>
		/// Writes one line of text at x, y (inches from the page's corner), cut to width.
		/// </summary>
		public void DrawText(string text, float x, float y, float width, float height)
		{
			text = text.Replace('\r', ' ').Replace('\n', ' ');
			int chars = (int) Math.Round(width * CharsPerInch);
			texts.Add(new PageText(x, y, text.Length > chars ? text.Substring(0, chars) : text));
		}

		/// <summary>
		/// The page as lines of text on the character grid, starting at the top left margin.
		/// </summary>
		internal List<string> Lines()
		{
			List<StringBuilder> rows = new List<StringBuilder>();
			foreach (PageText text in texts)
			{
				int row = text.Row, col = text.Col;
				while (rows.Count <= row)
				{
					rows.Add(new StringBuilder());
				}
				StringBuilder line = rows[row];
				if (line.Length < col + text.Text.Length)
				{
					line.Append(' ', col + text.Text.Length - line.Length);
				}
				for (int i = 0; i < text.Text.Length; i++)
				{
					line[col + i] = text.Text[i];
				}
			}
			List<string> lines = new List<string>();
			foreach (StringBuilder line in rows)
			{
				lines.Add(line.ToString().TrimEnd());
			}
			return lines;
		}

		/// <summary>
		/// Draws the page, white with black text, at the current origin in pixels of the
		/// Graphics' resolution.
		/// </summary>
		internal void Draw(Graphics g)
		{
			g.FillRectangle(Brushes.White, 0, 0, PageWidth * g.DpiX, PageHeight * g.DpiY);
			// A little under 12 points, so that fonts hinted to whole pixels stay within the grid.
			using (Font font = new Font(FontFamily.GenericMonospace, 11f, GraphicsUnit.Point))
			{
				foreach (PageText text in texts)
				{
					g.DrawString(text.Text, font, Brushes.Black, text.X * g.DpiX, text.Y * g.DpiY, StringFormat.GenericTypographic);
				}
			}
		}
	}

	internal class PageText
	{
		public readonly float X, Y;
		public readonly string Text;

		public PageText(float x, float y, string text)
		{
			X = x;
			Y = y;
			Text = text;
		}

		/// <summary>
		/// The line and column on the character grid, counted from the top left margin.
		/// </summary>
		public int Row
		{
			get { return Math.Max(0, (int) Math.Round((Y - Page.Margin) * Page.LinesPerInch)); }
		}

		public int Col
		{
			get { return Math.Max(0, (int) Math.Round((X - Page.Margin) * Page.CharsPerInch)); }
		}
	}
}
