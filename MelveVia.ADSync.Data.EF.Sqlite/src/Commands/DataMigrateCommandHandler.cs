/*
 * Handles a data-migrate command by applying pending Entity Framework Core migrations to the
 * SQLite database through the injected context.
 */
using MelveVia.ADSync.Api.Commands;
using MelveVia.Framework.Api.Commands;
using Microsoft.EntityFrameworkCore;
using System.Threading.Tasks;

namespace MelveVia.ADSync.Data.EF.Sqlite.Commands
{
	public class DataMigrateCommandHandler : IDataMigrateCommandHandler, ICommandHandler<DataMigrateCommand>
	{
		private readonly DatabaseContext context;

		public DataMigrateCommandHandler(DatabaseContext context)
		{
			this.context = context;
		}

		public Task ExecuteAsync(DataMigrateCommand command)
		{
			// Runs synchronously and ignores the command's contents, so the work is already done
			// when the completed task is returned.
			context.Database.Migrate();

			return Task.CompletedTask;
		}
	}
}
