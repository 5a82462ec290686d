// Stand-in for the DataDynamics.ActiveReports reporting engine, which cannot be had here.
// Instead of the engine's own layout format and renderer, a layout is this stand-in's plain XML
// (see LoadLayout), and Run lays the text of each section out on pages of a Document: the page
// header, one detail block per row that the OleDBDataSource returns, and the page footer.
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Globalization;
using System.IO;
using System.Xml;
using DataDynamics.ActiveReports.DataSources;
using Page = DataDynamics.ActiveReports.Document.Page;
using ReportDocument = DataDynamics.ActiveReports.Document.Document;

namespace DataDynamics.ActiveReports
{
	public class ActiveReport
	{
		private SectionCollection sections = new SectionCollection();
		private object dataSource;
		private ReportDocument document = new ReportDocument();

		public object DataSource
		{
			get { return dataSource; }
			set { dataSource = value; }
		}

		public SectionCollection Sections
		{
			get { return sections; }
		}

		/// <summary>
		/// The pages made by the last Run.
		/// </summary>
		public ReportDocument Document
		{
			get { return document; }
		}

		public void LoadLayout(string fileName)
		{
			using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
			{
				LoadLayout(stream);
			}
		}

		/// <summary>
		/// Loads the layout from a manifest resource of the type's assembly.
		/// </summary>
		public void LoadLayout(Type type, string resourceName)
		{
			using (Stream stream = type.Assembly.GetManifestResourceStream(resourceName))
			{
				LoadLayout(stream);
			}
		}

		/// <summary>
		/// A layout reads:
		/// &lt;Report&gt;
		///   &lt;OleDBDataSource ConnectionString="..." SQL="..." /&gt;
		///   &lt;PageHeader Name="PageHeader" Height="0.5"&gt; &lt;Label Name="..." Left="0" Top="0" Width="3" Text="..." /&gt; &lt;/PageHeader&gt;
		///   &lt;Detail Name="Detail" Height="0.25"&gt; &lt;TextBox Name="..." Left="0" Top="0" Width="1" DataField="IDCode" /&gt; &lt;/Detail&gt;
		///   &lt;PageFooter Name="PageFooter" Height="0.5" /&gt;
		/// &lt;/Report&gt;
		/// Positions and sizes are in inches; the data source is optional.
		/// </summary>
		public void LoadLayout(Stream stream)
		{
			XmlDocument xml = new XmlDocument();
			xml.Load(stream);
			sections.Clear();
			dataSource = null;
			foreach (XmlElement element in xml.DocumentElement.SelectNodes("*"))
			{
				if (element.Name == "OleDBDataSource")
				{
					OleDBDataSource ds = new OleDBDataSource();
					ds.ConnectionString = element.GetAttribute("ConnectionString");
					ds.SQL = element.GetAttribute("SQL");
					dataSource = ds;
					continue;
				}
				Section section;
				switch (element.Name)
				{
					case "PageHeader": section = new PageHeader(); break;
					case "Detail": section = new Detail(); break;
					case "PageFooter": section = new PageFooter(); break;
					default: throw new FormatException("Unknown layout element " + element.Name);
				}
				section.Name = element.GetAttribute("Name");
				section.Height = Inches(element, "Height");
				foreach (XmlElement child in element.SelectNodes("*"))
				{
					ReportControl control;
					if (child.Name == "Label")
					{
						control = new Label();
						((Label) control).Text = child.GetAttribute("Text");
					}
					else if (child.Name == "TextBox")
					{
						control = new TextBox();
						((TextBox) control).DataField = child.GetAttribute("DataField");
					}
					else
					{
						throw new FormatException("Unknown layout control " + child.Name);
					}
					control.Name = child.GetAttribute("Name");
					control.Left = Inches(child, "Left");
					control.Top = Inches(child, "Top");
					control.Width = Inches(child, "Width");
					section.Controls.Add(control);
				}
				sections.Add(section);
			}
		}

