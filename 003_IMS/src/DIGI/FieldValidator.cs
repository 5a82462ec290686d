using System;
using System.Globalization;

namespace DIGI
{
	/// <summary>
	/// Checks that an imported text value fits its PartTable column: false when it does not,
	/// never an exception. Numbers and dates are read in the invariant culture, the parts
	/// table's locale, in which the row converts them.
	/// </summary>
	public static class FieldValidator
	{
		public static bool ValidateStringLength(string field, int maxLength)
		{
			return field.Length <= maxLength;
		}

		public static bool ValidateDate(string field)
		{
			DateTime value;
			return DateTime.TryParse(field, CultureInfo.InvariantCulture, DateTimeStyles.None, out value);
		}

		/// <summary>
		/// A whole number that fits a Long Integer column (32 bits).
		/// </summary>
		public static bool ValidateLong(string field)
		{
			int value;
			return int.TryParse(field, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
		}

		public static bool ValidateDouble(string field)
		{
			double value;
			return double.TryParse(field, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value);
		}

		public static bool ValidateFloat(string field)
		{
			float value;
			return float.TryParse(field, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value);
		}
	}
}
