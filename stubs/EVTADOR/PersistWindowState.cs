// Stands in for the EVTADOR library's PersistWindowState. It keeps the parent form's position,
// size and window state under Registry.CurrentUser\RegistryPath (Mono keeps that registry in
// files under the user's home): restored when the form loads, saved when it closes.
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace EVTADOR.Application
{
	public class PersistWindowState : IDisposable
	{
		private Form parent;
		private string registryPath;

		public Form Parent
		{
			get { return parent; }
			set
			{
				Unhook();
				parent = value;
				if (parent != null)
				{
					parent.Load += new EventHandler(OnLoad);
					parent.FormClosing += new FormClosingEventHandler(OnClosing);
				}
			}
		}

		public string RegistryPath
		{
			get { return registryPath; }
			set { registryPath = value; }
		}

		private void OnLoad(object sender, EventArgs e)
		{
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(registryPath))
			{
				if (key == null || key.GetValue("Width") == null)
					return;
				parent.StartPosition = FormStartPosition.Manual;
				parent.Bounds = new Rectangle((int)key.GetValue("Left"), (int)key.GetValue("Top"),
					(int)key.GetValue("Width"), (int)key.GetValue("Height"));
				FormWindowState state = (FormWindowState)(int)key.GetValue("WindowState", 0);
				// A window is never brought back minimized.
				if (state == FormWindowState.Maximized)
					parent.WindowState = state;
			}
		}

		private void OnClosing(object sender, FormClosingEventArgs e)
		{
			Rectangle bounds = parent.WindowState == FormWindowState.Normal ? parent.Bounds : parent.RestoreBounds;
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(registryPath))
			{
				key.SetValue("Left", bounds.Left);
				key.SetValue("Top", bounds.Top);
				key.SetValue("Width", bounds.Width);
				key.SetValue("Height", bounds.Height);
				key.SetValue("WindowState", (int)parent.WindowState);
			}
		}

		private void Unhook()
		{
			if (parent == null)
				return;
			parent.Load -= new EventHandler(OnLoad);
			parent.FormClosing -= new FormClosingEventHandler(OnClosing);
		}

		public void Dispose()
		{
			Unhook();
			parent = null;
		}
	}
}
