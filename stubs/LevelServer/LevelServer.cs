// Stand-in for the game's level server: serves the level XML files of a folder on a loopback port,
// both given when it starts (LevelServer FOLDER PORT). GET /levels/<id>.xml answers with that file,
// whatever the query; a level it doesn't have is a 404. Clients reach it through the http_proxy
// setting, so the game's address stays as it is.
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public static class LevelServer
{
	public static WebApplication Start( string folder, int port )
	{
		WebApplicationBuilder builder = WebApplication.CreateBuilder();
		builder.Logging.ClearProviders();
		WebApplication app = builder.Build();
		app.Urls.Add( "http://127.0.0.1:" + port );
		app.MapGet( "/levels/{file}", ( string file ) =>
		{
			string path = Path.Combine( folder, Path.GetFileName( file ) );
			return File.Exists( path ) ? Results.Text( File.ReadAllText( path ), "text/xml" ) : Results.NotFound();
		} );
		app.Start();
		return app;
	}

	public static void Main( string[] args )
	{
		Start( args[0], int.Parse( args[1] ) ).WaitForShutdown();
	}
}
