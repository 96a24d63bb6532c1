// Stand-in for the SQLite wrapper plug-in (SqliteDatabase, DataTable, DataRow): runs the given SQL through Microsoft.Data.Sqlite and maps rows onto public fields by column name.
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Data.Sqlite;

public class DataRow : Dictionary<string, object>
{
    public new object this[string column]
    {
        get { object value; return TryGetValue(column, out value) ? value : null; }
        set { base[column] = value; }
    }
}

public class DataTable
{
    public List<string> Columns = new List<string>();
    public List<DataRow> Rows = new List<DataRow>();
}

public class SqliteDatabase
{
    readonly string m_Path;
    SqliteConnection m_Connection;

    public SqliteDatabase(string path)
    {
        m_Path = path;
    }

    public void Open()
    {
        if (m_Connection != null) return;
        m_Connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = m_Path, Pooling = false }.ToString());
        m_Connection.Open();
    }

    public void Close()
    {
        if (m_Connection == null) return;
        m_Connection.Dispose();
        m_Connection = null;
    }

    SqliteCommand Command(string query)
    {
        if (m_Connection == null) throw new InvalidOperationException("SQLite database is not open: " + m_Path);
        SqliteCommand command = m_Connection.CreateCommand();
        command.CommandText = query;
        return command;
    }

    public void ExecuteNonQuery(string query)
    {
        using (SqliteCommand command = Command(query)) command.ExecuteNonQuery();
    }

    public DataTable ExecuteQuery(string query)
    {
        DataTable table = new DataTable();
        using (SqliteCommand command = Command(query))
        using (SqliteDataReader reader = command.ExecuteReader())
        {
            for (int i = 0; i < reader.FieldCount; i++) table.Columns.Add(reader.GetName(i));
            while (reader.Read())
            {
                DataRow row = new DataRow();
                for (int i = 0; i < reader.FieldCount; i++) row[reader.GetName(i)] = ReadValue(reader, i);
                table.Rows.Add(row);
            }
        }
        return table;
    }

    // The first row as an object of the given type, or null when there is none.
    public object ExecuteQueryObject(string query, Type type, string table)
    {
        using (SqliteResult result = ExecuteResultQuery(query, type, table)) return result.Next();
    }

    public T ExecuteQueryObject<T>(string query, string table) where T : class
    {
        return ExecuteQueryObject(query, typeof(T), table) as T;
    }

    public object[] ExecuteQueryArray(string query, Type type, string table)
    {
        List<object> rows = new List<object>();
        using (SqliteResult result = ExecuteResultQuery(query, type, table))
        {
            object row;
            while ((row = result.Next()) != null) rows.Add(row);
        }
        return rows.ToArray();
    }

    public SqliteResult ExecuteResultQuery(string query, Type type, string table)
    {
        SqliteCommand command = Command(query);
        return new SqliteResult(command, command.ExecuteReader(), type);
    }

    // Integers come back as int when they fit (as the plug-in reads them), otherwise as long.
    static object ReadValue(SqliteDataReader reader, int i)
    {
        if (reader.IsDBNull(i)) return null;
        object value = reader.GetValue(i);
        if (value is long)
        {
            long l = (long)value;
            if (l >= int.MinValue && l <= int.MaxValue) return (int)l;
        }
        return value;
    }

    // Reads rows one by one into new objects of its type; Finalizes ends the query.
    public class SqliteResult : IDisposable
    {
        readonly SqliteCommand m_Command;
        readonly SqliteDataReader m_Reader;
        readonly Type m_Type;
        readonly FieldInfo[] m_Fields;

        internal SqliteResult(SqliteCommand command, SqliteDataReader reader, Type type)
        {
            m_Command = command;
            m_Reader = reader;
            m_Type = type;
            m_Fields = new FieldInfo[reader.FieldCount];
            for (int i = 0; i < m_Fields.Length; i++)
                m_Fields[i] = type.GetField(reader.GetName(i), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
        }

        public object Next()
        {
            if (m_Reader.IsClosed || !m_Reader.Read()) return null;
            object item = Activator.CreateInstance(m_Type);
            for (int i = 0; i < m_Fields.Length; i++)
            {
                FieldInfo field = m_Fields[i];
                object value = ReadValue(m_Reader, i);
                if (field != null && value != null) field.SetValue(item, Convert(value, field.FieldType));
            }
            return item;
        }

        public T Next<T>() where T : class
        {
            return Next() as T;
        }

        public void Finalizes()
        {
            m_Reader.Dispose();
            m_Command.Dispose();
        }

        void IDisposable.Dispose() { Finalizes(); }

        static object Convert(object value, Type type)
        {
            if (type.IsInstanceOfType(value)) return value;
            Type target = type.IsEnum ? Enum.GetUnderlyingType(type) : type;
            object converted;
            if (value is int || value is long)
            {
                long l = System.Convert.ToInt64(value);
                switch (Type.GetTypeCode(target))
                {
                    case TypeCode.Byte: converted = unchecked((byte)l); break;
                    case TypeCode.SByte: converted = unchecked((sbyte)l); break;
                    case TypeCode.Int16: converted = unchecked((short)l); break;
                    case TypeCode.UInt16: converted = unchecked((ushort)l); break;
                    case TypeCode.Int32: converted = unchecked((int)l); break;
                    case TypeCode.UInt32: converted = unchecked((uint)l); break;
                    case TypeCode.UInt64: converted = unchecked((ulong)l); break;
                    case TypeCode.Boolean: converted = l != 0; break;
                    default: converted = System.Convert.ChangeType(value, target); break;
                }
            }
            else converted = System.Convert.ChangeType(value, target);
            return type.IsEnum ? Enum.ToObject(type, converted) : converted;
        }
    }
}
