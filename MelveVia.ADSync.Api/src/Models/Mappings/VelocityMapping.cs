using System;
using System.Xml.Serialization;

namespace MelveVia.ADSync.Api.Models.Mappings
{
    /// <summary>
    /// One attribute written from a Velocity template, read from options.xml as
    /// &lt;attribute name="givenName"&gt;$FirstName&lt;/attribute&gt;.
    /// </summary>
    [Serializable]
    public class VelocityMapping
    {
        /// <summary>The attribute the template's result is written to.</summary>
        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlText]
        public string Template { get; set; }

        /// <summary>append (replace the values), add, clear or increment.</summary>
        [XmlAttribute("modType")]
        public string ModType { get; set; } = "append";

        /// <summary>A regular expression that splits the result into several values.</summary>
        [XmlAttribute("multivalued")]
        public string Multivalued { get; set; }

        [XmlAttribute("trimWhiteSpace")]
        public bool TrimWhiteSpace { get; set; } = true;

        [XmlAttribute("emptyAllowed")]
        public bool EmptyAllowed { get; set; }

        [XmlAttribute("onCreate")]
        public bool OnCreate { get; set; } = true;

        [XmlAttribute("onMove")]
        public bool OnMove { get; set; } = true;

        [XmlAttribute("onPassword")]
        public bool OnPassword { get; set; } = true;

        [XmlAttribute("onRename")]
        public bool OnRename { get; set; } = true;

        [XmlAttribute("onUpdate")]
        public bool OnUpdate { get; set; } = true;
    }
}
