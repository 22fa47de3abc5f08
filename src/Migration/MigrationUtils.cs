/*
 * Schema-change helpers bound to the one eDatabase chosen at construction. Each public method gets
 * an IDatabase from the factory, opens its own connection, makes its change and closes the
 * connection, so no connection is shared between calls. Changes that reorder columns or clear
 * autoincrement rebuild the table from a column list with CreateNewTableFrom. Column values are
 * filled by parameterized UPDATE statements. UpdateVersion writes rows in the DbVersion table with
 * an update-then-insert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.Common;
using System.Data;

namespace ASRepository.Migration
{
    public class MigrationUtils
    {
        /// <summary>
        /// Sets which database every method below connects to.
        /// </summary>
        private eDatabase DB { get; set; }

        public MigrationUtils(eDatabase db) 
        {
            DB = db;
        }

        /// <summary>
        /// Returns false and changes nothing when a column with that name already exists. With
        /// index -1 the column is appended by ALTER TABLE ADD. Any other index rebuilds the table
        /// with the column placed at that position: for example, index 2 on [Id, Name, Kind] gives
        /// [Id, Name, new, Kind]. An index below -1 appends, and an index past the column count
        /// makes List.Insert throw.
        /// </summary>
        public bool AddColumn(string table, ColumnInfo info, int index = -1)
        {            
            bool added = true;
            IDatabase db = DatabaseFactory.CreateDatabase();
            using (DbConnection connection = db.CreateConnection(DB))
            {
                connection.Open();
                List<ColumnInfo> cols =  DatabaseAccess.GetTableColumnsInfo(db, connection, table).ToList();                
                List<string> colNames = cols.Select(c => c.Name).ToList();
                // The name check is case-sensitive, because List<string>.Contains uses ordinal
                // string equality.
                if (colNames.Contains(info.Name))
                {
                    added = false;
                }
                else
                {
                    if (index == -1)
                    {
                        DbCommandBuilder builder = db.CreateCommandBuilder();

                        // does not use parameters because the columnt type is passed as string. Should not be a problem
                        // because the values comes from an enum class.
                        string strSql = string.Format("ALTER TABLE {0} ADD {1}",
                                                        builder.QuoteIdentifier(table),
                                                        info.GetFormatedString(db));

                        using (DbCommand dbCommand = connection.CreateCommand())
                        {
                            dbCommand.CommandType = CommandType.Text;
                            dbCommand.CommandText = strSql;
                            dbCommand.ExecuteNonQuery();
                        }
                    }
                    else
                    {
                        if (index > -1)
                        {
                            cols.Insert(index, info);
                        }
                        else
                        {
                            cols.Add(info);
                        }
                        db.CreateNewTableFrom(connection, table, cols, null);
                    }

                    // No keys are passed, so when info.Value is not null every existing row
                    // receives that value. When info.Value is null this call does nothing.
                    UpdateColumn(db, connection, table, info);
                }

                connection.Close();
            }
            return added;
        }

        public void RemoveColumn(string table, string column)
        {
            IDatabase db = DatabaseFactory.CreateDatabase();
            using (DbConnection connection = db.CreateConnection(DB))
            {
                connection.Open();
                db.RemoveColumn(connection, table, column);
                connection.Close();

            }
        }

        public void RenameTable(string table, string newName)
        {
            IDatabase db = DatabaseFactory.CreateDatabase();
            using (DbConnection connection = db.CreateConnection(DB))
            {
                connection.Open();
                db.RenameTable(connection, table, newName);
                connection.Close();

            }
        }

        public void RenameColumn(string table, string column, string newName)
        {
            IDatabase db = DatabaseFactory.CreateDatabase();
            using (DbConnection connection = db.CreateConnection(DB))
            {
                connection.Open();
                db.RenameColumn(connection, table, column, newName);
                connection.Close();

            }

        }

        public void ModifyColumn(string table, string column, ColumnInfo ci)
        {
            IDatabase db = DatabaseFactory.CreateDatabase();
            using (DbConnection connection = db.CreateConnection(DB))
            {
                connection.Open();
                db.ModifyColumn (connection, table, column, ci);
                connection.Close();

            }

        }

        public void DropTable(string table)
        {
            IDatabase db = DatabaseFactory.CreateDatabase();
            using (DbConnection connection = db.CreateConnection(DB))
            {
                connection.Open();
                DatabaseAccess.DropTable(db, connection, table);
                connection.Close();
            }
        }
        /// <summary>
        /// Column definitions come from GetFormatedString. When requested, the primary keys are the
        /// names of the columns marked IsKey; otherwise an empty key list is passed.
        /// </summary>
        public void CreateTable (string table, IEnumerable<ColumnInfo> columnsInfo, bool createPkConstraints = false)
        {
            IDatabase db = DatabaseFactory.CreateDatabase();
            using (DbConnection connection = db.CreateConnection(DB))
            {
                connection.Open();

                IEnumerable<string> cols = columnsInfo.Select(c => c.GetFormatedString(db));
                IEnumerable<string> primaryKeys = new List<string>();
                /* This feature is creating the primary keys and constraints within the SQL statement, but
                 * this gives problems with automatically generated identity keys on access and autoincrement
                 * on sqlite. So TableBuilder may be right in creating the keys apart
                 */
                if (createPkConstraints)
                {
                    primaryKeys = columnsInfo.Where(c => c.IsKey).Select(c => c.Name);
                }

                db.CreateTable(connection, table, cols, primaryKeys.ToList());

                connection.Close();
            }
        }

        /// <summary>
        /// For each entry, the row for that table name is updated first. When no row is affected,
        /// the same command and parameters are reused for an INSERT. For example, {SetBolts: 1}
        /// with no SetBolts row inserts (SetBolts, 1).
        /// </summary>
        public void UpdateVersion(Dictionary<string, int> mapTableVer)
        {
            IDatabase db = DatabaseFactory.CreateDatabase();

            using (DbConnection connection = db.CreateConnection(DB))
            {
                connection.Open();
                DbCommandBuilder builder = db.CreateCommandBuilder();

                foreach (KeyValuePair<string, int> kv in mapTableVer)
                {
                    using (DbCommand dbCommand = connection.CreateCommand())
                    {
                        string strSql = string.Format("UPDATE {0} SET [Version] = @Version WHERE [TableName] = @TableName", builder.QuoteIdentifier(DatabaseVersion.TableName));

                        DbParameter tableNameParam = dbCommand.CreateParameter();
                        tableNameParam.ParameterName = "@TableName";
                        tableNameParam.DbType = DbType.String;
                        tableNameParam.Value = kv.Key;


                        DbParameter versionParam = dbCommand.CreateParameter();
                        versionParam.ParameterName = "@Version";
                        versionParam.DbType = DbType.Int32;
                        versionParam.Value = kv.Value;

                        dbCommand.Parameters.Add(tableNameParam);
                        dbCommand.Parameters.Add(versionParam);

                        dbCommand.CommandType = CommandType.Text;
                        dbCommand.CommandText = strSql;


                        if (dbCommand.ExecuteNonQuery() == 0)
                        {
                            // insert 
                            string strInsertSql = string.Format("INSERT INTO {0}(TableName, Version) VALUES(@TableName, @Version)", builder.QuoteIdentifier(DatabaseVersion.TableName));
                            dbCommand.CommandText = strInsertSql;
                            dbCommand.ExecuteNonQuery();
                        }
                    }
                }

                connection.Close();
            }
        }

        /// <summary>
        /// Renames the table to its name plus "_backup" and returns that name. After this call the
        /// original name no longer exists in the database.
        /// </summary>
        private string CreateBackupTable(IDatabase db, DbConnection connection, string table)
        {
            string backupTableName = table + "_backup";

            db.RenameTable(connection, table, backupTableName);
            
            return backupTableName;
        }

        /// <summary>
        /// Opens a connection and delegates to the overload below. keys limits which rows are
        /// changed. The using block disposes the connection.
        /// </summary>
        public void UpdateColumn(string table, ColumnInfo ci, List<ColumnInfo> keys= null)
        {
            IDatabase db = DatabaseFactory.CreateDatabase();
            using (DbConnection connection = db.CreateConnection(DB))
            {
                connection.Open();
                UpdateColumn(db,connection, table, ci, keys);
            }
        }

        private void UpdateColumn(IDatabase db, DbConnection connection, string table, ColumnInfo ci, List<ColumnInfo> keys = null)
        {
            if (ci.Value != null)
            {

                DbCommandBuilder cmdBuilder = db.CreateCommandBuilder();
                StringBuilder sb = new StringBuilder();

                sb.AppendFormat("UPDATE {0} SET {1} = @ColValue", cmdBuilder.QuoteIdentifier(table), cmdBuilder.QuoteIdentifier(ci.Name));

                using (DbCommand dbCommand = connection.CreateCommand())
                {
                    DbParameter param = dbCommand.CreateParameter();
                    param.ParameterName = "@ColValue";
                    param.Value = ci.Value;
                    param.DbType = ci.GetDbTypeFromDataType();

                    dbCommand.Parameters.Add(param);
                    if (keys != null && keys.Count > 0)
                    {
                        sb.Append(" WHERE ");
                        foreach (ColumnInfo key in keys)
                        {
                            DbParameter par = dbCommand.CreateParameter();
                            // @ColValue is already in Parameters, so the first key is numbered
                            // @Key1 and each later key gets the next number.
                            par.ParameterName = "@Key" + dbCommand.Parameters.Count;
                            par.DbType = key.GetDbTypeFromDataType();
                            par.Value = key.Value;
                            dbCommand.Parameters.Add(par);
                            sb.AppendFormat("{0}={1} AND ", cmdBuilder.QuoteIdentifier(key.Name), par.ParameterName);
                        }
                        // Removes the trailing " AND " (five characters) left by the last key.
                        sb.Remove(sb.Length - 5, 5);
                    }
                    dbCommand.CommandType = CommandType.Text;
                    dbCommand.CommandText = sb.ToString();
                    dbCommand.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// index is the column's position in the list returned by GetTableColumnsInfo, and the
        /// default is the first column. The table is rebuilt with AutoIncrement cleared on that
        /// column. An index out of range makes the list access throw.
        /// </summary>
        public void RemoveAutoIncrementFromPrimaryKeyColumn(string table, int index=0)
        {
            IDatabase db = DatabaseFactory.CreateDatabase();
            using (DbConnection connection = db.CreateConnection(DB))
            {
                connection.Open();
                List<ColumnInfo> cols =  DatabaseAccess.GetTableColumnsInfo(db, connection, table).ToList();                

                cols[index].AutoIncrement = false;
                db.CreateNewTableFrom(connection, table, cols, null);
                connection.Close();

            }
        }

        /// <summary>
        /// Names are returned in the order given by GetTableColumnsInfo.
        /// </summary>
        public List<string> GetTableColumnNames(string table)
        {
            List<string> columns;
            IDatabase db = DatabaseFactory.CreateDatabase();
            using (DbConnection connection = db.CreateConnection(DB))
            {
                connection.Open();
                columns = DatabaseAccess.GetTableColumnsInfo(db, connection, table).Select(c => c.Name).ToList();
            }
            
            return columns;
        }
    }
}
