/*
 * Describes one database column (name, type names, constraints and current value) and renders it
 * as an SQL column definition. The constructor sets defaults and fills a lookup from CLR type
 * names to DbType, which GetDbTypeFromDataType reads using DataType. GetFormatedString asks the
 * given IDatabase for the SQL type text and adds the name and constraint clauses around it.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace ASRepository
{
    public class ColumnInfo
    {
        /// <summary>
        /// Keys are Type.ToString() full names such as "System.Int32" or "System.Byte[]". Each
        /// instance builds its own copy.
        /// </summary>
        private Dictionary<string, DbType> typeMap = new Dictionary<string, DbType>();
        
        public ColumnInfo()
        {
            Name = "";
            DataType = "";
            SqlDataType = "";
            AllowNull = true;
            MaxLength = 255;
            AutoIncrement = false;
            Unique = false;
            IsKey = false;
            Default = null;
            Value = null;
            // Must run here, or GetDbTypeFromDataType would search an empty map.
            InitTypeMap();
        }

        private void InitTypeMap()
        {
            // CLI native type to DbType mapping
            typeMap[typeof(byte).ToString()] = DbType.Byte;
            typeMap[typeof(sbyte).ToString()] = DbType.SByte;
            typeMap[typeof(short).ToString()] = DbType.Int16;
            typeMap[typeof(ushort).ToString()] = DbType.UInt16;
            typeMap[typeof(int).ToString()] = DbType.Int32;
            typeMap[typeof(uint).ToString()] = DbType.UInt32;
            typeMap[typeof(long).ToString()] = DbType.Int64;
            typeMap[typeof(ulong).ToString()] = DbType.UInt64;
            typeMap[typeof(float).ToString()] = DbType.Single;
            typeMap[typeof(double).ToString()] = DbType.Double;
            typeMap[typeof(decimal).ToString()] = DbType.Decimal;
            typeMap[typeof(bool).ToString()] = DbType.Boolean;
            typeMap[typeof(string).ToString()] = DbType.String;
            typeMap[typeof(char).ToString()] = DbType.StringFixedLength;
            typeMap[typeof(Guid).ToString()] = DbType.Guid;
            typeMap[typeof(DateTime).ToString()] = DbType.DateTime;
            typeMap[typeof(DateTimeOffset).ToString()] = DbType.DateTimeOffset;
            typeMap[typeof(byte[]).ToString()] = DbType.Binary;
        }

        public string Name { get; set; }
        /// <summary>
        /// Must hold a full CLR type name such as "System.String" to be found in typeMap. Short
        /// names like "int" are not keys.
        /// </summary>
        public string DataType { get; set; }
        public string SqlDataType { get; set; }
        public bool AllowNull { get; set; }
        public int MaxLength { get; set; }
        public bool AutoIncrement { get; set; }
        public string Default { get; set; }
        public bool Unique { get; set; }
        public bool IsKey { get; set; }
        public object Value { get; set; }

        public DbType GetDbTypeFromDataType()
        {
            // The indexer throws KeyNotFoundException for any DataType not in the map, including
            // the empty default.
            return this.typeMap[DataType];
        }

        public string GetFormatedString(IDatabase db)
        {
            // Default is inserted as is, so "0" gives " DEFAULT(0)".
            string defaultstr = string.Format(" DEFAULT({0})", Default);
            string typename = db.GetSQLTypeFromColumnInfo(this);
            // Example: Name "Id", type "int", AutoIncrement true, AllowNull false gives "[Id] int
            // IDENTITY(0,1)  NOT NULL", an identity starting at 0 with step 1.
            string format = "[{0}] {1}{2}{3}{4}{5}";
            return string.Format(format, this.Name, typename,
                AutoIncrement ? " IDENTITY(0,1) " : "",
                AllowNull ? "" : " NOT NULL",
                Unique ? " UNIQUE" : "",
                Default != null ? defaultstr : ""); 
        }
    }
}
