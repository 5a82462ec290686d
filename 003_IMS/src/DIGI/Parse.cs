using System;

namespace DIGI
{
	/// <summary>
	/// Reads an indicator command: its action character, then fields written as the
	/// one-character identifier and the value, each ended by a carriage return (the last one may
	/// end with the command instead).
	/// </summary>
	public static class Parse
	{
		/// <summary>
		/// The command's first character, ' ' when there is none.
		/// </summary>
		public static char GetAction(string command)
		{
			return (command.Length > 0) ? command[0] : ' ';
		}

		/// <summary>
		/// The value of the first field with the identifier, "" when there is none.
		/// </summary>
		public static string GetField(string command, char id)
		{
			if (command.Length == 0)
				return String.Empty;

			foreach (string field in command.Substring(1).Split('\r'))
			{
				if ((field.Length > 0) && (field[0] == id))
					return field.Substring(1);
			}

			return String.Empty;
		}
	}
}
