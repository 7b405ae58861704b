/*
 * Holds one XML-serialized Manage action: a type plus optional user, group, paging and identifier
 * elements. The profile turns it into user or group changes, change values, or a password.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using MelveVia.ADSync.Manage.Values;

namespace MelveVia.ADSync.Manage.Models.Manage
{
    [Serializable]
    public class ManageAction
    {
        [XmlAttribute("type")]
        public ManageActionType Type { get; set; }

        [XmlElement("oldUser")]
        public ManageUser OldUser { get; set; }

        [XmlElement("user")]
        public ManageUser User { get; set; }

        /// <summary>
        /// Repeated return elements are read straight into this list, with no wrapper element
        /// around them.
        /// </summary>
        [XmlElement("return")]
        public List<ManageReturnValue> ReturnValues { get; set; }

        /// <summary>
        /// Not nullable, so a missing pageSize element leaves 0.
        /// </summary>
        [XmlElement("pageSize")]
        public int PageSize { get; set; }

        /// <summary>
        /// Ids and bookmarks stay null when their elements are absent, so callers can tell a
        /// missing value from zero.
        /// </summary>
        [XmlElement("executionId")]
        public Guid? ExecutionId { get; set; }

        [XmlElement("deltaBookmark")]
        public int? DeltaBookmark { get; set; }

        [XmlElement("deletePageId")]
        public Guid? DeletePageId { get; set; }
        
        [XmlElement("pageId")]
        public Guid? PageId { get; set; }

        [XmlElement("groupIdentifier")]
        public ManageObjectIdentifier GroupIdentifier { get; set; }

        [XmlElement("memberIdentifier")]
        public ManageObjectIdentifier MemberIdentifier { get; set; }

        [XmlElement("group")]
        public ManageGroupUpdate GroupUpdate { get; set; }

        [XmlElement("checkoutPageId")]
        public Guid? CheckoutPageId { get; set; }
    }
}
