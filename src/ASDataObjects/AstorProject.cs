/*
 * Declares project entities that chain a model selection through its applications and extracts to
 * reports built from templates, plus report categories with their types. Each link is a nullable
 * int beside a virtual reference, with a virtual collection at the other end. Keys are assigned by
 * the application, and collections stay null until assigned.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ASDataObjects.AstorProject
{
    /// <summary>
    /// An extract may point to one selection application and one update-info row, and it lists the
    /// reports made from it.
    /// </summary>
    public class ModelExtract
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? SelectionApplication { get; set; }
        public int? UpdateInfo { get; set; }
        public virtual ModelExtractUpdateInfo ModelExtractUpdateInfo { get; set; }
        public virtual ModelSelectionApplication ModelSelectionApplication { get; set; }
        public virtual ICollection<Report> Reports { get; set; }
    }

    public class ModelExtractUpdateInfo
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public virtual ICollection<ModelExtract> ModelExtracts { get; set; }
    }

    public class ModelSelection
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public virtual ICollection<ModelSelectionApplication> ModelSelectionApplications { get; set; }
    }

    /// <summary>
    /// Sits between a selection and its extracts; Selection is nullable and mirrors
    /// ModelSelection.ModelSelectionApplications.
    /// </summary>
    public class ModelSelectionApplication
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? Selection { get; set; }
        public virtual ModelSelection ModelSelection { get; set; }
        public virtual ICollection<ModelExtract> ModelExtracts { get; set; }
    }

    /// <summary>
    /// ModelExtract and ReportTemplate are the int properties, so the navigations take the names
    /// ModelExtract1 and ReportTemplate1. Both ints are nullable.
    /// </summary>
    public class Report
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? ModelExtract { get; set; }
        public int? ReportTemplate { get; set; }
        public virtual ModelExtract ModelExtract1 { get; set; }
        public virtual ReportTemplate ReportTemplate1 { get; set; }
    }

    public class ReportCategory
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public virtual ICollection<ReportType> ReportTypes { get; set; }
    }

    public class ReportTemplate
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public virtual ICollection<Report> Reports { get; set; }
    }

    /// <summary>
    /// Category is nullable and sits beside ReportCategory, whose ReportTypes collection is the
    /// other end.
    /// </summary>
    public class ReportType
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
        public int? Category { get; set; }
        public virtual ReportCategory ReportCategory { get; set; }
    }

    public class XmlData
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Key { get; set; }
    }
}
