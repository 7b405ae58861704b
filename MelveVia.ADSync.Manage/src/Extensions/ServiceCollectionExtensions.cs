/*
 * Registers the connector's services, converters, validators, command handler and strategies in
 * the dependency injection container. The optional callback runs first, on a new ManageSetup, and
 * that object's flags decide whether the certificate service and the options services are
 * registered. Registrations use three lifetimes: scoped for the stateful domain, user, query and
 * queue services; transient for converters, validators and strategies; and singleton-style binding
 * for ManageOptions, which is read from configuration. The action strategies are all registered
 * under the same interface, so a consumer asking for the whole set gets every one of them.
 */
using MelveVia.ADSync.Api.Commands;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Services;
using MelveVia.ADSync.Manage.Commands;
using MelveVia.ADSync.Manage.Converters;
using MelveVia.ADSync.Manage.MapperProfiles;
using MelveVia.ADSync.Manage.Models;
using MelveVia.ADSync.Manage.Models.Manage;
using MelveVia.ADSync.Manage.Models.Validation;
using MelveVia.ADSync.Manage.Services;
using MelveVia.ADSync.Manage.Strategies.Inbound;
using MelveVia.ADSync.Manage.Strategies.Outbound;
using MelveVia.ADSync.Manage.Validation;
using MelveVia.Framework.Extensions;
using FluentValidation;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using System;
using System.Diagnostics.CodeAnalysis;

namespace MelveVia.ADSync.Manage.Extensions
{
  [ExcludeFromCodeCoverage]
  public static class ServiceCollectionExtensions
  {
    /// <summary>
    /// A null callback leaves the ManageSetup with its own defaults, which then decide the
    /// conditional registrations below. The same collection is returned so calls can be chained.
    /// </summary>
    public static IServiceCollection AddAdSyncManageConnector(this IServiceCollection services, IConfiguration configuration, Action<ManageSetup> config = null)
    {
      var manageSetup = new ManageSetup();
      config?.Invoke(manageSetup);

      // framework services
      services.AddScoped<IDomainDataService, ManageDomainDataService>();

      // converters
      services.AddTransient(typeof(DecryptConverter<>));
      services.AddTransient(typeof(EncryptConverter<>));
      services.AddTransient(typeof(DecryptXmlConverter<>));
      services.AddTransient<InboundChangesResultConverter>();
      services.AddTransient<UserManageActionToChangeValuesConverter>();
      services.AddTransient<UserManageActionToChangeConverter>();
      services.AddTransient<ManageActionToPasswordConverter>();
      services.AddTransient<ManageOptionsToDomainDetailsConverter>();
      services.AddTransient<ManageUserToVelocityItemListConverter>();
      services.AddTransient<ManageNamedItemToVelocityItemListConverter>();
      services.AddTransient<ManageLdapOptionsToUserMappingFieldConverter>();
      services.AddTransient<ManageOptionsToMonitorOptionsConverter>();
      services.AddTransient<ManageGroupConverter>();
      // Open generic types are registered with typeof, so the container builds a closed converter
      // such as QueueRecordConverter<X> for any X asked for.
      services.AddTransient(typeof(QueueRecordConverter<>));
      services.AddTransient(typeof(QueueRecordConversionContextToQueueRecordConverter<>));
      services.AddTransient<GroupManageActionToChangeConverter>();
      services.AddTransient<GroupManageActionToChangeValuesConverter>();
      services.AddTransient<ManageGroupUpdateToVelocityItemListConverter>();

      #region Framework converters

      // AutoMapper scans the whole assembly that holds ManageMapperProfile, so any profile added
      // to that assembly is picked up without another registration here.
      services.AddAutoMapper(c => { c.AddMaps(typeof(ManageMapperProfile).Assembly); });

      #endregion

      // commands
      services.AddScoped<IInboundConnectorCommandHandler, InboundConnectorCommandHandler>();

      // validators
      services.AddTransient<IValidator<RequestXmlValidationContext>, RequestXmlValidationContextValidator>();
      services.AddTransient<IValidator<InboundConnectorCommand>, InboundConnectorCommandValidator>();

      // setups
      if (manageSetup.RegisterConnectedServices)
      {
        // Only registered when the setup asks for connected services; code that depends on
        // ICertificateService fails to resolve otherwise.
        services.AddScoped<ICertificateService, CertificateService>();
      }

      if (manageSetup.RegisterOptionsServices)
      {
        services.AddScoped<IManageOptionsService, ManageOptionsService>();
        // A custom IOptions<MonitorOptions> is registered as transient, so each resolution builds
        // a new MonitorOptionsService instead of reusing one cached value.
        services.AddTransient<IOptions<MonitorOptions>, MonitorOptionsService>();
      }

      // Registered regardless of the setup flags.
      services.AddScoped<IManageQueueService, ManageQueueService>();

      // services
      services.AddTransient<IExecutionIdService, ExecutionIdService>();
      services.AddScoped<IManageUserService, ManageUserService>();
      services.AddScoped<IQueryService, QueryService>();

      // strategies
      services.AddTransient<IManageActionStrategy, TestManageActionStrategy>();
      // Resolving IEnumerable<IManageActionStrategy> yields these in registration order; resolving
      // a single IManageActionStrategy yields only the last one registered.
      services.AddTransient<IManageActionStrategy, InboundUserManageActionStrategy>();
      services.AddTransient<IManageActionStrategy, GroupPageManageActionStrategy>();
      services.AddTransient<IManageActionStrategy, GroupMembershipPageManageActionStrategy>();
      services.AddTransient<IManageActionStrategy, InboundGroupManageActionStrategy>();
      services.AddTransient<IManageActionStrategy, ClearDataCacheStrategy>();

      // Binds the configuration section whose name is exactly "ManageOptions"; a missing section
      // leaves the options at their defaults.
      services.Configure<ManageOptions>(o => configuration.GetSection(nameof(ManageOptions)).Bind(o));
      services.AddXmlSerializer<ManageOptions>();

      // special services
      services.AddTransient<IEncryptionService, EncryptionService>();

      return services;
    }
  }
}
