using System;
using System.Reflection;

namespace IMS.Tests
{
	/// <summary>
	/// Reaches the forms' private controls and handlers, the way a user's clicks reach them.
	/// </summary>
	public static class PrivateMembers
	{
		public static object Get(object target, string field)
		{
			return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
		}

		public static void Set(object target, string field, object value)
		{
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
		}

		/// <summary>Calls a private method, such as the handler a click calls.</summary>
		public static object Call(object target, string method, params object[] args)
		{
			return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
		}

		public static void Click(object target, string handler)
		{
			Call(target, handler, target, EventArgs.Empty);
		}
	}
}
