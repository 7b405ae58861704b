/*
 * Publishes one named value under several keys, with an untyped and an optional typed form for
 * each key.
 */
using System.Collections.Generic;
using AutoMapper;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Manage.Extensions;
using MelveVia.ADSync.Manage.Models.Manage;
using MelveVia.Framework.Extensions;

namespace MelveVia.ADSync.Manage.Converters
{
    class ManageNamedItemToVelocityItemListConverter : ITypeConverter<ManageNamedItem, List<VelocityItem>>
    {
        public ManageNamedItemToVelocityItemListConverter()
        {
        }

        public List<VelocityItem> Convert(ManageNamedItem source, List<VelocityItem> destination, ResolutionContext context)
        {
            var items = destination ?? new List<VelocityItem>();

            var nameVariant = source.Name.UpperCaseFirstLetter();

            // The empty suffix makes sure the untyped keys are always produced; a type adds a
            // second pass with "." and the lower-cased type appended.
            var keyOptions = new HashSet<string> { "" };

            if (source.Type.IsNotNullOrEmpty())
            {
                keyOptions.Add("." + source.Type.ToLowerInvariant());
            }

            foreach (var key in keyOptions)
            {
                items.AddObject("Manage." + nameVariant + key, source.Value);

                var allKey = "All." + nameVariant + key;
                items.AddObject(allKey, source.Value);

                // Take nameVariant as N. With Type "Mobile" and Primary true, the keys are
                // Manage.N, All.N, Primary.N, then the same three with ".mobile". When Primary is
                // false, the short key uses the raw source.Name instead of N.
                var shortKey = source.Primary ? "Primary." + nameVariant + key : source.Name + key;
                items.AddObject(shortKey, source.Value);
            }

            return items;
        }
    }
}
