/*
 * Turns a tail update into its entity form, the reverse of
 * PreviousTailUpdateEntityToTailUpdateConverter.
 */
using AutoMapper;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Data.EF.Models;

namespace MelveVia.ADSync.Data.EF.Converters
{
    public class TailUpdateToPreviousTailUpdateEntityConverter : ITypeConverter<TailUpdate, PreviousTailUpdateEntity>
    {
        public PreviousTailUpdateEntity Convert(TailUpdate source, PreviousTailUpdateEntity destination,
            ResolutionContext context)
        {
            var entity = destination ?? new PreviousTailUpdateEntity();
            entity.Source = source.Source;
            entity.Value = source.Value;
            entity.ClientField = source.ClientField;
            // The enum is kept as its member name, which the reverse converter reads back with
            // Enum.Parse, so renaming a ChangeType member breaks reading entities written earlier.
            entity.ChangeType = source.ChangeType.ToString();
            return entity;
        }
    }
}
