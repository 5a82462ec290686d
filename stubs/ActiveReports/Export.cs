// Stand-in for the reporting engine's export components. Instead of reproducing each page's
// look, each writes the pages' text in the plainest valid file of its format: HTML with one
// <pre> block a page; PDF 1.4 with the standard Courier font; RTF in Courier New; plain text in
// the chosen encoding; a black and white TIFF with one image a page; XLS as an Excel 2.1 (BIFF2)
// worksheet, one cell per text, which LibreOffice and Excel open.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using DataDynamics.ActiveReports.Document;

namespace DataDynamics.ActiveReports.Export.Html
{
	public class HtmlExport
	{
		public void Export(DataDynamics.ActiveReports.Document.Document document, string fileName)
		{
			StringBuilder html = new StringBuilder("<!DOCTYPE html>\n<html>\n<head>\n<meta charset=\"utf-8\">\n<title>Report</title>\n</head>\n<body>\n");
			foreach (Page page in document.Pages)
			{
				html.Append("<pre style=\"page-break-after: always\">\n");
				foreach (string line in page.Lines())
				{
					html.Append(line.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;")).Append('\n');
				}
				html.Append("</pre>\n");
			}
			html.Append("</body>\n</html>\n");
			File.WriteAllText(fileName, html.ToString(), new UTF8Encoding(false));
		}
	}
}

namespace DataDynamics.ActiveReports.Export.Pdf
{
	public class PdfExport
	{
		public void Export(DataDynamics.ActiveReports.Document.Document document, string fileName)
		{
			// Objects: 1 catalog, 2 page tree, 3 font, then each page and its content stream.
			List<string> objects = new List<string>();
			StringBuilder kids = new StringBuilder();
			objects.Add("<< /Type /Catalog /Pages 2 0 R >>");
			objects.Add(null);
			objects.Add("<< /Type /Font /Subtype /Type1 /BaseFont /Courier /Encoding /WinAnsiEncoding >>");
			foreach (Page page in document.Pages)
			{
				StringBuilder content = new StringBuilder();
				foreach (PageText text in page.Texts)
				{
					// The baseline sits 9 points below the top of the line.
					content.AppendFormat(CultureInfo.InvariantCulture, "BT /F1 12 Tf {0:0.##} {1:0.##} Td (", text.X * 72, (page.Height - text.Y) * 72 - 9);
					foreach (char c in text.Text)
					{
						content.Append(c == '(' || c == ')' || c == '\\' ? "\\" + c : c.ToString());
					}
					content.Append(") Tj ET\n");
				}
				kids.AppendFormat("{0} 0 R ", objects.Count + 1);
				objects.Add(string.Format(CultureInfo.InvariantCulture, "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {0} {1}] /Resources << /Font << /F1 3 0 R >> >> /Contents {2} 0 R >>",
					Page.PageWidth * 72, page.Height * 72, objects.Count + 2));
				objects.Add("<< /Length " + content.Length + " >>\nstream\n" + content + "endstream");
			}
			objects[1] = "<< /Type /Pages /Kids [" + kids + "] /Count " + document.Pages.Count + " >>";

			StringBuilder pdf = new StringBuilder("%PDF-1.4\n");
			List<int> offsets = new List<int>();
			for (int i = 0; i < objects.Count; i++)
			{
				offsets.Add(pdf.Length);
				pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
			}
			int xref = pdf.Length;
			pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
			foreach (int offset in offsets)
			{
				pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
			}
			pdf.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");

			// One byte a character, so the offsets above are byte offsets.
			byte[] bytes = new byte[pdf.Length];
			for (int i = 0; i < pdf.Length; i++)
			{
				bytes[i] = pdf[i] < 256 ? (byte) pdf[i] : (byte) '?';
			}
			File.WriteAllBytes(fileName, bytes);
		}
	}
}

namespace DataDynamics.ActiveReports.Export.Rtf
{
	public class RtfExport
	{
		public void Export(DataDynamics.ActiveReports.Document.Document document, string fileName)
		{
			StringBuilder rtf = new StringBuilder("{\\rtf1\\ansi\\deff0{\\fonttbl{\\f0\\fmodern Courier New;}}\\f0\\fs24\n");
			for (int i = 0; i < document.Pages.Count; i++)
			{
				if (i > 0)
				{
					rtf.Append("\\page\n");
				}
				foreach (string line in document.Pages[i].Lines())
				{
					foreach (char c in line)
					{
						if (c == '\\' || c == '{' || c == '}')
						{
							rtf.Append('\\').Append(c);
						}
						else if (c > 127)
						{
							rtf.Append("\\u").Append((int) (short) c).Append('?');
						}
						else
						{
							rtf.Append(c);
						}
					}
					rtf.Append("\\par\n");
				}
			}
			rtf.Append("}\n");
			File.WriteAllText(fileName, rtf.ToString(), Encoding.ASCII);
		}
	}
}

namespace DataDynamics.ActiveReports.Export.Text
{
	public class TextExport
	{
		public Encoding Encoding { get; set; } = Encoding.UTF8;

		/// <summary>
		/// The pages' lines, a form feed between pages.
		/// </summary>
		public void Export(DataDynamics.ActiveReports.Document.Document document, string fileName)
		{
			File.WriteAllText(fileName, document.Text(), Encoding);
		}
	}
}

namespace DataDynamics.ActiveReports.Export.Tiff
{
	public class TiffExport
	{
		/// <summary>
		/// Kept for the callers; the pages are black text on white, set to black and white by a
		/// plain threshold.
		/// </summary>
		public bool Dither { get; set; }

