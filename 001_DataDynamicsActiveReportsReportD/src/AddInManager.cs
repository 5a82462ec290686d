using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace DataDynamics.ActiveReports.ReportDesigner
{
	/// <summary>
	/// A report that an assembly in the program's folder offers.
	/// </summary>
	public class AddIn
	{
		private string name;
		private string icon;
		private string location;

		public AddIn(string name, string icon, string location)
		{
			this.name = name;
			this.icon = icon;
			this.location = location;
		}

		public string Name
		{
			get { return name; }
		}

		/// <summary>
		/// The icon file named like the assembly beside it, or "" when there is none.
		/// </summary>
		public string Icon
		{
			get { return icon; }
		}

		/// <summary>
		/// The assembly's path and the report's type name, joined by '|'.
		/// </summary>
		public string Location
		{
			get { return location; }
		}
	}

	/// <summary>
	/// Finds and creates add-ins: the public, concrete ActiveReport subclasses with a
	/// parameterless constructor in the .dll and .exe files of a folder.
	/// </summary>
	public class AddInManager
	{
		public AddIn[] GetAddIns(string folder)
		{
			List<AddIn> addIns = new List<AddIn>();
			List<string> files = new List<string>(Directory.GetFiles(folder, "*.dll"));
			files.AddRange(Directory.GetFiles(folder, "*.exe"));
			foreach (string file in files)
			{
				Type[] types;
				try
				{
					types = Assembly.LoadFrom(file).GetTypes();
				}
				catch (Exception)
				{
					// Not an assembly, or one whose references cannot be loaded: it offers nothing.
					continue;
				}
				foreach (Type type in types)
				{
					if (type.IsPublic && !type.IsAbstract && type.IsSubclassOf(typeof(ActiveReport)) && type.GetConstructor(Type.EmptyTypes) != null)
					{
						string icon = Path.ChangeExtension(file, ".ico");
						addIns.Add(new AddIn(type.Name, File.Exists(icon) ? icon : "", file + "|" + type.FullName));
					}
				}
			}
			return addIns.ToArray();
		}

		/// <summary>
		/// Creates the add-in's report for the form to open; the constructor's errors come back
		/// wrapped, as the Open dialog expects.
		/// </summary>
		public ActiveReport RunAddIn(string location, DiamondReportsForm form)
		{
			int split = location.LastIndexOf('|');
			return (ActiveReport) Assembly.LoadFrom(location.Substring(0, split)).CreateInstance(location.Substring(split + 1));
		}
	}
}
