namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
	using CYVITIX.ServiceRegister;

	using Microsoft.EntityFrameworkCore.Migrations;
	using Microsoft.EntityFrameworkCore.Infrastructure;

	public partial class pbx_callees : Migration
	{
		/// <summary>
		/// EF Core creates migrations through reflection, so a public parameterless constructor
		/// must remain.
		/// </summary>
		public pbx_callees()
		{
		}
	}
}
