/*
 * Attribute holding a table name and the version it upgrades from; with no AttributeUsage, any
 * target may carry it.
 */
using System;

namespace ASRepository.Migration
{
    public class UpgradeTableAttribute : Attribute
    {
        public UpgradeTableAttribute(string tableName, int fromVersion) 
        {
            TableName = tableName;
            FromVersion = fromVersion;
        }

        public string TableName {get; set;}
        public int FromVersion {get; set;}
    }
}