		public void SaveLayout(Stream stream)
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			using (XmlWriter writer = XmlWriter.Create(stream, settings))
			{
				writer.WriteStartElement("Report");
				OleDBDataSource ds = dataSource as OleDBDataSource;
				if (ds != null)
				{
					writer.WriteStartElement("OleDBDataSource");
					writer.WriteAttributeString("ConnectionString", ds.ConnectionString);
					writer.WriteAttributeString("SQL", ds.SQL);
					writer.WriteEndElement();
				}
				foreach (Section section in sections)
				{
					writer.WriteStartElement(section.GetType().Name);
					writer.WriteAttributeString("Name", section.Name);
					writer.WriteAttributeString("Height", section.Height.ToString(CultureInfo.InvariantCulture));
					foreach (ReportControl control in section.Controls)
					{
						writer.WriteStartElement(control.GetType().Name);
						writer.WriteAttributeString("Name", control.Name);
						writer.WriteAttributeString("Left", control.Left.ToString(CultureInfo.InvariantCulture));
						writer.WriteAttributeString("Top", control.Top.ToString(CultureInfo.InvariantCulture));
						writer.WriteAttributeString("Width", control.Width.ToString(CultureInfo.InvariantCulture));
						if (control is Label)
						{
							writer.WriteAttributeString("Text", ((Label) control).Text);
						}
						else
						{
							writer.WriteAttributeString("DataField", ((TextBox) control).DataField);
						}
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Makes the pages: the page header at the top margin, then as many detail blocks as fit
		/// above the page footer, which sits at the bottom margin.
		/// </summary>
		public void Run()
		{
			document = new ReportDocument();
			Section header = Find(typeof(PageHeader)), detail = Find(typeof(Detail)), footer = Find(typeof(PageFooter));
			float footerTop = Page.PageHeight - Page.Margin - (footer == null ? 0 : footer.Height);
			Page page = null;
			float y = 0;

			OleDBDataSource ds = (OleDBDataSource) dataSource;
			if (ds != null && detail != null)
			{
				OleDbConnection connection = new OleDbConnection(ds.ConnectionString);
				try
				{
					connection.Open();
					OleDbCommand command = new OleDbCommand(ds.SQL, connection);
					OleDbDataReader reader = command.ExecuteReader();
					while (reader.Read())
					{
						if (page == null || y + detail.Height > footerTop)
						{
							page = NewPage(header, footer, footerTop);
							y = Page.Margin + (header == null ? 0 : header.Height);
						}
						Place(detail, page, y, reader);
						y += detail.Height;
					}
					reader.Close();
				}
				finally
				{
					connection.Close();
				}
			}
			if (page == null)
			{
				NewPage(header, footer, footerTop);
			}
		}

		private Page NewPage(Section header, Section footer, float footerTop)
		{
			Page page = new Page();
			document.Pages.Add(page);
			if (header != null)
			{
				Place(header, page, Page.Margin, null);
			}
			if (footer != null)
			{
				Place(footer, page, footerTop, null);
			}
			return page;
		}

		/// <summary>
		/// Writes the section's controls at its top y; a text box shows its field of the current row.
		/// </summary>
		private static void Place(Section section, Page page, float y, OleDbDataReader row)
		{
			foreach (ReportControl control in section.Controls)
			{
				TextBox textBox = control as TextBox;
				string text = textBox == null ? ((Label) control).Text : (row == null ? "" : Convert.ToString(row[textBox.DataField], CultureInfo.CurrentCulture));
				page.DrawText(text, Page.Margin + control.Left, y + control.Top, control.Width, section.Height - control.Top);
			}
		}

		private Section Find(Type type)
		{
			foreach (Section section in sections)
			{
				if (section.GetType() == type)
				{
					return section;
				}
			}
			return null;
		}

		private static float Inches(XmlElement element, string name)
		{
			string value = element.GetAttribute(name);
			return value.Length == 0 ? 0 : float.Parse(value, CultureInfo.InvariantCulture);
		}
	}

	public class SectionCollection : List<Section>
	{
		public Section this[string name]
		{
			get
			{
				foreach (Section section in this)
				{
					if (section.Name == name)
					{
						return section;
					}
				}
				return null;
			}
		}
	}

	public abstract class Section
	{
		private List<ReportControl> controls = new List<ReportControl>();
		public string Name { get; set; }
		public float Height { get; set; }

		public List<ReportControl> Controls
		{
			get { return controls; }
		}
	}

	public class PageHeader : Section
	{
	}

	public class Detail : Section
	{
	}

	public class PageFooter : Section
	{
	}

	/// <summary>
	/// A control of a section: one line of text at Left, Top (inches from the section's corner),
	/// cut to Width.
	/// </summary>
	public abstract class ReportControl
	{
		public string Name { get; set; }
		public float Left { get; set; }
		public float Top { get; set; }
		public float Width { get; set; }
	}

	public class Label : ReportControl
	{
		public string Text { get; set; }
	}

	/// <summary>
	/// Shows the value of its DataField in the current row.
	/// </summary>
	public class TextBox : ReportControl
	{
		public string DataField { get; set; }
	}
}
