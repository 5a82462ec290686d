// Stands in for System.Data.OleDb (the Jet provider), which Mono does not implement: the same
// types hand the work to SQLite through Mono.Data.Sqlite. What the callers rely on from Jet is
// kept: "Provider=...;Data Source=FILE" connection strings (a missing file or one that is not a
// database raises OleDbException), parameters bound by position whether written ? or @name,
// whole numbers that fit coming back as Int32 (COUNT(*) included), and "DELETE * FROM".
// Only the members that the callers use are here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public enum OleDbType
	{
		VarChar = 200,
		VarWChar = 202
	}

	public sealed class OleDbException : DbException
	{
		internal OleDbException(Exception inner) : base(inner.Message, inner)
		{
		}
	}

	public sealed class OleDbConnection : DbConnection
	{
		private string connectionString = string.Empty;
		private SqliteConnection inner = null;

		public OleDbConnection()
		{
		}

		public OleDbConnection(string connectionString)
		{
			this.connectionString = connectionString;
		}

		public override string ConnectionString
		{
			get { return connectionString; }
			set { connectionString = value; }
		}

		/// <summary>
		/// The file named by "Data Source=" in a Jet connection string, with backslashes made
		/// into this system's separator.
		/// </summary>
		internal static string DataSourceFile(string connectionString)
		{
			Match match = Regex.Match(connectionString, @"Data Source\s*=\s*([^;]*)", RegexOptions.IgnoreCase);
			string file = match.Groups[1].Value.Trim().Trim('"');
			return Path.DirectorySeparatorChar == '\\' ? file : file.Replace('\\', Path.DirectorySeparatorChar);
		}

		internal SqliteConnection Inner
		{
			get
			{
				if(inner == null || inner.State != ConnectionState.Open)
				{
					throw new InvalidOperationException("The connection is not open.");
				}
				return inner;
			}
		}

		public override void Open()
		{
			if(State == ConnectionState.Open)
			{
				throw new InvalidOperationException("The connection is already open.");
			}
			inner = new SqliteConnection("Data Source=" + DataSourceFile(connectionString) + ";FailIfMissing=True");
			try
			{
				inner.Open();
			}
			catch(SqliteException exception)
			{
				inner = null;
				throw new OleDbException(exception);
			}
		}

		public override void Close()
		{
			if(inner != null)
			{
				inner.Close();
				inner = null;
			}
		}

		public override ConnectionState State
		{
			get { return inner == null ? ConnectionState.Closed : inner.State; }
		}

		public new OleDbCommand CreateCommand()
		{
			return new OleDbCommand(null, this);
		}

		protected override DbCommand CreateDbCommand()
		{
			return CreateCommand();
		}

		public override string Database { get { return string.Empty; } }
		public override string DataSource { get { return DataSourceFile(connectionString); } }
		public override string ServerVersion { get { return inner == null ? string.Empty : inner.ServerVersion; } }

		public override void ChangeDatabase(string databaseName)
		{
			throw new NotSupportedException();
		}

		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
		{
			throw new NotSupportedException();
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				Close();
			}
			base.Dispose(disposing);
		}
	}

	public sealed class OleDbCommand : DbCommand
	{
		private static readonly Regex namedParameterOrLiteral = new Regex(@"'(?:[^']|'')*'|@\w+");
		private static readonly Regex deleteStar = new Regex(@"^\s*DELETE\s+\*\s+FROM\b", RegexOptions.IgnoreCase);

		private string commandText;
		private OleDbConnection connection;
		private readonly OleDbParameterCollection parameters = new OleDbParameterCollection();

		public OleDbCommand() : this(null, null)
		{
		}

		public OleDbCommand(string commandText) : this(commandText, null)
		{
		}

		public OleDbCommand(string commandText, OleDbConnection connection)
		{
			this.commandText = commandText;
			this.connection = connection;
		}

		public override string CommandText
		{
			get { return commandText; }
			set { commandText = value; }
		}

		public new OleDbConnection Connection
		{
			get { return connection; }
			set { connection = value; }
		}

		protected override DbConnection DbConnection
		{
			get { return connection; }
			set { connection = (OleDbConnection)value; }
		}

		public new OleDbParameterCollection Parameters
		{
			get { return parameters; }
		}

		protected override DbParameterCollection DbParameterCollection
		{
			get { return parameters; }
		}

		protected override DbParameter CreateDbParameter()
		{
			return new OleDbParameter();
		}

		/// <summary>
		/// Makes the SQLite command: every @name becomes a positional ?, and the parameters are
		/// bound in the order they were added, as Jet binds them.
		/// </summary>
		private SqliteCommand CreateInner()
		{
			if(connection == null)
			{
				throw new InvalidOperationException("The command has no connection.");
			}
			string text = namedParameterOrLiteral.Replace(commandText, delegate(Match match)
			{
				return match.Value.StartsWith("@") ? "?" : match.Value;
			});
			text = deleteStar.Replace(text, "DELETE FROM");

			SqliteCommand command = new SqliteCommand(text, connection.Inner);
			foreach(OleDbParameter parameter in parameters)
			{
				command.Parameters.Add(new SqliteParameter { Value = parameter.Value ?? DBNull.Value });
			}
			return command;
		}

		public new OleDbDataReader ExecuteReader()
		{
			return ExecuteReader(CommandBehavior.Default);
		}

		public new OleDbDataReader ExecuteReader(CommandBehavior behavior)
		{
			SqliteCommand command = CreateInner();
			try
			{
				return new OleDbDataReader(command.ExecuteReader(behavior));
			}
			catch(SqliteException exception)
			{
				throw new OleDbException(exception);
			}
		}

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			return ExecuteReader(behavior);
		}

		public override int ExecuteNonQuery()
		{
			using(SqliteCommand command = CreateInner())
			{
				try
				{
					return command.ExecuteNonQuery();
				}
				catch(SqliteException exception)
				{
					throw new OleDbException(exception);
				}
			}
		}

		public override object ExecuteScalar()
		{
			using(SqliteCommand command = CreateInner())
			{
				try
				{
					return OleDbDataReader.AsJetValue(command.ExecuteScalar());
				}
				catch(SqliteException exception)
				{
					throw new OleDbException(exception);
				}
			}
		}

		public override int CommandTimeout { get; set; }
		public override CommandType CommandType { get; set; }
		public override bool DesignTimeVisible { get; set; }
		public override UpdateRowSource UpdatedRowSource { get; set; }
		protected override DbTransaction DbTransaction { get; set; }

		public override void Cancel()
		{
		}

		public override void Prepare()
		{
		}
	}

	public sealed class OleDbParameter : DbParameter
	{
		public OleDbParameter()
		{
		}

		internal OleDbParameter(string name, object value)
		{
			ParameterName = name;
			Value = value;
		}

		public OleDbType OleDbType { get; set; }
		public override DbType DbType { get; set; }
		public override ParameterDirection Direction { get; set; }
		public override bool IsNullable { get; set; }
		public override string ParameterName { get; set; }
		public override int Size { get; set; }
		public override string SourceColumn { get; set; }
		public override bool SourceColumnNullMapping { get; set; }
		public override DataRowVersion SourceVersion { get; set; }
		public override object Value { get; set; }

		public override void ResetDbType()
		{
			DbType = DbType.Object;
		}
	}

	public sealed class OleDbParameterCollection : DbParameterCollection
	{
		private readonly List<OleDbParameter> items = new List<OleDbParameter>();

		public OleDbParameter Add(string name, OleDbType type)
		{
			return Add(name, type, 0);
		}

		public OleDbParameter Add(string name, OleDbType type, int size)
		{
			OleDbParameter parameter = new OleDbParameter(name, null);
			parameter.OleDbType = type;
			parameter.Size = size;
			items.Add(parameter);
			return parameter;
		}

		public OleDbParameter AddWithValue(string name, object value)
		{
			OleDbParameter parameter = new OleDbParameter(name, value);
			items.Add(parameter);
			return parameter;
		}

		public override int Add(object value)
		{
			items.Add((OleDbParameter)value);
			return items.Count - 1;
		}

		public override void AddRange(Array values)
		{
			foreach(object value in values)
			{
				Add(value);
			}
		}

		public override int Count { get { return items.Count; } }
		public override object SyncRoot { get { return items; } }
		public override bool IsFixedSize { get { return false; } }
		public override bool IsReadOnly { get { return false; } }
		public override bool IsSynchronized { get { return false; } }

		public override void Clear()
		{
			items.Clear();
		}

		public override bool Contains(object value)
		{
			return items.Contains(value as OleDbParameter);
		}

		public override bool Contains(string value)
		{
			return IndexOf(value) >= 0;
		}

		public override void CopyTo(Array array, int index)
		{
			((ICollection)items).CopyTo(array, index);
		}

		public override IEnumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}

		protected override DbParameter GetParameter(int index)
		{
			return items[index];
		}

		protected override DbParameter GetParameter(string parameterName)
		{
			return items[IndexOf(parameterName)];
		}

		public override int IndexOf(object value)
		{
			return items.IndexOf(value as OleDbParameter);
		}

		public override int IndexOf(string parameterName)
		{
			return items.FindIndex(delegate(OleDbParameter parameter) { return parameter.ParameterName == parameterName; });
		}

		public override void Insert(int index, object value)
		{
			items.Insert(index, (OleDbParameter)value);
		}

		public override void Remove(object value)
		{
			items.Remove(value as OleDbParameter);
		}

		public override void RemoveAt(int index)
		{
			items.RemoveAt(index);
		}

		public override void RemoveAt(string parameterName)
		{
			items.RemoveAt(IndexOf(parameterName));
		}

		protected override void SetParameter(int index, DbParameter value)
		{
			items[index] = (OleDbParameter)value;
		}

		protected override void SetParameter(string parameterName, DbParameter value)
		{
			items[IndexOf(parameterName)] = (OleDbParameter)value;
		}
	}

	public sealed class OleDbDataReader : DbDataReader
	{
		private readonly SqliteDataReader inner;

		internal OleDbDataReader(SqliteDataReader inner)
		{
			this.inner = inner;
		}

		/// <summary>
		/// SQLite gives whole numbers as Int64; Jet gives Int32 where the value fits.
		/// </summary>
		internal static object AsJetValue(object value)
		{
			if(value is long && (long)value >= int.MinValue && (long)value <= int.MaxValue)
			{
				return (int)(long)value;
			}
			return value;
		}

		public override object GetValue(int ordinal)
		{
			return AsJetValue(inner.GetValue(ordinal));
		}

		public override int GetValues(object[] values)
		{
			int count = Math.Min(values.Length, FieldCount);
			for(int index = 0; index < count; index++)
			{
				values[index] = GetValue(index);
			}
			return count;
		}

		public override object this[int ordinal] { get { return GetValue(ordinal); } }
		public override object this[string name] { get { return GetValue(inner.GetOrdinal(name)); } }
		public override int Depth { get { return inner.Depth; } }
		public override int FieldCount { get { return inner.FieldCount; } }
		public override bool HasRows { get { return inner.HasRows; } }
		public override bool IsClosed { get { return inner.IsClosed; } }
		public override int RecordsAffected { get { return inner.RecordsAffected; } }
		public override void Close() { inner.Close(); }
		public override bool Read() { return inner.Read(); }
		public override bool NextResult() { return inner.NextResult(); }
		public override DataTable GetSchemaTable() { return inner.GetSchemaTable(); }
		public override string GetName(int ordinal) { return inner.GetName(ordinal); }
		public override int GetOrdinal(string name) { return inner.GetOrdinal(name); }
		public override string GetDataTypeName(int ordinal) { return inner.GetDataTypeName(ordinal); }
		public override Type GetFieldType(int ordinal) { return inner.GetFieldType(ordinal); }
		public override bool IsDBNull(int ordinal) { return inner.IsDBNull(ordinal); }
		public override bool GetBoolean(int ordinal) { return inner.GetBoolean(ordinal); }
		public override byte GetByte(int ordinal) { return inner.GetByte(ordinal); }
		public override char GetChar(int ordinal) { return inner.GetChar(ordinal); }
		public override DateTime GetDateTime(int ordinal) { return inner.GetDateTime(ordinal); }
		public override decimal GetDecimal(int ordinal) { return inner.GetDecimal(ordinal); }
		public override double GetDouble(int ordinal) { return inner.GetDouble(ordinal); }
		public override float GetFloat(int ordinal) { return inner.GetFloat(ordinal); }
		public override Guid GetGuid(int ordinal) { return inner.GetGuid(ordinal); }
		public override short GetInt16(int ordinal) { return inner.GetInt16(ordinal); }
		public override int GetInt32(int ordinal) { return inner.GetInt32(ordinal); }
		public override long GetInt64(int ordinal) { return inner.GetInt64(ordinal); }
		public override string GetString(int ordinal) { return inner.GetString(ordinal); }
		public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }

		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
		{
			return inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
		}

		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
		{
			return inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
		}
	}

	public sealed class OleDbDataAdapter : DbDataAdapter
	{
		internal EventHandler<RowUpdatingEventArgs> RowUpdating;

		public OleDbDataAdapter(OleDbCommand selectCommand)
		{
			SelectCommand = selectCommand;
		}

		public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
		{
			SelectCommand = new OleDbCommand(selectCommandText, selectConnection);
		}

		public new OleDbCommand SelectCommand
		{
			get { return (OleDbCommand)base.SelectCommand; }
			set { base.SelectCommand = value; }
		}

		protected override void OnRowUpdating(RowUpdatingEventArgs value)
		{
			if(RowUpdating != null)
			{
				RowUpdating(this, value);
			}
		}
	}

	/// <summary>
	/// Makes the INSERT, UPDATE and DELETE commands of an adapter from its SELECT; rows are found
	/// by their primary key.
	/// </summary>
	public sealed class OleDbCommandBuilder : DbCommandBuilder
	{
		public OleDbCommandBuilder(OleDbDataAdapter adapter)
		{
			QuotePrefix = "[";
			QuoteSuffix = "]";
			ConflictOption = ConflictOption.OverwriteChanges;
			DataAdapter = adapter;
		}

		protected override void ApplyParameterInfo(DbParameter parameter, DataRow row, StatementType statementType, bool whereClause)
		{
		}

		protected override string GetParameterName(int parameterOrdinal)
		{
			return "@p" + parameterOrdinal;
		}

		protected override string GetParameterName(string parameterName)
		{
			return "@" + parameterName;
		}

		protected override string GetParameterPlaceholder(int parameterOrdinal)
		{
			return "?";
		}

		private void OnRowUpdating(object sender, RowUpdatingEventArgs e)
		{
			RowUpdatingHandler(e);
		}

		protected override void SetRowUpdatingHandler(DbDataAdapter adapter)
		{
			OleDbDataAdapter oleDbAdapter = (OleDbDataAdapter)adapter;
			// Called with the old adapter while it is still attached, then with the new one
			// before it is.
			if(adapter == DataAdapter)
			{
				oleDbAdapter.RowUpdating -= OnRowUpdating;
			}
			else
			{
				oleDbAdapter.RowUpdating += OnRowUpdating;
			}
		}
	}
}
