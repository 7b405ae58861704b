/*
 * Sets a new password on a directory entry once for each domain controller of the filter's domain.
 * For Sha1 the userPassword value is replaced on the entry, and for Unicode the scoped facade
 * updates the password on that host by the entry's DN. Whenever the entry has an objectSid, the
 * AccountDisable flag is then removed from its user account control, whatever the password type. A
 * failure on one host is logged and the loop moves on to the next, and the entry is returned in
 * every case.
 */
using System;
using System.Linq;

using AutoMapper;

using JetBrains.Annotations;

using Serilog;

using MelveVia.ADSync.Api.Facades;
using MelveVia.ADSync.DirectoryServices.Models.MappingContexts;
using MelveVia.ADSync.Util.Extensions;
using MelveVia.Framework.DirectoryServices.Api.Proxies;
using MelveVia.Framework.DirectoryServices.Util.Extensions;

namespace MelveVia.ADSync.DirectoryServices.Converters.Inbound.MappingField
{
    internal class InboundPasswordMappingFieldConverter
        : ITypeConverter<InboundPasswordMappingFieldContext, IDirectoryEntryProxy>
    {
        #region Fields

        private readonly ILogger logger;
        private readonly IScopedFacade scopedFacade;

        #endregion

        #region Constructors and Destructors

        public InboundPasswordMappingFieldConverter(IScopedFacade facade, ILogger log)
        {
            logger = log;
            scopedFacade = facade;
        }

        #endregion

        #region Methods

        public IDirectoryEntryProxy Convert(
                                            [NotNull] InboundPasswordMappingFieldContext context,
                                            IDirectoryEntryProxy entry,
                                            ResolutionContext resolutionContext)
        {
            // Each host is handled independently. With no hosts the body never runs and the entry
            // comes back unchanged.
            foreach (var domainController in context.Filter.Domain.GetHostDetails())
            {
                // Reset per host so the error log reports the DN read for this attempt, or empty
                // if the failure came first.
                var adIdentifier = string.Empty;
                // Captured before the try so the error log can report the password type and
                // length. The error log records only the length, never the value.
                var password = context.Change.Password;

                try
                {
                    // Without objectSid the entry is no security principal, so it is only logged
                    // and left unchanged. The Unicode path targets the entry by its DN.
                    if (entry.HasProperty("objectSid"))
                    {
                        // FirstOrDefault gives null when the entry has no distinguishedName, and
                        // that null is what the Unicode call receives.
                        adIdentifier = entry.GetPropertyValues("distinguishedName").FirstOrDefault();

                        switch (password.Type)
                        {
                            case Api.Values.PasswordType.Sha1:
                                entry.TryClearProperty("userPassword");
                                // The clear before the add leaves exactly one userPassword value.
                                // With several hosts this replacement is repeated on the same
                                // entry each time.
                                entry.AddPropertyValue("userPassword", password.Value);

                                break;

                            case Api.Values.PasswordType.Unicode:
                                // Unicode passwords go through the facade against this host and
                                // the DN rather than through the entry properties.
                                scopedFacade.Users.UpdateUserPasswordUnicode(
                                                                   domainController,
                                                                   context.Filter.SearchBase,
                                                                   adIdentifier,
                                                                   password.Value);

                                break;
                        }

                        // Runs after the switch for every password type once the objectSid check
                        // passes, including types that neither case handles.
                        entry.RemoveUserAccountControl(Framework.DirectoryServices.Api.Values.UserAccountControls.AccountDisable);
                    }
                    else
                    {
                        logger.Warning(
                                       "AD Mapped field missing from object: {Field}, Object {Name}",
                                       entry
                                          .GetPropertyValues(context.Filter.IdentifierField)
                                          .FirstOrDefault(),
                                       domainController.HostName);
                    }
                }
                catch (Exception e)
                {
                    // Password may of failed due to password complexity rules
                    logger.Error(exception: e, messageTemplate: "Resetting password on AD Object {Id} on Domain Controller {DomainController} with type {PasswordType} of length {Length} failed."
                                                  , propertyValues: new object[]
                                                  {
                                                      adIdentifier,
                                                      domainController.HostName,
                                                      password.Type,
                                                      password.Value.Length
                                                  });
                }
            }

            return entry;
        }

        #endregion
    }
}
