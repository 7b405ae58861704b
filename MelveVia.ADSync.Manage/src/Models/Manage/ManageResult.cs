namespace MelveVia.ADSync.Manage.Models.Manage
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Class defines the format of a Manage CLM API result
    /// </summary>
    [Serializable()]
    public class ManageResult
    {
        /// <summary>
        /// Instantiates new classs instance of <see cref="ManageResult"/>
        /// </summary>
        public ManageResult()
        {
        }

        /// <summary>
        /// Gets or sets the return code of the result
        /// </summary>
        [System.Xml.Serialization.XmlElement("code")]
        public int Code { get; set; }

        /// <summary>
        /// Gets or sets the details of the result
        /// </summary>
        [System.Xml.Serialization.XmlElement("detail")]
        public string Detail { get; set; }

        /// <summary>
        /// Gets or sets the message of the result
        /// </summary>
        [System.Xml.Serialization.XmlElement("message")]
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets the name value pairs of the result
        /// </summary>
        [System.Xml.Serialization.XmlArray("nameValues")]
        [System.Xml.Serialization.XmlArrayItem("pair")]
        public List<ManageNameValuePair> NameValues { get; set; }

        /// <summary>
        /// Gets or sets groups
        /// </summary>
        [System.Xml.Serialization.XmlElement("group")]
        public List<ManageGroup> Groups { get; set; } = new List<ManageGroup>();

        /// <summary>
        /// Gets or sets members
        /// </summary>
        [System.Xml.Serialization.XmlElement("member")]
        public List<ManageMember> Members { get; set; } = new List<ManageMember>();

        /// <summary>
        /// Gets or sets executionId
        /// </summary>
        [System.Xml.Serialization.XmlElement("executionId")]
        public Guid? ExecutionId { get; set; }

        /// <summary>
        /// Gets or sets remaining
        /// </summary>
        [System.Xml.Serialization.XmlElement("remaining")]
        public long Remaining { get; set; }

        /// <summary>
        /// Gets or sets pageId
        /// </summary>
        [System.Xml.Serialization.XmlElement("pageId")]
        public Guid? PageId { get; set; }

        /// <summary>
        /// Gets or sets deltaBookmark
        /// </summary>
        [System.Xml.Serialization.XmlElement("deltaBookmark")]
        public int? DeltaBookmark { get; set; }
    }
}