		/// <summary>
		/// A baseline black and white TIFF, uncompressed, one image a page at 100 dots an inch.
		/// Written here because the GDI+ under Mono cannot save more than one frame.
		/// </summary>
		public void Export(DataDynamics.ActiveReports.Document.Document document, string fileName)
		{
			using (BinaryWriter tiff = new BinaryWriter(File.Create(fileName)))
			{
				tiff.Write(new byte[] { (byte) 'I', (byte) 'I', 42, 0 });
				long nextIfd = tiff.BaseStream.Position;
				tiff.Write(0);
				foreach (Page page in document.Pages)
				{
					int width = (int) (Page.PageWidth * 100), height = (int) (page.Height * 100), rowBytes = (width + 7) / 8;
					byte[] bits = new byte[rowBytes * height];
					using (Bitmap bitmap = new Bitmap(width, height))
					{
						bitmap.SetResolution(100, 100);
						using (Graphics g = Graphics.FromImage(bitmap))
						{
							page.Draw(g);
						}
						BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
						int[] pixels = new int[width * height];
						Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);
						bitmap.UnlockBits(data);
						for (int i = 0; i < pixels.Length; i++)
						{
							// Dark where the green channel is below half.
							if ((pixels[i] & 0xff00) < 0x8000)
							{
								bits[i / width * rowBytes + i % width / 8] |= (byte) (0x80 >> (i % width % 8));
							}
						}
					}
					uint strip = (uint) tiff.BaseStream.Position;
					tiff.Write(bits);
					if (tiff.BaseStream.Position % 2 == 1)
					{
						tiff.Write((byte) 0);
					}
					uint resolution = (uint) tiff.BaseStream.Position;
					tiff.Write(100);
					tiff.Write(1);
					uint ifd = (uint) tiff.BaseStream.Position;
					tiff.BaseStream.Position = nextIfd;
					tiff.Write(ifd);
					tiff.BaseStream.Position = ifd;
					// The tags in ascending order: a white-is-zero bilevel image in one strip.
					tiff.Write((ushort) 12);
					Tag(tiff, 256, 4, (uint) width);
					Tag(tiff, 257, 4, (uint) height);
					Tag(tiff, 258, 3, 1);
					Tag(tiff, 259, 3, 1);
					Tag(tiff, 262, 3, 0);
					Tag(tiff, 273, 4, strip);
					Tag(tiff, 277, 3, 1);
					Tag(tiff, 278, 4, (uint) height);
					Tag(tiff, 279, 4, (uint) bits.Length);
					Tag(tiff, 282, 5, resolution);
					Tag(tiff, 283, 5, resolution);
					Tag(tiff, 296, 3, 2);
					nextIfd = tiff.BaseStream.Position;
					tiff.Write(0);
				}
			}
		}

		/// <summary>
		/// One IFD entry holding a single SHORT (3), LONG (4) or the offset of a RATIONAL (5).
		/// </summary>
		private static void Tag(BinaryWriter tiff, int tag, int type, uint value)
		{
			tiff.Write((ushort) tag);
			tiff.Write((ushort) type);
			tiff.Write(1);
			if (type == 3)
			{
				tiff.Write((ushort) value);
				tiff.Write((ushort) 0);
			}
			else
			{
				tiff.Write(value);
			}
		}
	}
}

namespace DataDynamics.ActiveReports.Export.Xls
{
	public class XlsExport
	{
		/// <summary>
		/// Kept for the callers; the cells follow the character grid, so there is nothing to tweak.
		/// </summary>
		public int Tweak { get; set; }

		/// <summary>
		/// Each text is a cell: one sheet row for each line that holds text, page after page, and
		/// one column for each distinct starting column of the character grid.
		/// </summary>
		public void Export(DataDynamics.ActiveReports.Document.Document document, string fileName)
		{
			SortedSet<int> gridCols = new SortedSet<int>();
			foreach (Page page in document.Pages)
			{
				foreach (PageText text in page.Texts)
				{
					gridCols.Add(text.Col);
				}
			}
			List<int> cols = new List<int>(gridCols);

			MemoryStream cells = new MemoryStream();
			BinaryWriter cell = new BinaryWriter(cells);
			int rows = 0;
			foreach (Page page in document.Pages)
			{
				SortedSet<int> gridRows = new SortedSet<int>();
				foreach (PageText text in page.Texts)
				{
					gridRows.Add(text.Row);
				}
				List<int> pageRows = new List<int>(gridRows);
				foreach (PageText text in page.Texts)
				{
					// LABEL: row, column, three attribute bytes, length, then one byte a character.
					string value = text.Text.Length > 255 ? text.Text.Substring(0, 255) : text.Text;
					Record(cell, 0x0004, 8 + value.Length);
					cell.Write((ushort) (rows + pageRows.IndexOf(text.Row)));
					cell.Write((ushort) cols.IndexOf(text.Col));
					cell.Write(new byte[3]);
					cell.Write((byte) value.Length);
					foreach (char c in value)
					{
						cell.Write(c < 256 ? (byte) c : (byte) '?');
					}
				}
				rows += pageRows.Count;
			}

			using (BinaryWriter xls = new BinaryWriter(File.Create(fileName)))
			{
				// BOF of a BIFF2 worksheet, DIMENSIONS, the cells, EOF.
				Record(xls, 0x0009, 4);
				xls.Write((ushort) 2);
				xls.Write((ushort) 0x10);
				Record(xls, 0x0000, 8);
				xls.Write((ushort) 0);
				xls.Write((ushort) rows);
				xls.Write((ushort) 0);
				xls.Write((ushort) cols.Count);
				xls.Write(cells.ToArray());
				Record(xls, 0x000A, 0);
			}
		}

		private static void Record(BinaryWriter writer, int type, int length)
		{
			writer.Write((ushort) type);
			writer.Write((ushort) length);
		}
	}
}
