/*
 * Evaluates each template of a mapping field against a velocity context built from the change and
 * the entry, and writes the results onto the directory entry. Mappings are filtered by the
 * change's action type and ordered so that ordinary attributes come first, then the account name,
 * then cn. Because cn is last, every other value is set before the cn branch commits and renames.
 * One TemplateQuery is shared, and each mapping swaps in its own template. Country fields trigger
 * a fuzzy country lookup that also fills the related country attributes, and a failure in one
 * mapping is logged while the rest still run.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using AutoMapper;

using JetBrains.Annotations;

using Serilog;

using MelveVia.ADSync.Api.Models.Mappings;
using MelveVia.ADSync.DirectoryServices.Extensions;
using MelveVia.ADSync.DirectoryServices.Factories;
using MelveVia.ADSync.DirectoryServices.Models.MappingContexts;
using MelveVia.ADSync.Util;
using MelveVia.ADSync.Util.Extensions;
using MelveVia.Framework.Conversion.Country.Api.Queries;
using MelveVia.Framework.DirectoryServices.Api.Proxies;
using MelveVia.Framework.Extensions;
using MelveVia.Framework.Templating.Api.Queries;

namespace MelveVia.ADSync.DirectoryServices.Converters.Inbound.MappingField
{
    // ReSharper disable once TypeParameterCanBeVariant
    // Don't do it! We don't want to broaden this type so it is handled by the IMember. 
    internal class InboundVelocityMappingFieldConverter<T> : ITypeConverter<InboundVelocityMappingContext<T>, IDirectoryEntryProxy>
                    where T : Enum
    {
        #region Fields

        private readonly IMapper mapper;
        private readonly ICountryQueryHandler countryQueryHandler;
        private readonly ILogger logger;
        private readonly ITemplateQueryHandler templateQueryHandler;

        #endregion

        #region Constructors and Destructors

        public InboundVelocityMappingFieldConverter(
                        ILogger log,
                        ITemplateQueryHandler templateHandler,
                        IMapper objectMapper,
                        ICountryQueryHandler countryHandler)
        {
            logger = log;

            templateQueryHandler = templateHandler;

            mapper = objectMapper;

            countryQueryHandler = countryHandler;
        }

        #endregion

        #region Methods

        public IDirectoryEntryProxy Convert(
                        [NotNull] InboundVelocityMappingContext<T> context,
                        IDirectoryEntryProxy entry,
                        ResolutionContext resolutionContext)
        {
            // This is a deferred query, so it is enumerated once by the count log and again by the
            // loop, and ShouldApply is evaluated each time.
            var velocityMappings = context.MappingField
                                              .Mappings
                                              .Where(j => j.ShouldApply(context.ChangeValue.ActionType));

            // The injected objects are built once here and shared by every mapping in this
            // conversion.
            var query = new TemplateQuery
            {
                InjectedObjects = VelocityContextFactory.Create(context, entry)
            };

            Log.Logger.Information("Velocity Mapping count is {Count}", velocityMappings?.Count());

            // Example: mappings "cn", "mail" and the account name get keys 2, 0 and 1, so they run
            // as mail, account name, cn. OrderBy keeps the original order among equal keys.
            foreach (var mapping in velocityMappings.OrderBy(
                                                             j => j.Name switch
                                                             {
                                                                 "cn" => 2,
                                                                 Constants.AccountName => 1,
                                                                 _ => 0
                                                             }))
            {
                ConvertMapping(context: context, entry: entry, query: query, mapping: mapping);
            }

            return entry;
        }

        [CanBeNull]
        private async Task ApplyCountryMapping([NotNull] IDirectoryEntryProxy entry,
                                               VelocityMapping mapping,
                                               string searchText)
        {
            // Fuzzy search with a lower ratio bound of 75. The highest-ratio match wins, and on a
            // tie the first one returned by the handler is used.
            var query = new CountryQuery
                        {
                            Fuzzy = true,
                            RatioLowerBounds = 75,
                            SearchText = searchText
                        };

            var queryResult = await countryQueryHandler.ExecuteAsync(query);

            if (queryResult.Countries.Any())
            {
                var country = queryResult.Countries.OrderByDescending(j => j.Ratio)
                                         .First();

                // Each related country field is set from the best match unless it is the field
                // this mapping targets. That field is written below with the template result
                // instead.
                UpdateCountryMappingEntry(entry, mapping, Constants.CountryField, country.Alpha2Code);
                UpdateCountryMappingEntry(entry, mapping, Constants.CountryNumericField, country.Numeric);
                UpdateCountryMappingEntry(entry, mapping, Constants.CountryFullNameField, country.EnglishShortName);
            }

            // Runs even when no country matched, so the mapped field still receives the template
            // result.
            entry.UpdateDirectoryEntry(mapping, searchText);
        }

        [NotNull]
        private void ConvertMapping(InboundVelocityMappingContext<T> context,
                                    IDirectoryEntryProxy entry,
                                    TemplateQuery query,
                                    VelocityMapping mapping)
        {
            var result = string.Empty;

            Log.Logger.Debug(messageTemplate: "Starting Mapping conversion");

            // Only the template changes per mapping. The injected objects stay as set in Convert.
            query.Template = mapping.Template;

            try
            {
                var queryResult = templateQueryHandler.ExecuteAsync(query)
                                    .GetValue();

                logger?.Verbose(
                            messageTemplate: $"Velocity template {query.Template} has value {queryResult.Value}");

                result = queryResult.Value;
                // The result is trimmed according to the mapping's settings before any of the
                // checks below.
                result = mapping.TrimValueWhitespace(result);

                Log.Logger.Debug("Velocity Result {Value}", result);

                // An empty result is skipped unless the mapping allows empty values, so a template
                // that renders nothing leaves the attribute as it was.
                if (!result.IsNullOrEmpty() || mapping.EmptyAllowed)
                {
                    if (mapping.Name.Equals(Constants.AccountName, StringComparison.InvariantCultureIgnoreCase))

                    {
                        // The account name result is replaced by the value GetAccountName derives
                        // from it, and the branches below then work with that replaced value.
                        result = MapperExtensions.GetAccountName(mapper, context, entry, result);
                    }

                    if (Constants.CountryFields.Any(j => j.Equals(mapping.Name, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        // Special mapping 
                        Log.Logger.Debug("Country field mapping");

                        // Blocks on the async lookup. Its exceptions arrive wrapped in an
                        // AggregateException and are caught by the handler below.
                        ApplyCountryMapping(entry, mapping, result)
                                        .Wait();
                    }
                    else if (mapping.Name.Equals("cn", StringComparison.InvariantCultureIgnoreCase)
                             && context.ChangeValue.ActionType != Api.Values.ChangeActionType.Deletion)
                    {
                        // If this is a DN we must do a rename, not a single Add  
                        Log.Logger.Debug("DN rename logic, remove and rename");

                        // Pending attribute changes are committed before the rename.
                        entry.CommitChanges();

                        // With a non-empty Path, only the relative CN is passed to Rename. Without
                        // one, the name also includes the filter's search base.
                        if (!string.IsNullOrEmpty(entry.Path))
                        {
                            var relDn = $"CN={result.EscapeLdapName()}";

                            Log.Logger.Debug(
                                             "AD Path {Path} and target relative dn {RelativeDn}",
                                             entry.Path,
                                             relDn);

                            entry.Rename(newName: $"CN={result.EscapeLdapName()}");
                        }
                        else
                        {
                            var relDn = $"CN={result.EscapeLdapName()},{context.Filter.SearchBase}";

                            Log.Logger.Debug(
                                             messageTemplate: "AD Path is null/empty and target relative dn required {RelativeDn}",
                                             propertyValue: relDn);

                            entry.Rename(newName: $"CN={result.EscapeLdapName()},{context.Filter.SearchBase}");
                        }
                    }
                    else if (!mapping.Name.Equals("cn", StringComparison.InvariantCultureIgnoreCase))
                    {
                        Log.Logger.Debug("Updating entry value {Field} with value {Value}", mapping.Name, result);

                        entry.UpdateDirectoryEntry(mapping, result);
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are logged for each mapping and not rethrown, so Convert carries on
                // with the next mapping.
                logger?.Error(exception: e, messageTemplate: "Velocity evaluation failed for template {Template}", query.Template);
            }
        }

        private static void UpdateCountryMappingEntry(IDirectoryEntryProxy entry,
                                                      VelocityMapping mapping,
                                                      string field,
                                                      object value)
        {
            // Don't update CountryFields if we are already setting them to the same value in this change

            if (!mapping.Name.Equals(field, StringComparison.InvariantCultureIgnoreCase))
            {
                entry.TryClearProperty(field);
                entry.AddPropertyValue(field, value);
            }
        }

        #endregion
    }
}
