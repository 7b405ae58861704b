/*
 * Input bundles for the inbound converters, each of which maps its context to a directory entry
 * proxy. The generic contexts carry a Filter<T> for any field enum. The password and member
 * contexts are fixed to user and group mapping fields, so they take the non-generic FilterBase.
 */
using System;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Models.ChangeValues;
using MelveVia.ADSync.Api.Models.Fields;
using MelveVia.ADSync.DirectoryServices.Services;

namespace MelveVia.ADSync.DirectoryServices.Models.MappingContexts
{
    /// <summary>One change value and the mapping field it is applied through.</summary>
    public class InboundMappingContext<T> where T : Enum
    {
        public ChangeValueBase Change { get; set; }
        public MappingFieldBase<T> MappingField { get; set; }
        public Filter<T> Filter { get; set; }
    }

    public class InboundPasswordMappingFieldContext
    {
        public PasswordMappingField MappingField { get; set; }
        public PasswordChangeValue Change { get; set; }
        public FilterBase Filter { get; set; }
    }

    public class InboundMemberMappingFieldContext
    {
        public MemberMappingField MappingField { get; set; }
        public MemberChangeValue Change { get; set; }
        public FilterBase Filter { get; set; }
    }

    public class InboundVelocityMappingContext<T> where T : Enum
    {
        public VelocityChangeValue ChangeValue { get; set; }
        public VelocityMappingField<T> MappingField { get; set; }
        /// <summary>
        /// Of the inbound contexts, only this one also carries an LDAP service for its converter.
        /// </summary>
        public IVelocityLdapService LdapService { get; set; }
        public Filter<T> Filter { get; set; }
    }
}
