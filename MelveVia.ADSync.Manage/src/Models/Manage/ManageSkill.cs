namespace MelveVia.ADSync.Manage.Models.Manage
{
    using MelveVia.ADSync.Api.Attributes;
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Class defines the format of skill objects in manage WMS files
    /// </summary>
    [Serializable()]
    [ExcludeFromCodeCoverage]
    public class ManageSkill
    {
        /// <summary>
        /// Instantiates new classs instance of <see cref="ManageSkill"/>
        /// </summary>
        public ManageSkill()
        {
        }

        /// <summary>
        /// Gets or sets the value portion of the object
        /// </summary>
        [System.Xml.Serialization.XmlText]
        [Encryptable]
        public string Value { get; set; }
    }
}
