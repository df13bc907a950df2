// Stand-in for the JioFi router: serves its admin pages (wwwroot, or --webroot DIR) as static files, and
// answers the proxy-form requests that the app sends through http_proxy.
var app = WebApplication.CreateBuilder(args).Build();
app.UseStaticFiles();
app.Run();
