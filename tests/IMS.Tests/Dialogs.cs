using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace IMS.Tests
{
	/// <summary>
	/// Answers the modal dialogs (message boxes, file dialogs, the program's own forms) that the
	/// code under test shows, in the order they appear, the way a user would. Must be started on
	/// the thread that shows them; Seen lists each answered dialog as "caption: message".
	/// </summary>
	public class Dialogs : IDisposable
	{
		private readonly Queue<Action<Form>> answers;
		private readonly HashSet<Form> answered = new HashSet<Form>();
		private readonly Timer timer = new Timer();
		public readonly List<string> Seen = new List<string>();

		public Dialogs(params Action<Form>[] answers)
		{
			this.answers = new Queue<Action<Form>>(answers);
			timer.Interval = 100;
			timer.Tick += delegate { AnswerNext(); };
			timer.Start();
		}

		private void AnswerNext()
		{
			foreach (Form form in new List<Form>(ListOpenForms()))
			{
				if (!form.Modal || !form.Visible || answered.Contains(form))
				{
					continue;
				}
				answered.Add(form);
				FieldInfo message = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
				Seen.Add(form.Text + ": " + (message == null ? "" : message.GetValue(form)));
				if (answers.Count == 0)
				{
					throw new InvalidOperationException("Unexpected dialog " + Seen[Seen.Count - 1]);
				}
				answers.Dequeue()(form);
				return;
			}
		}

		private static IEnumerable<Form> ListOpenForms()
		{
			foreach (Form form in Application.OpenForms)
			{
				yield return form;
			}
		}

		public void Dispose()
		{
			timer.Stop();
			timer.Dispose();
		}

		public static Action<Form> Click(string buttonText)
		{
			return delegate(Form form) { FindButton(form, buttonText).PerformClick(); };
		}

		/// <summary>
		/// Types the path into a file dialog, picks the file type (1-based, 0 keeps it) and
		/// presses its Open or Save button.
		/// </summary>
		public static Action<Form> ChooseFile(string path, int filterIndex)
		{
			return delegate(Form form)
			{
				foreach (Control control in form.Controls)
				{
					ComboBox box = control as ComboBox;
					if (box == null || box.GetType() != typeof(ComboBox))
					{
						continue;
					}
					// The file type list is a drop-down list; the file name box is editable.
					if (box.DropDownStyle != ComboBoxStyle.DropDownList)
					{
						box.Text = path;
					}
					else if (filterIndex > 0)
					{
						box.SelectedIndex = filterIndex - 1;
					}
				}
				Button accept = FindButton(form, "Open") ?? FindButton(form, "Save");
				accept.PerformClick();
			};
		}

		private static Button FindButton(Control parent, string text)
		{
			foreach (Control control in parent.Controls)
			{
				Button button = control as Button ?? FindButton(control, text);
				if (button != null && button.Text.Replace("&", "") == text)
				{
					return button;
				}
			}
			return null;
		}
	}
}
