using System;
using AutoMapper;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Values;

namespace MelveVia.ADSync.Data.EF.Converters
{
    /// <summary>
    /// AutoMapper resolves this from the field's Type, not from an instance.
    /// </summary>
    public class TypeToChangeTypeConverter : ITypeConverter<Type, ChangeType>
    {
        public ChangeType Convert(Type source, ChangeType destination, ResolutionContext context)
        {
            // This compares exact types, so a subclass of UserField or GroupField maps to NotSpecified.
            if (source == typeof(UserField))
                return ChangeType.User;
            return source == typeof(GroupField) ? ChangeType.Group : ChangeType.NotSpecified;
        }
    }
}
