using System;
using AutoMapper;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Values;
using MelveVia.ADSync.Data.EF.Models;

namespace MelveVia.ADSync.Data.EF.Converters
{
    public class PreviousTailUpdateEntityToTailUpdateConverter : ITypeConverter<PreviousTailUpdateEntity, TailUpdate>
    {
        public TailUpdate Convert(PreviousTailUpdateEntity source, TailUpdate destination, ResolutionContext context)
        {
            // When a destination is supplied, it is filled in place. Enum.Parse throws if the
            // stored text is not a ChangeType member name.
            var tailUpdate = destination ?? new TailUpdate();
            tailUpdate.Source = source.Source;
            tailUpdate.Value = source.Value;
            tailUpdate.ClientField = source.ClientField;
            tailUpdate.ChangeType = Enum.Parse<ChangeType>(source.ChangeType);
            return tailUpdate;
        }
    }
}
