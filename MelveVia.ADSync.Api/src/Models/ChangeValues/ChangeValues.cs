/*
 * Value types carried by a change: Velocity template items, a password, a group member, lookup
 * results, a single generic value and a group's member lookup. Each overrides Equals against
 * ChangeValueBase so that two changes compare by content. Each hash uses only a coarse part of
 * that content, such as a count, so values that compare equal hash alike while unequal ones may
 * collide.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveVia.ADSync.Api.Values;

namespace MelveVia.ADSync.Api.Models.ChangeValues
{
    /// <summary>Template variables for a Velocity mapping, with the action they come from.</summary>
    [Serializable]
    public class VelocityChangeValue : ChangeValueBase
    {
        public VelocityChangeValue(VelocityItem[] items, ChangeActionType actionType = ChangeActionType.Update)
        {
            // A null array becomes an empty one, so Items is never null and Equals and GetHashCode
            // can read it without a check.
            Items = items ?? Array.Empty<VelocityItem>();
            ActionType = actionType;
        }

        public VelocityItem[] Items { get; }
        public ChangeActionType ActionType { get; }

        /// <summary>
        /// Items must match in order: [(a,1),(b,2)] and [(b,2),(a,1)] are unequal, though both hash
        /// alike from the same action and a length of 2.
        /// </summary>
        public override bool Equals(ChangeValueBase other) =>
            other is VelocityChangeValue value && ActionType == value.ActionType &&
            Items.Select(i => (i.Key, i.Value)).SequenceEqual(value.Items.Select(i => (i.Key, i.Value)));

        public override int GetHashCode() => HashCode.Combine(ActionType, Items.Length);
    }

    [Serializable]
    public class PasswordChangeValue : ChangeValueBase
    {
        public PasswordChangeValue(Password password) => Password = password;

        public Password Password { get; }

        /// <summary>
        /// Comparing through ?. makes two values whose Password is null compare equal.
        /// </summary>
        public override bool Equals(ChangeValueBase other) =>
            other is PasswordChangeValue value && Password?.Type == value.Password?.Type && Password?.Value == value.Password?.Value;

        public override int GetHashCode() => HashCode.Combine(Password?.Type, Password?.Value);
    }

    [Serializable]
    public class MemberChangeValue : ChangeValueBase
    {
        public MemberChangeValue(ObjectIdentifier memberIdentifier) => MemberIdentifier = memberIdentifier;

        public ObjectIdentifier MemberIdentifier { get; }

        /// <summary>
        /// The static Equals handles nulls and then defers to ObjectIdentifier, so members match on
        /// Identifier alone, whatever their distinguished name or SID.
        /// </summary>
        public override bool Equals(ChangeValueBase other) =>
            other is MemberChangeValue value && Equals(MemberIdentifier, value.MemberIdentifier);

        public override int GetHashCode() => MemberIdentifier?.GetHashCode() ?? 0;
    }

    /// <summary>The values a lookup template gave for a field, one per line.</summary>
    [Serializable]
    public class LookupChangeValue<T> : ChangeValueBase where T : Enum
    {
        public LookupChangeValue(T field, string[] values)
        {
            Field = field;
            Values = values;
        }

        public T Field { get; }
        public string[] Values { get; }

        /// <summary>
        /// Values are compared element by element in order, so ["x","y"] and ["y","x"] differ.
        /// </summary>
        public override bool Equals(ChangeValueBase other) =>
            other is LookupChangeValue<T> value && Field.Equals(value.Field) && Values.SequenceEqual(value.Values);

        public override int GetHashCode() => HashCode.Combine(Field, Values.Length);
    }

    [Serializable]
    public class GenericChangeValue<T> : GenericChangeValueBase
    {
        public GenericChangeValue(T value) => Value = value;

        public T Value { get; }

        /// <summary>
        /// The static object.Equals lets a null Value equal only another null Value.
        /// </summary>
        public override bool Equals(ChangeValueBase other) =>
            other is GenericChangeValue<T> value && Equals(Value, value.Value);

        public override int GetHashCode() => Value?.GetHashCode() ?? 0;

        /// <summary>
        /// Interpolation prints nothing for a null Value.
        /// </summary>
        public override string ToString() => $"{Value}";
    }

    /// <summary>The members of a group, as a member lookup template gave them.</summary>
    [Serializable]
    public class MemberLookupChangeValue : ChangeValueBase
    {
        public MemberLookupChangeValue(MemberField field, List<MemberLookupChangeValueItem> items, string groupDistinguishedName, string groupObjectSid)
        {
            Field = field;
            Items = items;
            GroupDistinguishedName = groupDistinguishedName;
            GroupObjectSid = groupObjectSid;
        }

        public MemberField Field { get; }
        public List<MemberLookupChangeValueItem> Items { get; }
        public string GroupDistinguishedName { get; }
        public string GroupObjectSid { get; }

        /// <summary>
        /// Only the field, the group's distinguished name and the members' distinguished names, in
        /// order, take part. GroupObjectSid and each member's Values, SID and other attributes are
        /// ignored.
        /// </summary>
        public override bool Equals(ChangeValueBase other) =>
            other is MemberLookupChangeValue value && Field == value.Field && GroupDistinguishedName == value.GroupDistinguishedName
            && Items.Select(i => i.DistinguishedName).SequenceEqual(value.Items.Select(i => i.DistinguishedName));

        public override int GetHashCode() => HashCode.Combine(Field, GroupDistinguishedName, Items.Count);
    }

    [Serializable]
    public class MemberLookupChangeValueItem
    {
        /// <summary>
        /// Values and identity attributes are fixed at construction. EmailAddress and
        /// UserPrincipleName have setters, so they can be filled in afterwards.
        /// </summary>
        public MemberLookupChangeValueItem(string[] values, string distinguishedName, byte[] objectSid, string objectClass, string primaryGroupToken, string cn)
        {
            Values = values;
            DistinguishedName = distinguishedName;
            ObjectSid = objectSid;
            ObjectClass = objectClass;
            PrimaryGroupToken = primaryGroupToken;
            Cn = cn;
        }

        public string[] Values { get; }
        public string DistinguishedName { get; }
        public byte[] ObjectSid { get; }
        public string ObjectClass { get; }
        public string PrimaryGroupToken { get; }
        public string Cn { get; }
        public string EmailAddress { get; set; }
        public string UserPrincipleName { get; set; }
    }
}
